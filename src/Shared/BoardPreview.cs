/*
 * Renders a board's details and statistics as HTML table rows, reusing the batch preview's row and
 * date helpers, and renders a list of names when several boards are selected. The single-board
 * info ends with a view-on-site button, which is left out when the board does not allow viewing on
 * the site.
 */
using System.Text;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	public class BoardPreview
	{
		/// <summary>
		/// The board's name, description, type and asset count.
		/// </summary>
		public static void AppendSingleInfo(StringBuilder html, Board board)
		{
			if (board == null)
				return;
			html.Append("<table class='info'>");
			BatchPreview.AppendInfoRow(html, Rsc.GetString("BoardName", null), board.Name);
			BatchPreview.AppendInfoRow(html, Rsc.GetString("BoardDescription", null), board.Description);
			BatchPreview.AppendInfoRow(html, Rsc.GetString("BoardType", null), board.TypeStr);
			// Here the count is formatted with the current culture, whereas the batch preview uses
			// the invariant culture.
			BatchPreview.AppendInfoRow(html, Rsc.GetString("BoardAssetCount", null), board.AssetCount.ToString());
			BatchPreview.AppendInfoRow(html, Rsc.GetString("BoardAddedAt", null), BatchPreview.FormatDate(board.AddedAt));
			html.Append("</table>");
			AppendActionButton(html, new[] { board }, BoardGridCommand.ViewOnSite, Rsc.GetString("BoardViewOnSite", null));
		}

		public static void AppendSingleStats(StringBuilder html, Board board)
		{
			if (board == null)
				return;
			html.Append("<table class='stats'>");
			BatchPreview.AppendInfoRow(html, Rsc.GetString("BoardDownloads", null), board.Downloads.ToString());
			BatchPreview.AppendInfoRow(html, Rsc.GetString("BoardRoyalty", null), board.RoyaltyStr);
			html.Append("</table>");
		}

		public static void AppendMultiStats(StringBuilder html, IList<Board> boards)
		{
			if (boards == null || boards.Count == 0)
				return;
			html.Append("<ul>");
			foreach (Board board in boards)
				html.Append("<li>" + System.Net.WebUtility.HtmlEncode(board.Name ?? "") + "</li>");
			html.Append("</ul>");
		}

		/// <summary>
		/// A button that posts the command to the preview, shown only when the boards can be viewed on the site.
		/// </summary>
		static void AppendActionButton(StringBuilder html, IList<Board> boards, BoardGridCommand cmd, string label)
		{
			// One board that forbids viewing on the site suppresses the whole button; other
			// commands are never blocked here.
			foreach (Board board in boards)
				if (cmd == BoardGridCommand.ViewOnSite && !board.AllowViewOnSite)
					return;
			// Posts the command's enum name, not its number, with an empty argument.
			html.Append("<button onclick='postActionWithArg(\"" + cmd + "\", \"\");'>" + System.Net.WebUtility.HtmlEncode(label ?? "") + "</button>");
		}
	}
}
