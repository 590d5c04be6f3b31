using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace EldaTro.Shared
{
	/// <summary>
	/// A list of items with a selection, as the Upload section's new and queue lists hold them;
	/// a table shows it through UploadGridVM.
	/// </summary>
	public class GenericTableVM<T> : ITableVM<T> where T : class
	{
		readonly VM.EventHandler SelectionChangedHandler;
		public GenericTableVM(VM.EventHandler selectionChanged) { SelectionChangedHandler = selectionChanged; }

		/// <summary>The items, in order.</summary>
		public readonly List<T> Items = new List<T>();
		/// <summary>The selected items.</summary>
		public readonly List<T> Selection = new List<T>();
		/// <summary>Run on each item added (an item moved into this list).</summary>
		public Action<T> Added;
		/// <summary>Raised when the items change.</summary>
		public event Action Changed;

		/// <summary>A copy of the selection, so it can be walked while the list changes.</summary>
		public List<T> SelectedItems => Selection.ToList();
		public int ItemCount => Items.Count;
		public object SelectedObject => Selection.FirstOrDefault();

		public void Add(T item) { Items.Add(item); Added?.Invoke(item); Changed?.Invoke(); }
		public void Remove(T item) { Items.Remove(item); Selection.Remove(item); Changed?.Invoke(); }
		/// <summary>Sets the items (a reload), keeping the selected ones that are still listed.</summary>
		public void SetItems(IEnumerable<T> items) { Items.Clear(); Items.AddRange(items); Selection.RemoveAll(x => !Items.Contains(x)); }
		/// <summary>Sets the selection as the user made it.</summary>
		public void Select(IEnumerable<T> items) { Selection.Clear(); Selection.AddRange(items); SelectionChangedHandler?.Invoke(); }
	}

	public partial class Asset
	{
		/// <summary>Same as FileSize.</summary>
		public long Filesize => FileSize;
		/// <summary>The asset's recent views and interactions on the agency's sites, with their last dates.</summary>
		public int RecentViews => _this.RecentViews;
		public int RecentInteractions => _this.RecentInteractions;
		public DateTime? LastViewDate => _this.LastViewDate;
		public DateTime? LastInteractionDate => _this.LastInteractionDate;
	}

	/// <summary>A label that only keeps its text.</summary>
	public class GenericLabelVM : FormLabel { }

	/// <summary>A progress bar no control shows: it keeps its value.</summary>
	public class GenericProgressBarVM : IProgressBarVM
	{
		public int Value { get; set; }
		public bool Indeterminate { set { } }
		public bool Visible { get; set; }
		public bool Enabled { set { } }
	}

	/// <summary>A check box no control shows: it keeps its state; a change runs its handler.</summary>
	public class GenericCheckBoxVM : ICheckBoxVM
	{
		public GenericCheckBoxVM(VM.EventHandler changed) { Changed += changed; }
		public event VM.EventHandler Changed;
		public string Text { get; set; }
		public bool Checked { get => CheckedState == true; set => CheckedState = value; }
		public bool? CheckedState { get; set { field = value; Changed?.Invoke(); } }
		public bool? SilentCheckedState { set => field = value; }
		public bool Visible { set { } }
		public bool Enabled { set { } }
	}

	/// <summary>The upload job's state, as the upload strip follows it (Macros.UploadAssets).</summary>
	public static class UploadManager
	{
		public static event Macro.StatusEventHandler StatusChanged { add { if (Macros.UploadAssets != null) Macros.UploadAssets.StatusChanged += value; } remove { if (Macros.UploadAssets != null) Macros.UploadAssets.StatusChanged -= value; } }
		public static event Macro.ActionHandler ActionChanged { add { if (Macros.UploadAssets != null) Macros.UploadAssets.ActionChanged += value; } remove { if (Macros.UploadAssets != null) Macros.UploadAssets.ActionChanged -= value; } }
		public static event Macro.ProgressHandler Progressed { add { if (Macros.UploadAssets != null) Macros.UploadAssets.Progressed += value; } remove { if (Macros.UploadAssets != null) Macros.UploadAssets.Progressed -= value; } }
	}

	/// <summary>The upload job (Macros.UploadAssets), as the upload controls drive it.</summary>
	public class UploadJob
	{
		public UploadProgress Progress { get; } = new UploadProgress();

		/// <summary>Asks the running upload to stop.</summary>
		public bool CancelRequested { set { if (value) Macros.UploadAssets?.Cancel(); } }

		/// <summary>Starts the upload of the queued assets, as MacPlatform.StartUpload does.</summary>
		public void Upload() => Macros.UploadAssets?.Request();
	}

	/// <summary>The upload job's state.</summary>
	public class UploadProgress
	{
		public event Macro.StatusEventHandler OnStatusChanged { add => UploadManager.StatusChanged += value; remove => UploadManager.StatusChanged -= value; }
		public event Macro.ProgressHandler OnProgressed { add => UploadManager.Progressed += value; remove => UploadManager.Progressed -= value; }
		/// <summary>Raised with the job's action, once Action holds it.</summary>
		public event Macro.ActionHandler OnActionChanged
		{
			add { UploadManager.ActionChanged -= Track; UploadManager.ActionChanged += Track; UploadManager.ActionChanged += value; }
			remove => UploadManager.ActionChanged -= value;
		}
		void Track(string action) => Action = action ?? "";
		public bool IsRunning => Macros.UploadAssets?.IsBusy ?? false;
		public int Value => Macros.UploadAssets?.Progress ?? 0;
		/// <summary>The job's last action.</summary>
		public string Action { get; private set; } = "";
		public string StatusMessage => Action;
	}

	/// <summary>The program's preferences the upload controls read: Options.</summary>
	public static class Prefs
	{
		/// <summary>Raised when ShutdownAfterUpload changes.</summary>
		public static event Action OnShutdownAfterUploadChanged;
		/// <summary>Whether the computer is shut down when the upload is done, kept in Admin's flags.</summary>
		public static bool ShutdownAfterUpload
		{
			get => App.CUR.Admin.Flags.ShutdownAfterUpload;
			set { App.CUR.Admin.Flags.ShutdownAfterUpload = value; OnShutdownAfterUploadChanged?.Invoke(); }
		}
		/// <summary>Writes Admin, so the choice lasts after a restart.</summary>
		public static void Save() => App.CUR.Admin.Persist();
	}

	/// <summary>Where the Sync section's checks and thumbnails stand.</summary>
	public enum Connectivity { Online, Offline, Error }

	/// <summary>Why a job was started.</summary>
	public enum OperationReason { UserGenerated, Automatic, Delayed }

	/// <summary>The thumbnail downloads that sync runs (Macros.DownloadAssetThumbs).</summary>
	public static class Thumbnails
	{
		public static event Macro.ActionHandler ActionChanged { add { if (Macros.DownloadAssetThumbs != null) Macros.DownloadAssetThumbs.ActionChanged += value; } remove { if (Macros.DownloadAssetThumbs != null) Macros.DownloadAssetThumbs.ActionChanged -= value; } }
		/// <summary>Online: the program fetches no thumbnails from the service, so no download can report it offline or refused.</summary>
		public static Connectivity DownloadStatus => Connectivity.Online;
	}

	/// <summary>What the account synchronises besides the contributor service: the agency-service options, kept in Admin's flags.</summary>
	public static class Registration
	{
		public static bool SynchronizePortfolio { get => App.CUR.Admin.Flags.SyncPortfolio; set => Keep(() => App.CUR.Admin.Flags.SyncPortfolio = value); }
		public static bool SynchronizeToBriefs { get => App.CUR.Admin.Flags.SyncBriefs; set => Keep(() => App.CUR.Admin.Flags.SyncBriefs = value); }
		public static bool SynchronizeBoards { get => App.CUR.Admin.Flags.SyncBoards; set => Keep(() => App.CUR.Admin.Flags.SyncBoards = value); }

		/// <summary>Sets a flag and saves Admin, so the choice lasts after a restart.</summary>
		internal static void Keep(Action set)
		{
			set();
			App.CUR.Admin.Persist();
		}
	}

	/// <summary>Images of the sync button; blank placeholders.</summary>
	public static class Images
	{
		public static object SyncNow => null;
		public static object Notification => null;
	}

	/// <summary>The theme: its images by name (blank placeholders), and whether the dark theme is wanted (kept in Options).</summary>
	public static class Theming
	{
		public static string Path(string name) => null;
		public static bool WantDarkTheme { get => App.CUR?.Options?.DarkTheme == true; set => App.CUR.Options.DarkTheme = value; }
	}

	public static class SyncUploadExtensions
	{
		extension(ICheckBoxVM box)
		{
			/// <summary>Same as Text.</summary>
			public string Caption { set => box.Text = value; }
		}

		extension(SyncPreviewVM preview)
		{
			/// <summary>The preview's panel; the preview shows no title, so its caption is dropped.</summary>
			public IPanelVM Retval => new GenericPanelVM();
		}

		extension(HistoryItem item)
		{
			/// <summary>History items keep no post or upload id of the service: null.</summary>
			public string PostID => null;
			public string UploadID => null;
		}

		/// <summary>The collection's name without its bracketed suffix.</summary>
		public static string FiltratedCollectionName(this string name) => (name ?? "").Split('(')[0].Trim();
	}


	// Helpers of UploadPreview's statistics tables.

	public static class Actions { public static DateTime Today => DateTime.Today; }

	public static class FrameUtils { public static DateTime NormalizeDate(DateTime date) => date.Date; }

	public static class DateUtils
	{
		/// <summary>The first day of the month numbered year * 12 + month.</summary>
		public static DateTime GetDateForMonthIdx(int monthIdx) => new DateTime((monthIdx - 1) / 12, (monthIdx - 1) % 12 + 1, 1);
	}

	public static class MonthNames
	{
		public static string[] FullEnglishNames => CultureInfo.InvariantCulture.DateTimeFormat.MonthNames;
		public static string[] FullJapaneseNames => new CultureInfo("ja-JP").DateTimeFormat.MonthNames;
	}

	/// <summary>A colour in hue, saturation and value (0..1, hue in degrees).</summary>
	public class TinyColorMineHSV
	{
		public double H, S, V;
		public TinyColorMineHSV(double h, double s, double v) { H = h; S = s; V = v; }
		public T ToColorModel<T>() where T : class
		{
			var c = SkiaSharp.SKColor.FromHsv((float)H, (float)(S * 100), (float)(V * 100));
			return new TinyColor8BitRGB { Color = c } as T;
		}
	}

	/// <summary>A colour in 8-bit RGB; its text is its hexadecimal RRGGBB.</summary>
	public class TinyColor8BitRGB
	{
		public SkiaSharp.SKColor Color;
		public T ToColorModel<T>() where T : class
		{
			Color.ToHsv(out float h, out float s, out float v);
			return (typeof(T) == typeof(TinyColorMineHSV) ? new TinyColorMineHSV(h, s / 100, v / 100) : (object)this) as T;
		}
		public override string ToString() => $"{Color.Red:X2}{Color.Green:X2}{Color.Blue:X2}";
	}

	/// <summary>The preview's state: the catalogue's assets, the skin and the statistics' running total.</summary>
	public static class State
	{
		public static List<Asset> Assets => App.CUR.Assets.AsList;
		public static class ActiveSkin { public static TinyColor8BitRGB PaletteBackground => new TinyColor8BitRGB { Color = SkiaSharp.SKColors.White }; }
		public static class TaldaLixSettings { public static bool AppIsNonReporter => false; }
		public static decimal ProPortraitContributorRunningTotal;
	}

	public static class ActiveContributionsUtils { public static string GetPartialHTML() => ""; }

	/// <summary>A collection's fee record; the program keeps none, so UploadPreview's collection tables stay empty.</summary>
	public class CollectionFee { public string collectionName; public int feePaid; public int quantityDesired; }
	/// <summary>What a year's collection asks for.</summary>
	public class CollectionDesired { public int Year, Count, Fee; }
	/// <summary>A membership's fee record; the program keeps none.</summary>
	public class MembershipFee { public string memberName; public decimal feePaid; }

	public static class CollectionsUtils
	{
		public static List<CollectionFee> GetAllCollections() => new List<CollectionFee>();
		public static Dictionary<CollectionDesired, List<CollectionFee>> LoadDesiredForAllCollections() => new Dictionary<CollectionDesired, List<CollectionFee>>();
		public static decimal GetBalance(List<CollectionFee> collections) => collections.Sum(c => (decimal)c.feePaid);
	}

	public static class MemberUtils
	{
		public static List<MembershipFee> GetAllMemberships() => new List<MembershipFee>();
		public static Dictionary<string, MembershipFee> LoadDesiredForAllMembers() => new Dictionary<string, MembershipFee>();
	}

	public static class GeneralUtils { public static string ToDollars(decimal amount) => amount.ToString("C", CultureInfo.GetCultureInfo("en-US")); }
}

namespace EldaTro.Shared
{
	public static class TableListExtensions
	{
		extension<T>(ITableVM<T> table) where T : class
		{
			/// <summary>The selected items of a list; none for other tables.</summary>
			public List<T> SelectedItems => (table as GenericTableVM<T>)?.SelectedItems ?? new List<T>();
			/// <summary>The list's selection; a list of its own for other tables.</summary>
			public List<T> Selection => (table as GenericTableVM<T>)?.Selection ?? new List<T>();
			public void Add(T item) => (table as GenericTableVM<T>)?.Add(item);
			public void Remove(T item) => (table as GenericTableVM<T>)?.Remove(item);
		}
	}
}
