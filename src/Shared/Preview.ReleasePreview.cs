using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared;

/// <summary>
/// Builds release previews; the multi view also adds action buttons.
/// </summary>
public class ReleasePreview
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSingleInfo(StringBuilder html, Release release)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendMultiInfo(StringBuilder html, IList<Release> releases)
  {
  }

  /// <summary>
  /// Adds a button that runs the given grid command on all the listed releases.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendActionButton(StringBuilder html, IList<Release> releases, ReleaseGridCommand cmd, string label)
  {
  }
}
