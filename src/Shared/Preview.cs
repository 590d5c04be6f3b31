/*
 * Collects shared preview entry points, each taking the StringBuilder the preview page is built
 * into. They cover empty, single and multi-selection sections, action buttons, sales summary
 * tables, file paths, thumbnails and info panels.
 */
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared;

public class Preview
{
  /// <summary>
  /// Default for the maxThumbsShown parameter of AppendThumbs; being a const, the value 100 is
  /// fixed into each call that omits the argument.
  /// </summary>
  public const int MaxThumbsShown = 100;

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendOnlyFirstXShown(StringBuilder html, int count)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSmallPrint(StringBuilder html, string txt)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendEmpty(StringBuilder html, ViewSectionID viewSectionID)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSingle(StringBuilder html, object obj, ViewSectionID viewSectionID, PreviewMode mode)
  {
  }

  /// <summary>
  /// The selection arrives as a list of plain objects, together with the view section and preview
  /// mode.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendMulti(StringBuilder html, IList<object> list, ViewSectionID viewSectionID, PreviewMode mode)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendActionButton(StringBuilder html, string href, string label, string tooltip)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendNoStatsData(StringBuilder html)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSalesSummaryTable(StringBuilder html, int dl, string royaltyStr, string rpdStr, int recentViews, int recentInteractions,
    string rpiStr = null, string strStr = null)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendFilePath(StringBuilder html, string path, string filename, string label)
  {
  }

  /// <summary>
  /// goToButton and justified default to false, and maxThumbsShown defaults to MaxThumbsShown.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendThumbs(StringBuilder html, IEnumerable items, bool goToButton = false,
    int maxThumbsShown = MaxThumbsShown, bool justified = false)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendForeignThumbs(StringBuilder html, IEnumerable<string> assetMasterIDs, int maxItemsShown)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendInfoPanel(StringBuilder html, string text)
  {
  }
}
