using System.Text;

namespace EldaTro.Shared
{
	public class HistoryPreview
	{
		public static void AppendSingleInfo(StringBuilder html, HistoryItem item)
		{
			// Does nothing when html is still empty.
			if (html.Length == 0) return;
		}
	}
}
