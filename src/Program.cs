using System;
using AppKit;
using Foundation;
using System.Runtime.CompilerServices;
using ObjCRuntime;
using System.Collections.Generic;
using CoreGraphics;
using SkiaSharp;
using EldaTro.Shared;
using NReco.VideoConverter;
using static System.Net.Mime.MediaTypeNames;
using System.Net.Security;
using System.Text.Json;
using System.Security.Policy;
using NReco.VideoInfo;
using System.Text.Json.Serialization;

/// <summary>
/// Maps each member of enum T by its integer value, built once per T by the static constructor.
/// </summary>
public static class Enum<T> where T : struct
{
    public static readonly Dictionary<int, T> Values;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static Enum()
    {
        Values = new Dictionary<int, T>();
        // A second member sharing an integer value makes Dictionary.Add throw, which surfaces as a
        // TypeInitializationException on first use of Enum<T>.
        foreach (var typevalue in Enum.GetValues(typeof(T)))
        {
            // The cast to int unboxes, so it only succeeds for enums whose underlying type is int;
            // other underlying types throw InvalidCastException here.
            Values.Add((int)typevalue, (T)typevalue);
        }
    }
}

namespace EldaTro
{
    internal static class MainClass
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Main (string[] args)
        {
			Env.ParamQueue = new System.Collections.Concurrent.ConcurrentQueue<double>();
			foreach (var arg in args)
			{
				if (double.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double value))
					Env.ParamQueue.Enqueue(value);
			}
			Env.Init();
			NSApplication.Init();
			NSApplication.Main(args);
		}

	}

		
	/// <summary>
	/// The registered Objective-C name must match the class name referenced from the main menu nib.
	/// </summary>
	[Register ("AppDelegate")]
	public partial class AppDelegate : NSApplicationDelegate
	{
        /// <summary>
        /// System.Threading.Timer fires on a thread-pool thread, so any AppKit work it triggers
        /// must be moved back to the main thread.
        /// </summary>
        System.Threading.Timer Timer;

        /// <summary>
        /// Drops every outlet reference so the managed wrappers no longer keep the native menu
        /// objects alive; each new outlet needs a matching line here.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            this.menuAbout = null;
            this.menuAddFiles = null;

            this.menuBackup = null;
 this.menuBringAllToFront = null;

            this.menuCheckGrammarWithSpelling = null;

            this.menuCheckSoftUpdate = null;

            this.menuCheckSpelling = null;

            this.menuCheckSpellingWhileTyping = null;

            this.menuCopy = null;

            this.menuCreateBatch = null;

            this.menuCut = null;

            this.menuDelete = null;

            this.menuEdit = null;

            this.menuExport = null;

            this.menuFile = null;

            this.menuFind = null;

            this.menuGettingStarted = null;

            this.menuGoToESP = null;

            this.menuHelp = null;

            this.menuHideEldaTro = null;

            this.menuHideOthers = null;

            this.menuItemEdit = null;

            this.menuItemFile = null;

            this.menuItemHelp = null;

            this.menuItemSpeech = null;

            this.menuItemSpellingAndGrammar = null;

            this.menuItemSubstitutions = null;

            this.menuItemWindow = null;

            this.menuMinimize = null;

            this.menuPaste = null;

            this.menuPreferences = null;

            this.menuQuit = null;

            this.menuRedo = null;
            this.menuSelectAll = null;

            this.menuShowAll = null;

            this.menuShowSpelling = null;

            this.menuSmartCopyPaste = null;

            this.menuSmartLinks = null;

            this.menuSmartQuotes = null;

            this.menuSpeech = null;

            this.menuSpellingAndGrammar = null;

            this.menuStartSpeaking = null;

            this.menuStopSpeaking = null;

            this.menuSubstitutions = null;

            this.menuUndo = null;

            this.menuWindow = null;

            this.menuZoom = null;

        }
        /// <summary>
        /// Outlets are assigned from the nib at load time and are null until then.
        /// </summary>
        [Outlet]
        NSMenuItem menuAbout { get; set; }

        [Outlet]
        NSMenuItem menuAddFiles { get; set; }

        [Outlet]
        NSMenuItem menuBackup { get; set; }

        [Outlet]
        NSMenuItem menuBringAllToFront { get; set; }

        [Outlet]
        NSMenuItem menuCheckGrammarWithSpelling { get; set; }

        [Outlet]
        NSMenuItem menuCheckSoftUpdate { get; set; }

        [Outlet]
        NSMenuItem menuCheckSpelling { get; set; }

        [Outlet]
        NSMenuItem menuCheckSpellingWhileTyping { get; set; }

        [Outlet]
        NSMenuItem menuCopy { get; set; }

        [Outlet]
        NSMenuItem menuCreateBatch { get; set; }

        [Outlet]
        NSMenuItem menuCut { get; set; }

        [Outlet]
        NSMenuItem menuDelete { get; set; }

        [Outlet]
        NSMenuItem menuEdit { get; set; }

        [Outlet]
        NSMenuItem menuExport { get; set; }

        [Outlet]
        NSMenuItem menuFile { get; set; }

        [Outlet]
        NSMenuItem menuFind { get; set; }

        [Outlet]
        NSMenuItem menuGettingStarted { get; set; }

        [Outlet]
        NSMenuItem menuGoToESP { get; set; }

        [Outlet]
        NSMenuItem menuHelp { get; set; }

        [Outlet]
        NSMenuItem menuHideEldaTro { get; set; }

        [Outlet]
        NSMenuItem menuHideOthers { get; set; }

        /// <summary>
        /// These outlets hold submenus, so they are typed NSMenu rather than NSMenuItem.
        /// </summary>
        [Outlet]
        NSMenu menuItemEdit { get; set; }

        [Outlet]
        NSMenu menuItemFile { get; set; }

        [Outlet]
        NSMenu menuItemHelp { get; set; }

        [Outlet]
        NSMenu menuItemSpeech { get; set; }

        [Outlet]
        NSMenu menuItemSpellingAndGrammar { get; set; }

        [Outlet]
        NSMenu menuItemSubstitutions { get; set; }

        [Outlet]
        NSMenu menuItemWindow { get; set; }

        [Outlet]
        NSMenuItem menuMinimize { get; set; }

        [Outlet]
        NSMenuItem menuPaste { get; set; }

        [Outlet]
        NSMenuItem menuPreferences { get; set; }

        [Outlet]
        NSMenuItem menuQuit { get; set; }

        [Outlet]
        NSMenuItem menuRedo { get; set; }

        [Outlet]
        NSMenuItem menuSelectAll { get; set; }

        [Outlet]
        NSMenuItem menuShowAll { get; set; }

        [Outlet]
        NSMenuItem menuShowSpelling { get; set; }

        [Outlet]
        NSMenuItem menuSmartCopyPaste { get; set; }

        [Outlet]
        NSMenuItem menuSmartLinks { get; set; }

        [Outlet]
        NSMenuItem menuSmartQuotes { get; set; }

        [Outlet]
        NSMenuItem menuSpeech { get; set; }

        [Outlet]
        NSMenuItem menuSpellingAndGrammar { get; set; }

        [Outlet]
        NSMenuItem menuStartSpeaking { get; set; }

        [Outlet]
        NSMenuItem menuStopSpeaking { get; set; }

        [Outlet]
        NSMenuItem menuSubstitutions { get; set; }

        

        [Outlet]
        NSMenuItem menuUndo { get; set; }

        [Outlet]
        NSMenuItem menuWindow { get; set; }

        [Outlet]
        NSMenuItem menuZoom { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
            public AppDelegate ()
		{
		}
			
		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void WillFinishLaunching (Foundation.NSNotification notification)
		{
			Env.Platform = MacPlatform.Default;
			App.Start();
			Macros.Init();
			InitRuntime();
		}

        [MethodImpl (MethodImplOptions.NoInlining)]
		public override void DidFinishLaunching (NSNotification notification)
		{
			MacPlatform.Default.DoMainWindow();
			LocalizeMenu();
			// The main menu's connections: items send their actions along the responder chain.
			menuPreferences.Action = new Selector("showPreferences:");
			menuQuit.Action = new Selector("terminate:");
			menuBackup.Activated += (s, e) => App.CUR.Backup.ExecBackup(App.CUR.NowUTC);
			menuCreateBatch.Activated += (s, e) => Admin.BatchEditCreateNew();
			menuAddFiles.Activated += (s, e) => MacPlatform.Default.DoAddAssets();
			menuFind.Activated += (s, e) => MacPlatform.Default.FocusSearchField();
			menuAbout.Action = new Selector("showAbout:");
			menuExport.Activated += (s, e) => MacPlatform.Default.DoExport();
			menuCheckSoftUpdate.Activated += (s, e) => Macros.DownloadSoftUpdate.Request();
			menuGettingStarted.Activated += (s, e) => MacPlatform.Default.ShowInBrowser(Env.Url_EldaTroGettingStartedMac);
			menuGoToESP.Activated += (s, e) => Env.Platform.ShowInBrowser(Env.Url_ESPApp, App.CUR.Options.MapESPSITE.TrimEnd('/'));
			// The standard items, as the main menu nib connects them.
			menuHideEldaTro.Action = new Selector("hide:");
			menuHideOthers.Action = new Selector("hideOtherApplications:");
			menuShowAll.Action = new Selector("unhideAllApplications:");
			menuMinimize.Action = new Selector("performMiniaturize:");
			menuZoom.Action = new Selector("performZoom:");
			menuBringAllToFront.Action = new Selector("arrangeInFront:");
			menuCut.Action = new Selector("cut:");
			menuSelectAll.Action = new Selector("selectAll:");
			menuUndo.Action = new Selector("undo:");
			menuRedo.Action = new Selector("redo:");
			menuCopy.Action = new Selector("copy:");
			menuPaste.Action = new Selector("paste:");
			menuDelete.Action = new Selector("delete:");
			UndoHandler.Default.StatusChanged += UndoHandler_StatusChanged;
			UndoHandler_StatusChanged("", 0, 0);
			// Periodic work hops to the main thread: the backup check.
			Timer = new System.Threading.Timer(_ => BeginInvokeOnMainThread(() => App.CUR?.Backup.BackupIfNeeded()), null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
			if (App.CUR.Options.ShowAccountSelectAtStartup)
				MacPlatform.Default.DoAccountSelect();
			System.Threading.Tasks.Task.Run(RegStartup);
			// A stored login that no longer holds asks for the sign-in again.
			Macros.AutoLogin?.Request();
		}

		/// <summary>
		/// The startup check with the maker's service. A failed call is counted and the program goes
		/// on; an answer is evaluated on the main thread.
		/// </summary>
		async System.Threading.Tasks.Task RegStartup()
		{
			try
			{
				await DM.Default.RegStartupAsync();
			}
			catch (Exception e)
			{
				App.CUR.Admin.DmErrorStartup++;
				MacPlatform.Default.Log("DM startup failed: " + e.Message);
				return;
			}
			BeginInvokeOnMainThread(() => MacPlatform.Default.MainWindowController.EvaluateStartupResult(Env.StartupResult));
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WillTerminate (NSNotification notification)
        {
			Timer?.Dispose();
			Macros.CancelAll();
			// The pane shown keeps its column layout, as a section switch does.
			(MacPlatform.Default.MainWindowController?.SectionController as NSDMViewController)?.Unload();
			MacPlatform.Default.MainWindowController?.Close();
			App.Stop();
        }

        /// <summary>
        /// A list filter with every bit set: everything shows.
        /// </summary>
        public const int KEY_Any = 0x7fffffff;

		#region The account and company the About box names

		/// <summary>
		/// The signed-in state and name of the contributor account in use.
		/// </summary>
		public sealed class AccountInfo
		{
			public bool LoggedIn => App.CUR?.Admin?.ESPLoginData?.LoginIsOk == true;
			public string Username => App.CUR?.Admin?.ReportedUsername ?? "";
		}

		/// <summary>
		/// The company the program's data folder is kept under, which holds its copyright.
		/// </summary>
		public sealed class CompanyInfo
		{
			public string Name => Env.DataPathCompanyName;
			public string CopyrightHolder => Env.DataPathCompanyName;
		}

		public static readonly AccountInfo Account = new AccountInfo();
		public static readonly CompanyInfo Company = new CompanyInfo();

		/// <summary>
		/// The iStock username of the account, "" when it has none.
		/// </summary>
		public static string IStockID => App.CUR?.Admin?.IstockUsername ?? "";

		/// <summary>
		/// The contributor site the maker's startup service maps, null until it does.
		/// </summary>
		public static string UploadSite => App.CUR?.Options?.Mappings?.EspSite;

		/// <summary>
		/// Raised when the account the company data comes from changes.
		/// </summary>
		public static event Shared.VM.EventHandler CompanyStatusChanged;

		/// <summary>
		/// Handler for the session's status: the company data may have changed.
		/// </summary>
		public static void CompanyBound() => CompanyBound_StatusChanged();

		/// <summary>
		/// Tells the views that show company data to show it again.
		/// </summary>
		public static void CompanyBound_StatusChanged() => CompanyStatusChanged?.Invoke();

		#endregion

        // Runtime
        [MethodImpl (MethodImplOptions.NoInlining)]
		protected void InitRuntime ()
		{
			// The maker's runtime index is served where the settings say (ELDATRO_AZU_URL), by
			// default by the maker's download service.
			string address = Environment.GetEnvironmentVariable("ELDATRO_AZU_URL") ?? DM.DownloadsAddress;
			AZU.Default.BaseUrl = address.EndsWith("/") ? address : address + "/";
			Macros.UpdateRuntime.Request();
		}

			
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void LocalizeMenu ()
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UndoHandler_StatusChanged(string change, int undoCount, int redoCount)
        {
			// The items name the edit they undo or redo, and are enabled while there is one.
			menuUndo.Enabled = undoCount > 0;
			menuRedo.Enabled = redoCount > 0;
			menuUndo.ToolTip = UndoHandler.Default.TopUndoDescription ?? "";
			menuRedo.ToolTip = UndoHandler.Default.TopRedoDescription ?? "";
        }

		/// <summary>
		/// Undo and redo at the end of the responder chain: the main window's edit history.
		/// </summary>
		[Export("undo:")]
		public void Undo(NSObject sender) => MacPlatform.Default.MainWindowController?.Undo(sender);

		[Export("redo:")]
		public void Redo(NSObject sender) => MacPlatform.Default.MainWindowController?.Redo(sender);

    }


    public partial class SourceListDataSource : NSOutlineViewDataSource
    {
        /// <summary>
        /// Backs the top level of the outline; it must be assigned before the view first asks for
        /// rows, or the count lookup throws.
        /// </summary>
        public List<SourceListItem> Items;

        [MethodImpl(MethodImplOptions.NoInlining)]
            public SourceListDataSource(SourceListView controller)
        {

            Items = controller.Items;
            MacPlatform.Default.Log("ItemsChanged event subscribed by .ctor");
        }

        [Export("outlineView:numberOfChildrenOfItem:")]
        public nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            // A null item is the outline view asking for the root level, so the count comes from
            // Items; any other item that is not a ReloadableSourceListItem has no children.
            if (item == null)
            {
                return Items.Count;
            }
            else if (item as ReloadableSourceListItem == null)
            {
                return 0;
            }
            else
            {
                return ((ReloadableSourceListItem)item).Children.Count;
            }
        }

        [Export("outlineView:child:ofItem:")]
        public NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            // Null or a non-Reloadable item indexes into Items; the view only asks for an index
            // below the count GetChildrenCount returns for the same item.
            if (item == null || item as ReloadableSourceListItem == null)
            {
                // childIndex is trusted to be below the count returned for the same item; an
                // out-of-range index throws from the List indexer.
                return Items[(int)childIndex];
            }
            else
            {
                ReloadableSourceListItem parent = item as ReloadableSourceListItem;
                return parent.Children[(int)childIndex];
            }
        }

        [Export("outlineView:isItemExpandable:")]
        public bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            // Expandable exactly when the item reports one or more children; a non-Reloadable item
            // reports none, so such items never expand.
            return GetChildrenCount(outlineView, item) > 0 as bool? ?? false;
        }
    }


    public class SourceListDelegate : NSOutlineViewDelegate
    {

        private SourceListView _controller;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SourceListDelegate(SourceListView controller)
        {
            // Kept for use by selection handling on the owning source list view.
            _controller = controller;
        }

        [Export("outlineView:isGroupItem:")]
        public bool IsGroupItem(NSOutlineView outlineView, NSObject item)
        {
            // Items that are not SourceListItem, including null, are never drawn as group rows.
            return (item as SourceListItem)?.IsGroupItem ?? false;
        }

        [Export("outlineView:shouldSelectItem:")]
        public bool ShouldSelectItem(NSOutlineView outlineView, NSObject item)
        {
            // Group headings return false so they cannot be selected; anything that is not a
            // SourceListItem is selectable.
            return !((item as SourceListItem)?.IsGroupItem ?? false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
            public override void SelectionDidChange(NSNotification notification)
        {
            _controller.RaiseItemSelected(_controller.ItemAtRow(_controller.SelectedRow) as SourceListItem);
        }
    }


}
