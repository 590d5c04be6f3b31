using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared;

/// <summary>
/// Builds the sync panel HTML: last sync times, portfolio counts before and after, reviews and
/// recent views or interactions.
/// </summary>
public class SyncPreview
{
  private static Macro_GetPortfolio Macro
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendHTML(StringBuilder html, ViewSectionID viewSectionID, PreviewMode mode,
    PreviewSizeID previewSizeID)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendPortfolioData(StringBuilder html, DateTime lastSyncDate)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendLastSyncTable(StringBuilder html)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendDateTimeRow(StringBuilder html, string label, DateTime? dateTime)
  {
  }

  /// <summary>
  /// Takes before and after counts for each of the three sources so the table can show what the
  /// sync changed.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendPortfolioResultTable(StringBuilder html, int beforeCount_DM, int beforeCount_ISTOCK,
    int beforeCount_GETTY, int afterCount_DM, int afterCount_ISTOCK, int afterCount_GETTY)
  {
  }

  /// <summary>
  /// Lists at most maxShown assets under the given title.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendPortfolioList(StringBuilder html, List<Asset> assets, string title, int maxShown)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendReviews(StringBuilder html)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendWaitingForReview(StringBuilder html, DateTime lastSyncDate)
  {
  }

  /// <summary>
  /// Selects whether the latest-items table is built from views or from interactions.
  /// </summary>
  private enum ViewOrInteraction
  {
    View,
    Interaction
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendLatestViewsOrInteractions(StringBuilder html, bool showViews)
  {
  }
}
