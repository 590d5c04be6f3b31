using Foundation;

namespace EldaTro
{
	partial class SyncPaneController
	{
		[Outlet]
		AppKit.NSBox _syncStatus { get; set; }

		[Outlet]
		AppKit.NSButton autoSync { get; set; }

		[Outlet]
		NSDMTableView historyGrid { get; set; }

		[Outlet]
		AppKit.NSSplitView mainSplitter { get; set; }

		[Outlet]
		AppKit.NSSegmentedControl mode { get; set; }

		[Outlet]
		AppKit.NSTabView previewSelector { get; set; }

		[Outlet]
		AppKit.NSSlider previewSlider { get; set; }

		[Outlet]
		AppKit.NSButton sync { get; set; }

		[Outlet]
		AppKit.NSButton syncBoards { get; set; }

		[Outlet]
		AppKit.NSButton syncBriefs { get; set; }

		[Outlet]
		AppKit.NSButton syncPortfolio { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator syncProgress { get; set; }

		[Outlet]
		AppKit.NSTextField syncProgressText { get; set; }

		[Outlet]
		AppKit.NSButton syncToESP { get; set; }

		[Outlet]
		WebKit.WebView webView { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (_syncStatus != null)
			{
				_syncStatus.Dispose();
				_syncStatus = null;
			}
			if (autoSync != null)
			{
				autoSync.Dispose();
				autoSync = null;
			}
			if (historyGrid != null)
			{
				historyGrid.Dispose();
				historyGrid = null;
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
			if (sync != null)
			{
				sync.Dispose();
				sync = null;
			}
			if (syncBoards != null)
			{
				syncBoards.Dispose();
				syncBoards = null;
			}
			if (syncBriefs != null)
			{
				syncBriefs.Dispose();
				syncBriefs = null;
			}
			if (syncPortfolio != null)
			{
				syncPortfolio.Dispose();
				syncPortfolio = null;
			}
			if (syncProgress != null)
			{
				syncProgress.Dispose();
				syncProgress = null;
			}
			if (syncProgressText != null)
			{
				syncProgressText.Dispose();
				syncProgressText = null;
			}
			if (syncToESP != null)
			{
				syncToESP.Dispose();
				syncToESP = null;
			}
			if (webView != null)
			{
				webView.Dispose();
				webView = null;
			}
		}
	}
}
