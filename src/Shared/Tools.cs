using System.Collections.Generic;

namespace EldaTro.Shared
{
	/// <summary>
	/// Small numeric helpers.
	/// </summary>
	public static class Tools
	{
		/// <summary>
		/// A whole preview page: the title, then the item's details, or the empty text when there
		/// is no item.
		/// </summary>
		public static string ToPreviewHTML(string title, HistoryItem item, string emptyHtml)
		{
			var html = new System.Text.StringBuilder();
			html.Append("<html><body><h3>" + System.Net.WebUtility.HtmlEncode(title ?? "") + "</h3>");
			if (item == null)
				html.Append(emptyHtml);
			else
				HistoryPreview.AppendSingleInfo(html, item);
			html.Append("</body></html>");
			return html.ToString();
		}

		/// <summary>
		/// IComparable-style comparison of two numbers.
		/// </summary>
		public static int Compare(this int a, int b) => a.CompareTo(b);

		/// <summary>
		/// Returns { min, max } of the values; an empty list gives { 0, -1 }, a negative max.
		/// </summary>
		public static float[] MinMax(List<float> values)
		{
			if (values == null || values.Count == 0)
				return new float[] { 0.0f, -1.0f };
			float min = values[0], max = values[0];
			foreach (float v in values)
			{
				if (v < min) min = v;
				if (v > max) max = v;
			}
			return new float[] { min, max };
		}

		/// <summary>
		/// Returns { minX, maxX, minY, maxY } of the points, each given as { x, y }.
		/// </summary>
		public static float[] MinMax(List<float[]> points)
		{
			var xs = new List<float>();
			var ys = new List<float>();
			foreach (float[] p in points ?? new List<float[]>())
			{
				xs.Add(p[0]);
				ys.Add(p[1]);
			}
			float[] x = MinMax(xs), y = MinMax(ys);
			return new float[] { x[0], x[1], y[0], y[1] };
		}
	}
}
