using System.Text;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	public class BoardPreview
	{
		/// <summary>
		/// Leaves html unchanged.
		/// </summary>
		public static void AppendSingleInfo(StringBuilder html, Board board) { }

		public static void AppendSingleStats(StringBuilder html, Board board) { }

		public static void AppendMultiStats(StringBuilder html, IList<Board> boards) { }

		static void AppendActionButton(StringBuilder html, IList<Board> boards, BoardGridCommand cmd, string label) { }
	}
}
