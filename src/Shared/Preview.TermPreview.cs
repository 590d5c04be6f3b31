using System.Text;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared;

/// <summary>
/// Builds the info and statistics sections shown for a single term.
/// </summary>
public class TermPreview
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSingleInfo(StringBuilder html, Term term)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSingleStats(StringBuilder html, Term term)
  {
  }
}
