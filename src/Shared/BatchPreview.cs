/*
 * Renders batch details for the preview as a table of label and value rows. It also holds the row
 * and date helpers that the asset, board and history previews share. Rows without a value are left
 * out, so a batch shows only the fields it has. The brief-code link posts a command that opens the
 * file browser for the batch's brief code.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	public class BatchPreview
	{
		public static void AppendSingleInfo(StringBuilder html, Batch batch)
		{
			// A null batch appends nothing.
			if (batch == null)
				return;

			html.Append("<table class='info'>");
			AppendInfoRow(html, Rsc.GetString("BatchName", null), batch.Name);
			// The stored text form is used when present; otherwise the enum value's name is shown.
			// Status follows the same rule.
			AppendInfoRow(html, Rsc.GetString("BatchType", null), string.IsNullOrEmpty(batch.TypeStr) ? batch.Type.ToString() : batch.TypeStr);
			AppendInfoRow(html, Rsc.GetString("BatchStatus", null), string.IsNullOrEmpty(batch.StatusStr) ? batch.Status.ToString() : batch.StatusStr);
			AppendInfoRow(html, Rsc.GetString("BatchESPID", null), batch.ESPID);
			AppendInfoRow(html, Rsc.GetString("BatchAssetCount", null), batch.AssetCount.ToString(CultureInfo.InvariantCulture));
			AppendInfoRow(html, Rsc.GetString("BatchEventID", null), batch.EventID);
			AppendInfoRow(html, Rsc.GetString("BatchAddedAt", null), FormatDate(batch.AddedAt));
			AppendInfoRow(html, Rsc.GetString("BatchUpdatedAt", null), FormatDate(batch.UpdatedAt));
			AppendInfoRow(html, Rsc.GetString("BatchNote", null), batch.Note);
			html.Append("</table>");

			// The link is added only when there is a brief code to open.
			if (!string.IsNullOrEmpty(batch.BriefCode))
			{
				html.Append("<p>");
				AppendBriefCodeWithLink(html, batch);
				html.Append("</p>");
			}
		}

		/// <summary>
		/// One table row of a label and its value, both HTML-encoded; an empty value gives no row.
		/// </summary>
		internal static void AppendInfoRow(StringBuilder html, string label, string value)
		{
			if (string.IsNullOrEmpty(value))
				return;
			html.Append("<tr><th>" + WebUtility.HtmlEncode(label) + "</th><td>" + WebUtility.HtmlEncode(value) + "</td></tr>");
		}

		/// <summary>
		/// A date and time as yyyy-MM-dd HH:mm; null gives null.
		/// </summary>
		internal static string FormatDate(DateTime? date)
		{
			// The invariant culture keeps this fixed format whatever the user's locale. For
			// example, five past nine in the morning shows as 09:05 after the date.
			return date?.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
		}

		public static void AppendBriefCodeWithLink(StringBuilder html, Batch batch)
		{
			html.Append(Rsc.GetString("StatBatch", "Batch") + " ");
			html.Append("<span class='refLocalFile'>");
			html.Append(
				"<a href='#' onclick='postActionWithArg(\"LocalFileCommand\", {cmd:" + 
				((int)LocalFileCommand.OpenFileBrowserForAssets) +
				", arg:\"" + Rsc.EscapeJsString(batch.BriefCode, true) + "\"});'>" + 
				WebUtility.HtmlEncode(batch.BriefCode) + "</a>");
			html.Append("</span>");
		}

		public static void AppendSingleStats(StringBuilder html, Batch batch)
		{
		}

		public static void AppendMultiInfo(StringBuilder html, IList<Batch> batches)
		{
			// Null or empty input appends nothing.
			if (batches == null || batches.Count == 0)
				return;

			html.Append("<table class='info'>");
			AppendInfoRow(html, Rsc.GetString("StatBatches", null), batches.Count.ToString(CultureInfo.InvariantCulture));
			// The total AssetCount across all the selected batches.
			AppendInfoRow(html, Rsc.GetString("BatchAssetCount", null), batches.Sum(b => b.AssetCount).ToString(CultureInfo.InvariantCulture));
			html.Append("</table>");

			html.Append("<ul>");
			foreach (Batch batch in batches)
				html.Append("<li>" + WebUtility.HtmlEncode(batch.Name ?? "") + "</li>");
			html.Append("</ul>");
		}

		public static void AppendMultiStats(StringBuilder html, IList<Batch> batches)
		{
		}

		static void AppendActionButton(StringBuilder html, IList<Batch> batches, BatchGridCommand cmd, string label)
		{
			// Posts the command's number with the page's current selection and active hotkeys,
			// both read when clicked.
			html.Append(
				"<button class='btn btn-outline-secondary btn-sm mx-1 longSelection' " + 
				"onclick='postActionWithArg(\"BatchGridCommand\", {cmd:" + ((int)cmd) + ", arg:[$(\"#selected-records\").text()], " +
				"hotkeys:[$(\"#header-active-hotkeys\").text()]});'>" +
				label + "</button>");
		}
	}
}
