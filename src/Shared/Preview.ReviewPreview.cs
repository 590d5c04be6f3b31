using System.Text;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared;

/// <summary>
/// Builds the info section shown for a single review.
/// </summary>
public class ReviewPreview
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSingleInfo(StringBuilder html, Review review)
  {
  }
}
