using System;
using AppKit;
using Foundation;
using System.Collections.Generic;
using EldaTro.Shared;

namespace EldaTro
{
	[Register ("MainWindowController")]
	public class MainWindowController: NSWindowController
	{
		public void FocusSearchField() {
			Window.MakeFirstResponder(searchField);
		}

		public override void AwakeFromNib() {
		}

		public override void WindowDidLoad() {
			Window.BackgroundColor = Window.Appearance?.Name != NSAppearance.NameVibrantDark ? NSColor.White : NSColor.ControlBackground;

			accountStatus.Action = new ObjCRuntime.Selector("openIntAcctSite");
			accountStatus.Target = this;

			Window.MinSize = new CoreGraphics.CGSize(800, 512);

			InitSourceList();
			searchField.Activated += SearchField_Activated;
			toolAddAssets.Activated += (s, e) => addAssets(toolAddAssets);
			toolAddModelReleases.Activated += (s, e) => addModelReleases(toolAddModelReleases);
			toolAddPropertyReleases.Activated += (s, e) => addPropertyReleases(toolAddPropertyReleases);
			// The import strip follows the import job, the batch list the catalogue.
			foreach (Macro job in new Macro[] { Macros.AddAssets }) {
				if (job == null)
					continue;
				job.StatusChanged += running => BeginInvokeOnMainThread(() => OnViewModelChanged(job, EventArgs.Empty));
				job.Progressed += value => BeginInvokeOnMainThread(() => OnViewModelChanged(job, EventArgs.Empty));
				job.ActionChanged += action => BeginInvokeOnMainThread(() => {
					importAction.StringValue = action ?? "";
				});
			}
			// The upload strip shows while the upload runs, with its progress and action.
			UploadStrip = new UploadStatusStripVM { panel = new BoxVM(uploadStatus), progressBar = new ProgressBarVM(uploadProgressBar), action = new LabelVM(uploadAction) };
			UploadStrip.Load();
			uploadStatus.Hidden = !(Macros.UploadAssets?.Running ?? false);
			// The new-version strip, and what the update download tells the user when it is done.
			NewVersionStrip = new NewVersionStripVM { Button = new ButtonVM(newVersion), Panel = new ButtonVM(newVersion) };
			NewVersionStrip.Load();
			Macros.DownloadSoftUpdate.ActionChanged += action => BeginInvokeOnMainThread(() =>
				MacPlatform.Default.ShowAlertDialog(action ?? "", AlertStyle.Informational, "OK"));
			undo.Activated += (s, e) => Undo(undo);
			redo.Activated += (s, e) => Redo(redo);
			UndoHandler.Default.StatusChanged += (change, undoCount, redoCount) => {
				UpdateUndoPanel();
				UpdateLastAction(change);
			};
			UpdateUndoPanel();
			// The account button follows the stored login and the login job.
			AccountStatus = new AccountStatusVM();
			AccountStatus.Load();
			Admin.CredentialsEventHandler credentialsChanged = () => BeginInvokeOnMainThread(UpdateAccountStatus);
			App.CUR.Admin.CredentialsChanged += credentialsChanged;
			// Another account's catalogue (AppDelegate.CompanyBound): the window shows it, and the
			// account button and its status (a new one, as at the start) follow that account's Admin
			// and login state, once.
			AppDelegate.CompanyStatusChanged += () => {
				App.CUR.Admin.CredentialsChanged -= credentialsChanged;
				App.CUR.Admin.CredentialsChanged += credentialsChanged;
				AccountStatus.Unload();
				(AccountStatus = new AccountStatusVM()).Load();
				OnViewModelChanged(this, EventArgs.Empty);
			};
			if (Macros.FormLogin != null)
				Macros.FormLogin.StatusChanged += running => BeginInvokeOnMainThread(UpdateAccountStatus);
			OnViewModelChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// The strip that offers a newer version of the program.
		/// </summary>
		public NewVersionStripVM NewVersionStrip { get; private set; }

		/// <summary>
		/// The strip that follows the upload.
		/// </summary>
		public UploadStatusStripVM UploadStrip { get; private set; }

		/// <summary>
		/// Undoes the last metadata edit, when there is one.
		/// </summary>
		[Export("undo:")]
		public void Undo(NSObject sender) {
			if (UndoHandler.Default.UndoIsPossible)
				UndoHandler.Default.Undo();
		}

		/// <summary>
		/// Redoes the last undone edit, when there is one.
		/// </summary>
		[Export("redo:")]
		public void Redo(NSObject sender) {
			if (UndoHandler.Default.RedoIsPossible)
				UndoHandler.Default.Redo();
		}

		/// <summary>
		/// Copy, paste and delete of the menu go to the section shown.
		/// </summary>
		[Export("copy:")]
		public void Copy(NSObject sender) => ToSection("copy:", sender);

		[Export("paste:")]
		public void Paste(NSObject sender) => ToSection("paste:", sender);

		[Export("delete:")]
		public void Delete(NSObject sender) => ToSection("delete:", sender);

		/// <summary>
		/// With no section shown the action goes nowhere: sent without a target it would come back here.
		/// </summary>
		void ToSection(string action, NSObject sender) {
			if (SectionController != null)
				NSApplication.SharedApplication.SendAction(action, SectionController, sender);
		}

		/// <summary>
		/// The last action's line names the change just done, undone or redone.
		/// </summary>
		void UpdateLastAction(string change) {
			lastAction.StringValue = change ?? "";
		}

		/// <summary>
		/// The sign-in state the account button shows.
		/// </summary>
		public AccountStatusVM AccountStatus { get; private set; }

		/// <summary>
		/// The account button's action: signs in to the contributor service.
		/// </summary>
		[Export("openIntAcctSite")]
		public void OpenIntAcctSite(NSObject sender) {
			(AccountStatus?.login as GenericButtonVM)?.Click();
		}

		public void Activate() {
		}

		public void GoToUISection(UISection section, PersistableObject selectedItem = null) {
			CurrentSection = section;
			SelectTab(section);
			UpdateMainArea();
			(SectionController as NSDMViewController)?.SelectItem(selectedItem);
		}

		/// <summary>
		/// Selects the section's row in the source list without going to the section again.
		/// </summary>
		public void SelectTab(UISection section) {
			int row = sourceList.Items.FindIndex(item => item.Section == section);
			if (row < 0 || sourceList.SelectedRow == row)
				return;
			selectingTab = true;
			try {
				sourceList.SelectRow(row, false);
			}
			finally {
				selectingTab = false;
			}
		}

		/// <summary>
		/// Honours the answer of the maker's startup service: its startup message is shown, and
		/// MustQuit ends the program.
		/// </summary>
		public void EvaluateStartupResult(DM_StartupResult startupResult) {
			if (startupResult == null || !startupResult.IsValid)
				return;
			string message = startupResult.Messages?.Startup;
			if (startupResult.MustQuit) {
				MacPlatform.ShowAlertDialogDirect(message ?? "", AlertStyle.Critical, "OK");
				MacPlatform.Default.ExitApplication();
				return;
			}
			if (!string.IsNullOrEmpty(message))
				MacPlatform.Default.ShowAlertDialog(message, AlertStyle.Informational, "OK");
			// A result that passed the gate names the latest versions.
			Env.StartupResult = startupResult;
			if (startupResult.LatestVersions != null)
				DM.Default.NotifyLatestSoftVersionChanged();
		}

		public UISection CurrentSection { get; private set; } = UISection.None;

		/// <summary>
		/// The view controller shown in the main area, and the section it belongs to.
		/// </summary>
		public NSViewController SectionController { get; private set; }
		UISection sectionControllerSection = UISection.None;
		Admin sectionControllerCatalogue;
		bool selectingTab;

		/// <summary>
		/// The registered controller class of each section's pane.
		/// </summary>
		static readonly Dictionary<UISection, string> SectionControllerNames = new Dictionary<UISection, string> {
			{ UISection.Batches, "BatchListController" },
			{ UISection.Assets, "AssetListController" },
			{ UISection.Releases, "ReleaseListController" },
			{ UISection.Reviews, "ReviewListController" },
			{ UISection.Briefs, "BriefListController" },
			{ UISection.Terms, "TermListController" },
			{ UISection.Boards, "BoardListController" },
			{ UISection.Sync, "SyncPaneController" },
			{ UISection.Upload, "UploadPaneController" },
			{ UISection.Statements, "StatementListController" },
			{ UISection.Sales, "SaleListController" },
			{ UISection.Stats, "StatsPanelController" },
			{ UISection.History, "HistoryListController" },
		};

		[Export("showAbout:")]
		public void ShowAbout(NSObject sender) {
			MacPlatform.Default.DoAbout();
		}

		[Export("showPreferences:")]
		public void ShowPreferences(NSObject sender = null) {
			MacPlatform.Default.DoPreferences(PreferencesTab.General);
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
			MacPlatform.Default.DoAddAssets();
		}

		[Action ("addModelReleases:")]
		void addModelReleases(NSObject sender) {
			#if ELDATRO_LITE
			return;
			#endif
			MacPlatform.Default.DoAddReleases(ReleaseType.Model);
		}

		[Action ("addPropertyReleases:")]
		void addPropertyReleases(NSObject sender) {
			#if ELDATRO_LITE
			return;
			#endif
			MacPlatform.Default.DoAddReleases(ReleaseType.Property);
		}

		private void ReleaseDesignerOutlets() {
		}

#region Protected Methods
        protected void InitSourceList() {
			foreach (UISection section in Enum.GetValues(typeof(UISection))) {
				if (section != UISection.None)
					sourceList.AddItem(new SourceListItem(section.ToString(), section));
			}
			sourceList.ItemSelected += item => {
				if (!selectingTab)
					GoToUISection(item.Section);
			};
			sourceList.Initialize();
        }

        public void Localize() {
        }

        protected void LocalizeSearchField() {
        }

		/// <summary>
		/// The search text filters the grid of the section shown.
		/// </summary>
		protected void SearchField_Activated(object sender, EventArgs e) {
			(SectionController as NSDMViewController)?.Search(searchField.StringValue);
		}
#endregion

		void OnViewModelChanged(object s, EventArgs e) {
			UpdateTitle();
			UpdateImportStatus();
			UpdateUploadStatus();
			UpdateAccountStatus();
			UpdateBatches();
			UpdateSplitter();
			UpdateNewVersion();
			UpdateSourceList();
			UpdateMainArea();
		}

		void UpdateUndoPanel() {
			UndoHandler handler = UndoHandler.Default;
			undo.Enabled = handler.UndoIsPossible;
			redo.Enabled = handler.RedoIsPossible;
			undo.ToolTip = handler.TopUndoDescription ?? "";
			redo.ToolTip = handler.TopRedoDescription ?? "";
			undoPanel.Hidden = !handler.UndoIsPossible && !handler.RedoIsPossible;
		}

		/// <summary>
		/// The import strip shows while files are being added, with the job's progress.
		/// </summary>
		void UpdateImportStatus() {
			importStatus.Hidden = !(Macros.AddAssets?.IsBusy ?? false);
			importProgressBar.DoubleValue = Macros.AddAssets?.Progress ?? 0;
		}

		/// <summary>
		/// The upload strip's progress bar follows the job's progress.
		/// </summary>
		void UpdateUploadStatus() {
			// The strip (UploadStatusStripVM) alone shows and hides it, as the job starts and ends.
			uploadProgressBar.DoubleValue = Macros.UploadAssets?.Progress ?? 0;
		}

		/// <summary>
		/// The new-version button shows when the startup service names a release newer than this one.
		/// </summary>
		void UpdateNewVersion() {
			newVersion.Hidden = !DM.NewerVersionAvailable;
		}

		/// <summary>
		/// The account button names the contributor account in use.
		/// </summary>
		void UpdateAccountStatus() {
			accountStatus.Title = AccountStatus?.LoggedIn == true || AccountStatus == null
				? App.CUR?.Admin?.ReportedUsername ?? ""
				: (AccountStatus.login as GenericButtonVM)?.Text ?? "";
		}

		/// <summary>
		/// The batch pop-up lists the catalogue's batches.
		/// </summary>
		void UpdateBatches() {
			ToolbarVM?.Unload();
			ToolbarVM = new MainToolbarVM {
				CreateBatch = new ToolbarItemVM(toolCreateBatch),
				ShowAllBatches = new ToolbarItemVM(toolShowAllBatches),
				Batches = new DropDownVM<Batch>(batches),
			};
			ToolbarVM.Load();
			ToolbarVM.Localize();
		}

		/// <summary>
		/// The main toolbar: Create batch, the active batch pop-up and Show all batches.
		/// </summary>
		public MainToolbarVM ToolbarVM { get; private set; }

		void UpdateToolbar() {
		}

		void UpdateLastAction() {
		}

		void UpdateSearchField() {
		}

		void UpdateSourceList() {
			sourceList.ReloadData();
			if (CurrentSection != UISection.None)
				SelectTab(CurrentSection);
		}

		/// <summary>
		/// Puts the current section's pane into the main area. A section whose controller is not
		/// part of the program leaves the main area empty.
		/// </summary>
		void UpdateMainArea() {
			// A pane shows one catalogue: after another account's catalogue is loaded it is made anew.
			if (sectionControllerSection == CurrentSection && sectionControllerCatalogue == App.CUR?.Admin)
				return;
			sectionControllerCatalogue = App.CUR?.Admin;
			(SectionController as NSDMViewController)?.Unload();
			SectionController?.View.RemoveFromSuperview();
			SectionController = null;
			sectionControllerSection = CurrentSection;
			if (!SectionControllerNames.TryGetValue(CurrentSection, out string name))
				return;
			Type type = ObjCRuntime.Runtime.GetRegisteredType(name);
			if (type == null)
				return;
			SectionController = (NSViewController)Activator.CreateInstance(type);
			mainArea.AddSubview(SectionController.View);
			(SectionController as NSDMViewController)?.Search(searchField.StringValue);
		}

		/// <summary>
		/// The divider between the source list and the main area sits where the user left it.
		/// </summary>
		void UpdateSplitter() {
			int distance = App.CUR?.Options?.SplitterDistance_Main ?? 0;
			if (distance > 0)
				mainSplitter.SetPositionOfDivider(distance, 0);
		}

		void UpdateTitle() {
			string name = NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleName")?.ToString();
			Window.Title = Env.SoftVersion == null ? name : name + " " + Env.SoftVersion;
		}
	}
}
