using Foundation;

namespace EldaTro
{
	partial class BoardListController
	{
		[Outlet]
		NSDMTableView grid { get; set; }

		[Outlet]
		AppKit.NSTextField itemCount { get; set; }

		[Outlet]
		AppKit.NSSplitView mainSplitter { get; set; }

		[Outlet]
		AppKit.NSSegmentedControl mode { get; set; }

		[Outlet]
		AppKit.NSTabView previewSelector { get; set; }

		[Outlet]
		AppKit.NSSlider previewSlider { get; set; }

		[Outlet]
		AppKit.NSSegmentedControl type { get; set; }

		[Outlet]
		AppKit.NSSegmentedControl viewSelector { get; set; }

		[Outlet]
		WebKit.WebView webViewInfo { get; set; }

		[Outlet]
		WebKit.WebView webViewStats { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (grid != null)
			{
				grid.Dispose();
				grid = null;
			}
			if (itemCount != null)
			{
				itemCount.Dispose();
				itemCount = null;
			}
			if (mainSplitter != null)
			{
				mainSplitter.Dispose();
				mainSplitter = null;
			}
			if (mode != null)
			{
				mode.Dispose();
				mode = null;
			}
			if (previewSelector != null)
			{
				previewSelector.Dispose();
				previewSelector = null;
			}
			if (previewSlider != null)
			{
				previewSlider.Dispose();
				previewSlider = null;
			}
			if (type != null)
			{
				type.Dispose();
				type = null;
			}
			if (viewSelector != null)
			{
				viewSelector.Dispose();
				viewSelector = null;
			}
			if (webViewInfo != null)
			{
				webViewInfo.Dispose();
				webViewInfo = null;
			}
			if (webViewStats != null)
			{
				webViewStats.Dispose();
				webViewStats = null;
			}
		}
	}
}
