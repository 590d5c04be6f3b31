/*
 * Renders one history item as a table of its action, type, batch, timing and file size, followed
 * by its result text in a preformatted block.
 */
using System.Text;

namespace EldaTro.Shared
{
	public class HistoryPreview
	{
		public static void AppendSingleInfo(StringBuilder html, HistoryItem item)
		{
			// Nothing is added while the builder is still empty, so this only extends content that
			// has already been started.
			if (html.Length == 0) return;
			if (item == null) return;

			html.Append("<table class='info'>");
			BatchPreview.AppendInfoRow(html, Rsc.GetString("HistoryAction", null), item.Action?.Trim());
			BatchPreview.AppendInfoRow(html, Rsc.GetString("HistoryType", null), item.Type.ToString());
			BatchPreview.AppendInfoRow(html, Rsc.GetString("HistoryBatchName", null), item.BatchName);
			BatchPreview.AppendInfoRow(html, Rsc.GetString("HistoryStartedAt", null), BatchPreview.FormatDate(item.StartedAt));
			// The end time and duration appear only when an end time is set and is not earlier
			// than the start.
			if (item.EndedAt != default && item.EndedAt >= item.StartedAt)
			{
				BatchPreview.AppendInfoRow(html, Rsc.GetString("HistoryEndedAt", null), BatchPreview.FormatDate(item.EndedAt));
				BatchPreview.AppendInfoRow(html, Rsc.GetString("HistoryDuration", null), item.DurationStr);
			}
			// The size row appears only for a positive file size.
			if (item.FileSize > 0)
				BatchPreview.AppendInfoRow(html, Rsc.GetString("HistoryFileSize", null), item.FileSizeStr);
			html.Append("</table>");

			if (!string.IsNullOrEmpty(item.Result))
				html.Append("<pre>" + System.Net.WebUtility.HtmlEncode(item.Result.Trim()) + "</pre>");
		}
	}
}
