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
		}

		public static void AppendBriefCodeWithLink(StringBuilder html, Batch batch)
		{
			// The brief code is escaped separately for the JS argument and for the HTML link text.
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
		}

		public static void AppendMultiStats(StringBuilder html, IList<Batch> batches)
		{
		}

		static void AppendActionButton(StringBuilder html, IList<Batch> batches, BatchGridCommand cmd, string label)
		{
			// The command is a numeric enum value; the selected records and hotkeys are read from
			// page elements when the button is clicked.
			html.Append(
				"<button class='btn btn-outline-secondary btn-sm mx-1 longSelection' " + 
				"onclick='postActionWithArg(\"BatchGridCommand\", {cmd:" + ((int)cmd) + ", arg:[$(\"#selected-records\").text()], " +
				"hotkeys:[$(\"#header-active-hotkeys\").text()]});'>" +
				label + "</button>");
		}
	}
}
