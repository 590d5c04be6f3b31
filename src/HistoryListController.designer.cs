using Foundation;
using System.CodeDom.Compiler;
using AppKit;
using CoreGraphics;
using WebKit;

namespace EldaTro
{
	partial class HistoryListController
	{
		[Outlet]
		NSDMTableView grid { get; set; }


		[Outlet]
		NSSplitView mainSplitter { get; set; }


		[Outlet]
		WebView webView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (grid != null) {
				grid.Dispose ();
				grid = null;
			}

			if (mainSplitter != null) {
				mainSplitter.Dispose ();
				mainSplitter = null;
			}

			if (webView != null) {
				webView.Dispose ();
				webView = null;
			}
		}
	}
}
