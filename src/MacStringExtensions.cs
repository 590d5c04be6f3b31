using AppKit;
using SkiaSharp;

namespace EldaTro
{
	/// <summary>
	/// Text measuring for laying out controls.
	/// </summary>
	public static class MacStringExtensions
	{
		/// <summary>
		/// The width in points that the text takes in the given font.
		/// </summary>
		public static float WidthWithImage(this string text, NSFont font)
		{
			using (var skFont = new SKFont(SKTypeface.Default, (float)(font?.PointSize ?? NSFont.SystemFontSize)))
				return skFont.MeasureText(text ?? "");
		}
	}
}
