/*
 * Entry point for the statistics section's HTML, taking a view section, a preview mode and a size.
 */
using System.Text;
using EldaTro.Shared;

namespace EldaTro.Shared
{
	public class StatsPreview
	{
		public static void AppendHTML(StringBuilder html, ViewSectionID viewSectionID, PreviewMode mode, PreviewSizeID previewSizeID)
		{
		}
	}
}
