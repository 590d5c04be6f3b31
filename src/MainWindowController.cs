using System;
using AppKit;
using Foundation;
using Generator;
using VM;
using DM;
using Localization;
using Localization.Views;
using Merlin;
using EldaTro.Shared;

namespace EldaTro
{
	[Register ("MainWindowController")]
	public class MainWindowController: NSWindowController
	{
		public void FocusSearchField() {
		}

		public override void AwakeFromNib() {
		}

		public override void WindowDidLoad() {
			var cmrs = new alrira.Hosting.HostingServices();

			LocalizationControl.Initialize(new CNControlLocalizer());

			AppGlobals.Window = Window;

			Window.BackgroundColor = EldaTroVM.MacAppearance == "aqua" ? NSColor.White : NSColor.ControlBackground;

			accountStatus.Action = new ObjCRuntime.Selector("openIntAcctSite");

			Window.MinSize = new CoreGraphics.CGSize(800, 512);

			InitSourceList();
		}

		public void Activate() {
		}

		public void GoToUISection(UISection section, PersistableObject selectedItem = null) {
		}

		public void SelectTab(UISection section) {
		}

		public void EvaluateStartupResult(DM_StartupResult startupResult) {
		}

		[Export("showAbout:")]
		public void ShowAbout(NSObject sender) {
		}

		[Export("showPreferences:")]
		public void ShowPreferences(NSObject sender = null) {
		}

		[Outlet]
		NSButton accountStatus { get; set; }

		[Outlet]
		NSPopUpButton batches { get; set; }

		[Outlet]
		NSTextField importAction { get; set; }

		[Outlet]
		NSProgressIndicator importProgressBar { get; set; }

		[Outlet]
		NSBox importStatus { get; set; }

		[Outlet]
		NSTextField lastAction { get; set; }

		[Outlet]
		NSView mainArea { get; set; }

		[Outlet]
		NSSplitView mainSplitter { get; set; }

		[Outlet]
		NSButton newVersion { get; set; }

		[Outlet]
		NSDMButton redo { get; set; }

		[Outlet]
		NSSearchField searchField { get; set; }

		[Outlet]
		SourceListView sourceList { get; set; }

		[Outlet]
		NSToolbarItem toolActiveBatch { get; set; }

		[Outlet]
		NSToolbarItem toolAddAssets { get; set; }

		[Outlet]
		NSToolbarItem toolAddModelReleases { get; set; }

		[Outlet]
		NSToolbarItem toolAddPropertyReleases { get; set; }

		[Outlet]
		NSToolbarItem toolCreateBatch { get; set; }

		[Outlet]
		NSToolbarItem toolSearch { get; set; }

		[Outlet]
		NSToolbarItem toolShowAllBatches { get; set; }

		[Outlet]
		NSDMButton undo { get; set; }

		[Outlet]
		NSBox undoPanel { get; set; }

		[Outlet]
		NSTextField uploadAction { get; set; }

		[Outlet]
		NSProgressIndicator uploadProgressBar { get; set; }

		[Outlet]
		NSBox uploadStatus { get; set; }

		[Action ("addAssets:")]
		void addAssets(NSObject sender) {
			#if ELDATRO_LITE
			return;
			#endif
		}

		[Action ("addModelReleases:")]
		void addModelReleases(NSObject sender) {
			#if ELDATRO_LITE
			return;
			#endif
		}

		[Action ("addPropertyReleases:")]
		void addPropertyReleases(NSObject sender) {
			#if ELDATRO_LITE
			return;
			#endif
		}

		private void ReleaseDesignerOutlets() {
		}

#region Protected Methods
        protected void InitSourceList() {
        }

        public void Localize() {
        }

        protected void LocalizeSearchField() {
        }

		protected void SearchField_Activated(object sender, EventArgs e) {
		}
#endregion

		void OnViewModelChanged(object s, EventArgs e) {
		}

		void UpdateUndoPanel() {
		}

		void UpdateImportStatus() {
		}

		void UpdateUploadStatus() {
		}

		void UpdateNewVersion() {
		}

		void UpdateAccountStatus() {
		}

		void UpdateBatches() {
		}

		void UpdateToolbar() {
		}

		void UpdateLastAction() {
		}

		void UpdateSearchField() {
		}

		void UpdateSourceList() {
		}

		void UpdateMainArea() {
		}

		void UpdateSplitter() {
		}

		void UpdateTitle() {
		}
	}
}
