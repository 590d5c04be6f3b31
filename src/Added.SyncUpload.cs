global using Upload = EldaTro.Shared.Asset;
global using App = EldaTro.Shared.App;
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using EldaTro.Shared;

namespace EldaTro.Model
{
	/// <summary>
	/// The Sync section's page model: its sync controls (SyncControlVM), bound to the pane's outlets.
	/// </summary>
	public class SyncPageVM
	{
		public readonly Shared.App App;
		public readonly SyncControlVM Controls = new SyncControlVM();

		public SyncPageVM(Shared.App app) { App = app; }

		/// <summary>The pane changed: the sync controls show the job's state again.</summary>
		public void Changed() => Controls.OnActivate();
	}
}

namespace EldaTro.Document.CS
{
	/// <summary>
	/// A row of the Sync section's history grid: a History item.
	/// </summary>
	public class DataSet : HistoryItem
	{
		public DataSet() : base(HistoryItemType.Sync) { }
	}
}

namespace EldaTro
{
	/// <summary>A view that draws a border, as a controller's root view stands for it.</summary>
	public interface NSBorderedView
	{
		NSView View { get; }
	}

	/// <summary>A menu item that carries a value for its action.</summary>
	public class NSDMMenuItem : NSMenuItem
	{
		public object UserObject { get; set; }
	}

	/// <summary>The clipboard, through the platform.</summary>
	public class ClipboardShim
	{
		public static ClipboardShim Instance() => new ClipboardShim();
		public void Set(string text) => Env.Platform.StoreToClipboard(text ?? "");
	}

	/// <summary>
	/// A table showing one of the Upload section's lists (new or queue): the list's items, with the
	/// table's selection handed back to the list.
	/// </summary>
	public class UploadGridVM : GridVM<Asset>
	{
		readonly GenericTableVM<Asset> List;

		public UploadGridVM(NSDMTableView tableView, ViewSectionID section, GenericTableVM<Asset> list)
			: base(tableView, section)
		{
			List = list;
			AllowMultiSelect = true;
			SelectionChanged += () => List.Select(SelectedItemList);
			List.Changed += () => tableView.InvokeOnMainThread(Reload);
			Reload();
		}

		protected override FastSort<Asset> Sorter => new FastSort<Asset>(SortAscending ? 1 : -1, SortPropertyName);
		protected override IEnumerable<ColumnID?> HeaderContextMenuItems() => AssetGrid.PossibleColumns;
		protected override bool PassesFilter(Asset asset) => true;
		public override void UpdateContent() { }
		protected override void OnContextMenuRowAction(int tag) { }

		public override void Reload()
		{
			BoundList = new List<Asset>();
			foreach (Asset asset in List.Items)
				AddToBoundList(asset);
			Rebind();
		}
	}

	public static class SyncUploadPaneExtensions
	{
		extension(NSDMViewController controller)
		{
			/// <summary>The data host.</summary>
			public Shared.App App => Shared.App.CUR;
		}

		extension(Shared.App app)
		{
			/// <summary>Whether copying goes without telling the user; it does not.</summary>
			public bool QuietClipboard => false;
		}

		extension(Shared.App)
		{
			/// <summary>Tells the user, as an alert.</summary>
			public static void ShowAlert(string message) => Env.Platform.ShowAlertDialog(message, AlertStyle.Informational, Rsc.GetString("OK", "OK"));
		}

		extension(NSDMTableView table)
		{
			/// <summary>The history grid the table shows, or null.</summary>
			public HistoryGridVM VM => table.DataSource as HistoryGridVM;
		}

		/// <summary>The object as T, or null.</summary>
		public static T IfType<T>(this object o) where T : class => o as T;
	}

	public partial class AppDelegate
	{
		/// <summary>The assets added and not yet uploaded, which the next upload and sync take.</summary>
		public static List<Asset> AddedAssets => App.CUR?.Assets?.AsList.FindAll(a => a.UploadStatus == AssetStatus.ToUpload || a.UploadStatus == AssetStatus.QueuedForUpload) ?? new List<Asset>();
		/// <summary>Thumbnails to fetch again: none, as the program fetches no thumbnails from the service (Macro_DownloadAssetThumbs' loop fetches nothing) and so keeps no such list.</summary>
		public static List<string> LowThumbIDs => new List<string>();
		public static List<string> LowThumbErrors => new List<string>();
		public static List<string> OutdatedThumbIDs => new List<string>();
		/// <summary>Whether sync can reach the service for the user: not (No Access) until the user has signed in.</summary>
		public static Connectivity ReadyForSync => App.CUR?.Admin?.ESPLoginData?.LoginIsOk == true ? Connectivity.Online : Connectivity.Error;
		/// <summary>True while a sync the program started itself runs.</summary>
		public static bool InAutoSync => false;
		/// <summary>Whether the program works without the service; it does not.</summary>
		public static bool LocalOnly => false;
		/// <summary>Runs sync (Macros.Sync).</summary>
		public static void SyncNow(OperationReason reason) => Macros.Sync?.Request();
	}

	public partial class SyncPaneController
	{
		object vm;
		/// <summary>The page model; setting it binds the pane's controls to its sync controls.</summary>
		object VM { get => vm; set { vm = value; if (value is Model.SyncPageVM page) Bind(page.Controls); } }
		GridVM<Document.CS.DataSet>.Modes Mode => GridVM<Document.CS.DataSet>.Modes.List;
		bool notify_no_event, notify_refresh;
		NSDMViewController ViewController => this;
		HistoryGridVM History;

		/// <summary>The pane's sync controls, as the user sees them.</summary>
		public SyncControlVM Controls => (VM as Model.SyncPageVM)?.Controls;

		void Bind(SyncControlVM controls)
		{
			controls.SyncStatus = new BoxVM(_syncStatus);
			controls.Sync = new ButtonVM(sync);
			controls.SyncButtonText = new ButtonVM(sync);
			controls.SyncButtonImg = new ButtonVM(sync);
			controls.SyncProgress = new ProgressBarVM(syncProgress);
			controls.SyncProgressText = new LabelVM(syncProgressText);
			controls.SyncToESP = new CheckBoxVM(syncToESP);
			controls.SyncPortfolio = new CheckBoxVM(syncPortfolio);
			controls.SyncBriefs = new CheckBoxVM(syncBriefs);
			controls.SyncBoards = new CheckBoxVM(syncBoards);
			controls.AutoSync = new CheckBoxVM(autoSync);
			controls.SyncPreview = new SyncPreviewVM { webBrowser_Info = new WebBrowserVM(webView) };
			// The options show what is kept, before their change handlers are joined.
			(controls.SyncPortfolio.Checked, controls.SyncBriefs.Checked, controls.SyncBoards.Checked, controls.AutoSync.Checked) =
				(Registration.SynchronizePortfolio, Registration.SynchronizeToBriefs, Registration.SynchronizeBoards, Admin.AutoSync);
			controls.Load();
			// The preview shows the sync's result: now, and again when a sync ends.
			controls.SyncPreview.Load();
			controls.SyncPreview.OnActivate();
			// Sync's progress, actions and state reach the controls' own handlers; when it ends the status clears and the button shows the new state.
			var progressed = (Macro.ProgressHandler)Delegate.CreateDelegate(typeof(Macro.ProgressHandler), controls, "Sync_Progressed");
			var actionChanged = (Macro.ActionHandler)Delegate.CreateDelegate(typeof(Macro.ActionHandler), controls, "Sync_ActionChanged");
			var statusChanged = (Macro.StatusEventHandler)Delegate.CreateDelegate(typeof(Macro.StatusEventHandler), controls, "Sync_StatusChanged");
			// The preview is built again when the sync ends and when the recent activity it started ends.
			Macro.StatusEventHandler previewChanged = running => { if (!running) controls.SyncPreview.SelectionChanged(null); };
			History = new HistoryGridVM(historyGrid);
			// History items are added under the history's lock, from any thread; the grid reloads later on the main thread, so the adder never waits for it.
			System.Collections.Specialized.NotifyCollectionChangedEventHandler historyChanged = (s, e) => BeginInvokeOnMainThread(History.Reload);
			Macros.Sync.Progressed += progressed;
			Macros.Sync.ActionChanged += actionChanged;
			Macros.Sync.StatusChanged += statusChanged;
			Macros.Sync.StatusChanged += previewChanged;
			Macros.GetRecentActivity.StatusChanged += previewChanged;
			App.CUR.History.CollectionChanged += historyChanged;
			this.OnRemoveObservers(() =>
			{
				Macros.Sync.Progressed -= progressed;
				Macros.Sync.ActionChanged -= actionChanged;
				Macros.Sync.StatusChanged -= statusChanged;
				Macros.Sync.StatusChanged -= previewChanged;
				Macros.GetRecentActivity.StatusChanged -= previewChanged;
				App.CUR.History.CollectionChanged -= historyChanged;
				controls.OnDeactivate();
				controls.Unload();
				controls.SyncPreview.OnDeactivate();
				controls.SyncPreview.Unload();
			});
			// Signing in or out changes what the Sync button shows.
			Admin.CredentialsEventHandler credentialsChanged = () => BeginInvokeOnMainThread(controls.OnActivate);
			App.CUR.Admin.CredentialsChanged += credentialsChanged;
			this.OnRemoveObservers(() => App.CUR.Admin.CredentialsChanged -= credentialsChanged);
			controls.OnActivate();
		}
	}

	public partial class UploadPaneController
	{
		/// <summary>The new and queue lists with their move buttons; the upload button with its progress.</summary>
		public UploadVM Lists { get; private set; }
		public UploadControlVM Controls { get; private set; }
		UploadGridVM NewGridVM, QueueGridVM;

		/// <summary>Binds the lists and the upload controls to the pane's outlets, once; shows the assets to upload.</summary>
		void BindUpload()
		{
			if (Lists == null)
			{
				Lists = new UploadVM();
				var newList = (GenericTableVM<Asset>)Lists.NewGrid;
				var queueList = (GenericTableVM<Asset>)Lists.QueueGrid;
				newList.Added = asset => asset.UploadStatus = AssetStatus.ToUpload;
				queueList.Added = asset => asset.UploadStatus = AssetStatus.QueuedForUpload;
				((FormLabel)Lists._NewGrid).Target = new LabelVM(_newGrid);
				((FormLabel)Lists._QueueGrid).Target = new LabelVM(_queueGrid);
				moveToQueue.Activated += (s, e) => ((GenericButtonVM)Lists.moveToQueue).Click();
				moveToNew.Activated += (s, e) => ((GenericButtonVM)Lists.moveToNew).Click();
				NewGridVM = new UploadGridVM(newGrid, ViewSectionID.UploadsNew, newList);
				QueueGridVM = new UploadGridVM(queueGrid, ViewSectionID.UploadsQueue, queueList);
				var history = new HistoryGridVM(historyGrid);
				// The history grid follows the history, as the Sync section's does.
				System.Collections.Specialized.NotifyCollectionChangedEventHandler historyChanged = (s, e) => BeginInvokeOnMainThread(history.Reload);
				App.CUR.History.CollectionChanged += historyChanged;

				Controls = new UploadControlVM();
				((FormLabel)Controls.UploadButtonText).Target = new ButtonVM(upload);
				// The shut-down option is the pane's checkbox, showing the kept choice; a click keeps the new one.
				Controls.ShutdownAfterUpload = new CheckBoxVM(shutdownAfterUpload) { Checked = Prefs.ShutdownAfterUpload };
				Controls.ShutdownAfterUpload.Changed += (VM.EventHandler)Delegate.CreateDelegate(typeof(VM.EventHandler), Controls, "ShutdownAfterUpload_Changed");
				((FormLabel)Controls.UploadProgressText).Target = new LabelVM(uploadProgressText);
				upload.Activated += (s, e) => ((GenericButtonVM)Controls.Upload).Click();
				Macro.ProgressHandler progressed = value => InvokeOnMainThread(() => uploadProgress.DoubleValue = value);
				Macro.StatusEventHandler statusChanged = running => InvokeOnMainThread(() => { uploadProgress.Hidden = !running; if (!running) Refresh(); });
				Macros.UploadAssets.Progressed += progressed;
				Macros.UploadAssets.StatusChanged += statusChanged;
				this.OnRemoveObservers(() =>
				{
					Macros.UploadAssets.Progressed -= progressed;
					Macros.UploadAssets.StatusChanged -= statusChanged;
					App.CUR.History.CollectionChanged -= historyChanged;
					Lists.Unload();
					Controls.Unload();
				});
				Lists.Load();
				Controls.Load();
			}
			var assets = App.CUR.Assets.AsList;
			((GenericTableVM<Asset>)Lists.NewGrid).SetItems(assets.Where(a => a.UploadStatus == AssetStatus.ToUpload));
			((GenericTableVM<Asset>)Lists.QueueGrid).SetItems(assets.Where(a => a.UploadStatus == AssetStatus.QueuedForUpload));
			NewGridVM.Reload();
			QueueGridVM.Reload();
			Lists.Refresh();
		}
	}
}
