/*
 * Builds the sync preview as HTML. It writes a table of the last sync, the last portfolio fetch
 * and the last sync result. Then come portfolio duplicates, recent reviews, batches awaiting
 * review, and the assets with the latest views and interactions. Each section reads current app
 * state through App.CUR or the portfolio macro, and list sections with nothing to show are
 * skipped. The last sync date decides which portfolio data and waiting batches count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Net;

namespace EldaTro.Shared;

public class SyncPreview
{
  private static Macro_GetPortfolio Macro
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get => Macros.GetPortfolio;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendHTML(StringBuilder html, ViewSectionID viewSectionID, PreviewMode mode,
    PreviewSizeID previewSizeID)
  {
    // No sync yet maps to DateTime.MinValue, which the sections below treat as no cutoff.
    DateTime lastSyncDate = App.CUR.Admin.LastSync ?? DateTime.MinValue;
    AppendLastSyncTable(html);
    AppendPortfolioData(html, lastSyncDate);
    AppendReviews(html);
    AppendWaitingForReview(html, lastSyncDate);
    // Called twice, views first and then interactions, giving two separate sections.
    AppendLatestViewsOrInteractions(html, true);
    AppendLatestViewsOrInteractions(html, false);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendPortfolioData(StringBuilder html, DateTime lastSyncDate)
  {
    // Only a portfolio fetched by this sync (or later) is shown.
    if (Macro?.LastPortfolioFetchDate is not DateTime fetched || fetched < lastSyncDate)
      return;
    // At most 10 duplicates are listed, under their own heading.
    AppendPortfolioList(html, Macro.DuplicatesInPortfolioSearch, Rsc.GetString("SyncPortfolioDuplicates", null), 10);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendLastSyncTable(StringBuilder html)
  {
    html.Append("<table class='info'>");
    AppendDateTimeRow(html, Rsc.GetString("SyncLastSync", null), App.CUR.Admin.LastSync);
    AppendDateTimeRow(html, Rsc.GetString("SyncLastPortfolioFetch", null), App.CUR.Admin.LastPortfolioFetch);
    // Picks the sync history item with the latest start time; with no sync history the result row
    // gets null.
    HistoryItem last = App.CUR.History.AsList.Where(h => h.Type == HistoryItemType.Sync).OrderBy(h => h.StartedAt).LastOrDefault();
    BatchPreview.AppendInfoRow(html, Rsc.GetString("SyncLastResult", null), last?.Result);
    html.Append("</table>");
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendDateTimeRow(StringBuilder html, string label, DateTime? dateTime)
  {
    // A null date passes null as the row value; other dates show date and time to the minute.
    BatchPreview.AppendInfoRow(html, label, dateTime?.ToString("yyyy-MM-dd HH:mm"));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendPortfolioResultTable(StringBuilder html, int beforeCount_DM, int beforeCount_ISTOCK,
    int beforeCount_GETTY, int afterCount_DM, int afterCount_ISTOCK, int afterCount_GETTY)
  {
    html.Append("<table class='info'>");
    // Each row shows the counts as "before / after", so 120 and 125 give "120 / 125".
    BatchPreview.AppendInfoRow(html, Rsc.GetString("SyncPortfolioDM", null), beforeCount_DM + " / " + afterCount_DM);
    BatchPreview.AppendInfoRow(html, Rsc.GetString("SyncPortfolioISTOCK", null), beforeCount_ISTOCK + " / " + afterCount_ISTOCK);
    BatchPreview.AppendInfoRow(html, Rsc.GetString("SyncPortfolioGETTY", null), beforeCount_GETTY + " / " + afterCount_GETTY);
    html.Append("</table>");
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendPortfolioList(StringBuilder html, List<Asset> assets, string title, int maxShown)
  {
    if (assets == null || assets.Count == 0)
      return;
    html.Append("<h3>" + WebUtility.HtmlEncode(title) + "</h3><table class='info'>");
    // Only the first maxShown assets are listed, in the list's own order.
    foreach (Asset asset in assets.Take(maxShown))
      BatchPreview.AppendInfoRow(html, asset.ESPID ?? "", asset.Title);
    html.Append("</table>");
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendReviews(StringBuilder html)
  {
    // The reviews the syncs read, the latest first.
    List<Review> reviews = App.CUR.Reviews.AsList.OrderByDescending(r => r.UpdatedAt).Take(10).ToList();
    if (reviews.Count == 0)
      return;
    html.Append("<h3>" + WebUtility.HtmlEncode(Rsc.GetString("SyncReviews", null)) + "</h3><table class='info'>");
    foreach (Review review in reviews)
      BatchPreview.AppendInfoRow(html, review.BatchName ?? "", string.Join(" ", new[] { review.StatusStr, review.Note }.Where(t => !string.IsNullOrEmpty(t))));
    html.Append("</table>");
  }

  /// <summary>
  /// A batch counts when it has pending items and was last updated no later than one minute after
  /// the last sync. With no sync, every pending batch counts, and a batch with no update time
  /// always does. For a last sync at 10:00, a batch updated at 10:00:30 is in and one updated at
  /// 10:02 is out.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendWaitingForReview(StringBuilder html, DateTime lastSyncDate)
  {
    // The batches that still wait for reviews, as the last sync found them.
    List<Batch> waiting = App.CUR.Batches.AsList.Where(b => b.PendingCount > 0 && (b.UpdatedAt ?? DateTime.MinValue) <= (lastSyncDate == DateTime.MinValue ? DateTime.MaxValue : lastSyncDate.AddMinutes(1))).ToList();
    if (waiting.Count == 0)
      return;
    html.Append("<h3>" + WebUtility.HtmlEncode(Rsc.GetString("SyncWaitingForReview", null)) + "</h3><table class='info'>");
    foreach (Batch batch in waiting)
      BatchPreview.AppendInfoRow(html, batch.Name ?? "", batch.PendingCount.ToString());
    html.Append("</table>");
  }

  /// <summary>
  /// Selects which counter and date AppendLatestViewsOrInteractions reads.
  /// </summary>
  private enum ViewOrInteraction
  {
    View,
    Interaction
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendLatestViewsOrInteractions(StringBuilder html, bool showViews)
  {
    ViewOrInteraction kind = showViews ? ViewOrInteraction.View : ViewOrInteraction.Interaction;
    // Only assets with a positive recent count are kept, newest view or interaction date first, up
    // to 10.
    List<Asset> assets = App.CUR.Assets.AsList
      .Where(a => (kind == ViewOrInteraction.View ? a.RecentViews : a.RecentInteractions) > 0)
      .OrderByDescending(a => kind == ViewOrInteraction.View ? a.LastViewDate : a.LastInteractionDate).Take(10).ToList();
    if (assets.Count == 0)
      return;
    html.Append("<h3>" + WebUtility.HtmlEncode(Rsc.GetString(kind == ViewOrInteraction.View ? "SyncLatestViews" : "SyncLatestInteractions", null)) + "</h3><table class='info'>");
    foreach (Asset asset in assets)
      BatchPreview.AppendInfoRow(html, asset.Title ?? "", (kind == ViewOrInteraction.View ? asset.RecentViews : asset.RecentInteractions).ToString());
    html.Append("</table>");
  }
}
