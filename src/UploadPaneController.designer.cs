using Foundation;
using System.CodeDom.Compiler;
using AppKit;
using CoreGraphics;

namespace EldaTro
{
	partial class UploadPaneController
	{
		[Outlet]
		NSTextField _newGrid { get; set; }


		[Outlet]
		NSTextField _queueGrid { get; set; }


		[Outlet]
		NSBox _uploadStatus { get; set; }


		[Outlet]
		NSDMTableView historyGrid { get; set; }


		[Outlet]
		NSSplitView mainSplitter { get; set; }


		[Outlet]
		NSButton moveToNew { get; set; }


		[Outlet]
		NSButton moveToQueue { get; set; }


		[Outlet]
		NSDMTableView newGrid { get; set; }


		[Outlet]
		NSDMTableView queueGrid { get; set; }


		[Outlet]
		NSButton shutdownAfterUpload { get; set; }


		[Outlet]
		NSButton upload { get; set; }


		[Outlet]
		NSProgressIndicator uploadProgress { get; set; }


		[Outlet]
		NSTextField uploadProgressText { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_newGrid != null) {
				_newGrid.Dispose ();
				_newGrid = null;
			}

			if (_queueGrid != null) {
				_queueGrid.Dispose ();
				_queueGrid = null;
			}

			if (_uploadStatus != null) {
				_uploadStatus.Dispose ();
				_uploadStatus = null;
			}

			if (historyGrid != null) {
				historyGrid.Dispose ();
				historyGrid = null;
			}

			if (mainSplitter != null) {
				mainSplitter.Dispose ();
				mainSplitter = null;
			}

			if (moveToNew != null) {
				moveToNew.Dispose ();
				moveToNew = null;
			}

			if (moveToQueue != null) {
				moveToQueue.Dispose ();
				moveToQueue = null;
			}

			if (newGrid != null) {
				newGrid.Dispose ();
				newGrid = null;
			}

			if (queueGrid != null) {
				queueGrid.Dispose ();
				queueGrid = null;
			}

			if (shutdownAfterUpload != null) {
				shutdownAfterUpload.Dispose ();
				shutdownAfterUpload = null;
			}

			if (upload != null) {
				upload.Dispose ();
				upload = null;
			}

			if (uploadProgress != null) {
				uploadProgress.Dispose ();
				uploadProgress = null;
			}

			if (uploadProgressText != null) {
				uploadProgressText.Dispose ();
				uploadProgressText = null;
			}
		}
	}
}
