using Foundation;
using System.CodeDom.Compiler;
using AppKit;
using CoreGraphics;
using WebKit;

namespace EldaTro
{
	partial class ReleaseListController
	{
		[Outlet]
		NSDMTableView grid { get; set; }

		[Outlet]
		NSTextField itemCount { get; set; }


		[Outlet]
		NSSplitView mainSplitter { get; set; }


		[Outlet]
		NSSegmentedControl mode { get; set; }


		[Outlet]
		NSTabView previewSelector { get; set; }


		[Outlet]
		NSSlider previewSlider { get; set; }


		[Outlet]
		WebView webViewInfo { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (grid != null) {
				grid.Dispose ();
				grid = null;
			}

			if (itemCount != null) {
				itemCount.Dispose ();
				itemCount = null;
			}

			if (mainSplitter != null) {
				mainSplitter.Dispose ();
				mainSplitter = null;
			}

			if (mode != null) {
				mode.Dispose ();
				mode = null;
			}

			if (previewSelector != null) {
				previewSelector.Dispose ();
				previewSelector = null;
			}

			if (previewSlider != null) {
				previewSlider.Dispose ();
				previewSlider = null;
			}

			if (webViewInfo != null) {
				webViewInfo.Dispose ();
				webViewInfo = null;
			}
		}
	}
}
