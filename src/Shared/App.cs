using System.Collections.Generic;
using System.IO;

namespace EldaTro.Shared
{
	/// <summary>
	/// The running program's data: the root objects the core and the user interface share, loaded
	/// from the active account's "dbs" folder at start and saved at quit. App.CUR is the current
	/// one; App.VM names the same object.
	/// </summary>
	public class App
	{
		public static App CUR;

		/// <summary>
		/// The maker's service client.
		/// </summary>
		public static System.Net.Http.HttpClient m_Client => DM.Default.Client;
		public static App VM => CUR;

		/// <summary>
		/// The running program, for work handed to its main thread: App.CUR, or before Start an
		/// App holding no data.
		/// </summary>
		public static App CurrentApp => CUR ?? Detached;
		static readonly App Detached = new App();

		/// <summary>
		/// Runs the action on the main (user-interface) thread: queued there when onMainThread,
		/// else run at once on the caller's thread. wait runs it now: inline when already on the
		/// main thread, else queued there and waited for.
		/// </summary>
		public void Invoke(System.Action action, bool onMainThread, bool wait)
		{
			if (action == null)
				return;
			if (!onMainThread)
				action();
			else if (wait)
				AppKit.NSApplication.SharedApplication.InvokeOnMainThread(action);
			else
				CoreFoundation.DispatchQueue.MainQueue.DispatchAsync(action);
		}

		/// <summary>
		/// The name of the account folder a new installation starts with.
		/// </summary>
		public static readonly string FirstAccountDirName = AccountSelectVM.AccountDirName(0);

		public Options Options;

		/// <summary>
		/// The settings the user interface reads its layout from.
		/// </summary>
		public Options CurrentConfig => Options;
		public Terms Terms;
		public Admin Admin;
		public Refs Refs;
		public Tags Tags;
		public Batches Batches;
		public Releases Releases;
		public Reviews Reviews;
		public Reasons Reasons;
		public Boards Boards;
		public Briefs Briefs;
		public Sales Sales;
		public Rewards Rewards;
		public Activities Activities;
		public Assets Assets;
		public Statements Statements;

		/// <summary>
		/// The processing history of this run: what the jobs did, numbered in order.
		/// </summary>
		public readonly History History = new History();

		/// <summary>
		/// Groups the changes of asset uses into undo steps.
		/// </summary>
		public static readonly AssetUseCoordinator AssetUseCoordinator = new AssetUseCoordinator();

		public readonly Backup Backup = new Backup();

		/// <summary>
		/// The language the user interface shows text in: the user's own.
		/// </summary>
		public static Language Language;

		public System.DateTime NowUTC => System.DateTime.UtcNow;

		/// <summary>
		/// The folder of the account with the given folder name.
		/// </summary>
		public static string AccountPath(string accountDirName) => Path.Combine(Env.RootPath, accountDirName);

		/// <summary>
		/// The active account's database folder.
		/// </summary>
		public string DbsPath => Path.Combine(AccountPath(Env.AccountDirName), "dbs");

		/// <summary>
		/// Every root object kept in the account's database folder, in load order.
		/// </summary>
		public IEnumerable<PersistableRootObject> Roots => new PersistableRootObject[] { Admin, Refs, Terms, Tags, Batches, Releases, Reviews, Reasons, Boards, Briefs, Sales, Rewards, Activities, Assets, Statements };

		/// <summary>
		/// Called once at start, before the main window is shown: reads the settings, then the
		/// active account's catalogue.
		/// </summary>
		public static void Start()
		{
			var culture = System.Globalization.CultureInfo.CurrentUICulture;
			Language = new Language(0, culture.Name, culture.EnglishName);
			CUR = new App();
			CUR.Options = new Options();
			CUR.Options.UnpersistFromFile();
			if (string.IsNullOrEmpty(CUR.Options.ActiveAccountDirName))
			{
				CUR.Options.ActiveAccountDirName = FirstAccountDirName;
				CUR.Options.Persist();
			}
			CUR.LoadAccount();
		}

		/// <summary>
		/// Reads the active account's root objects from its database folder; on the account's
		/// first run the folder and its files are created.
		/// </summary>
		public void LoadAccount()
		{
			Env.AccountDirName = Options.SafeActiveAccountDirName;
			// A held sign-in belongs to the account it was made on.
			ESPAuth.Default.AuthToken = null;
			ESPUI.Default.CreateHttpHandlers();
			PersistableRootObject.DatabaseFolder = DbsPath;
			bool firstRun = !Directory.Exists(DbsPath);
			Directory.CreateDirectory(DbsPath);

			Admin = new Admin();
			Refs = new Refs();
			Terms = new Terms();
			Tags = new Tags();
			Batches = new Batches();
			Releases = new Releases();
			Reviews = new Reviews();
			Reasons = new Reasons();
			Boards = new Boards();
			Briefs = new Briefs();
			Sales = new Sales();
			Rewards = new Rewards();
			Activities = new Activities();
			Assets = new Assets();
			Statements = new Statements();
			foreach (var root in Roots)
			{
				root.UnpersistFromFile();
				if (firstRun)
					root.Persist();
			}
			// A sale reads back a statement that holds only its ID: the loaded statement takes its place.
			foreach (Sale sale in Sales)
				if (sale.Statement != null)
					sale.Statement = Statements.GetStatement(sale.Statement.ID);
			// Undo steps belong to the catalogue they changed.
			UndoHandler.Default.Clear();
		}

		/// <summary>
		/// Saves the settings and every root object with changes not yet on disk.
		/// </summary>
		public void Save()
		{
			Options.Persist();
			foreach (var root in Roots)
				root.PersistIfDirty();
		}

		/// <summary>
		/// Saves the current account, makes the account with the given folder name the active one
		/// and loads its catalogue.
		/// </summary>
		public void SwitchAccount(string accountDirName)
		{
			Save();
			// A sign-in under way, or its refresh, belongs to the account it was started on.
			Macros.FormLogin?.Cancel();
			Macros.AutoLogin?.Cancel();
			Options.ActiveAccountDirName = accountDirName;
			Options.Persist();
			LoadAccount();
			// The new account's kept sign-in is refreshed, as at the start.
			(Macros.AutoLogin = new Macro_AutoLogin()).Request();
		}

		/// <summary>
		/// Reads the Admin of another account without making that account the active one.
		/// </summary>
		public static Admin ReadAdmin(string accountDirName)
		{
			lock (typeof(PersistableRootObject))
			{
				string active = PersistableRootObject.DatabaseFolder;
				try
				{
					PersistableRootObject.DatabaseFolder = Path.Combine(AccountPath(accountDirName), "dbs");
					var admin = new Admin();
					admin.UnpersistFromFile();
					return admin;
				}
				finally
				{
					PersistableRootObject.DatabaseFolder = active;
				}
			}
		}

		/// <summary>
		/// Asks the question; true when it is answered yes.
		/// </summary>
		public static bool PromptYesNo(string message)
		{
			bool yes = false;
			new MsgBoxVM { Header = LocStr.Confirm, Message = message, Ok = LocStr.Yes, Cancel = LocStr.No, OkCancel = true, OKDelegate = () => yes = true }.Launch();
			return yes;
		}

		/// <summary>
		/// Tells the user the message.
		/// </summary>
		public static void PromptOK(string message) => new MsgBoxVM { Message = message, Ok = LocStr.OK }.Launch();

		/// <summary>
		/// Called once at quit.
		/// </summary>
		public static void Stop()
		{
			CUR?.Save();
		}
	}
}
