using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	/// <summary>
	/// One account slot in the selection dialog, tied to its button.
	/// </summary>
	public class AccountData
	{
		public IButtonVM Button;

		public string DirName;

		/// <summary>
		/// Null for unused account slots, so a null name marks a free slot.
		/// </summary>
		public string Username; // null for unused account slots, otherwise admin account name (=Username) and user account names

		/// <summary>
		/// Back reference so that a button can set the active account on its view model.
		/// </summary>
		public AccountSelectVM VM; // so that buttons can reach their VM to set the currently selected account

		public bool DirExists { get => System.IO.Directory.Exists(FullPath); }

		public bool IsConfigured { get => Username != null; }

		/// <summary>
		/// A slot is shown when its account exists or is the one being added.
		/// </summary>
		public bool IsShown { get => IsConfigured || DirName == VM.AccountDirNameToCreateForSlots; }

		public string FullPath { get => App.AccountPath(DirName); }

		public bool IsActive { get => DirName == VM.ActiveAccountDirName; }

		public void UpdateColor()
		{
			Button.Enabled = !IsActive;
		}

		public void UpdateButtonText()
		{
			Button.Text = string.IsNullOrEmpty(Username) ? DirName : Username;
			Button.Visible = IsShown;
		}

		/// <summary>
		/// Reads the account's name from its own Admin file; a slot whose folder does not exist is
		/// unused.
		/// </summary>
		public void InitFromAdmin()
		{
			if (!DirExists)
			{
				Username = null;
				return;
			}
			Admin admin = DirName == Env.AccountDirName && App.CUR?.Admin != null ? App.CUR.Admin : App.ReadAdmin(DirName);
			Username = admin.ReportedUsername ?? "";
		}

		/// <summary>
		/// Makes this slot the account chosen in the dialog.
		/// </summary>
		public void Activate()
		{
			VM.ActiveAccountDirName = DirName;
			VM.ModelToView();
		}
	}

	/// <summary>
	/// View model for choosing, adding and restarting into one of a fixed number of accounts.
	/// </summary>
	public class AccountSelectVM : VM
	{
		public AccountSelectMode Mode;

		public event EventHandler Done;

		public List<IButtonVM> accountButtons;
		public IButtonVM addAccount;
		public IButtonVM restart;
		public ICheckBoxVM showAtStartup;
		public ILabelVM accountsBox;

		/// <summary>
		/// Fixed number of account slots; accountButtons and Accounts are expected to hold this
		/// many entries.
		/// </summary>
		protected const int ACCOUNT_COUNT = 8;

		protected List<AccountData> Accounts;

		protected List<string> accountDirNames;

		protected string AccountDirNameToCreate;

		/// <summary>
		/// Directory name of the account chosen in this dialog.
		/// </summary>
		public string ActiveAccountDirName;

		protected bool AllShownAccountsAreConfigured { get => Accounts.Where(a => a.IsShown).All(a => a.IsConfigured); }

		protected bool AllAccountsAreShown { get => Accounts.All(a => a.IsShown); }

		protected int NumberOfShownAccounts { get => Accounts.Count(a => a.IsShown); }

		/// <summary>
		/// One account is added at a time: the one being added must exist before the next.
		/// </summary>
		protected bool AddingIsAllowed { get => !AllAccountsAreShown && AllShownAccountsAreConfigured; }

		/// <summary>
		/// Restarting is for moving into another account than the one in use.
		/// </summary>
		protected bool RestartIsAllowed { get => ActiveAccountDirName != App.CUR.Options.ActiveAccountDirName; }

		/// <summary>
		/// The folder name of account slot i (0-based).
		/// </summary>
		public static string AccountDirName(int slot) => "Account" + (slot + 1);

		internal string AccountDirNameToCreateForSlots => AccountDirNameToCreate;

		protected override void OnLoad()
		{
			ActiveAccountDirName = App.CUR.Options.ActiveAccountDirName;
			accountDirNames = new List<string>();
			Accounts = new List<AccountData>();
			for (int i = 0; i < ACCOUNT_COUNT; i++)
			{
				accountDirNames.Add(AccountDirName(i));
				var account = new AccountData { Button = accountButtons[i], DirName = accountDirNames[i], VM = this };
				account.InitFromAdmin();
				account.Button.Clicked += account.Activate;
				Accounts.Add(account);
			}
			addAccount.Clicked += AddAccount_Clicked;
			restart.Clicked += Restart_Clicked;
			showAtStartup.Changed += UpdateShowAtStartup;
			Localize();
			ModelToView();
		}

		public void ModelToView()
		{
			foreach (var account in Accounts)
				account.UpdateButtonText();
			UpdateColors();
			showAtStartup.SilentCheckedState = App.CUR.Options.ShowAccountSelectAtStartup;
			UpdateAddButtonState();
			UpdateRestartButtonState();
		}

		/// <summary>
		/// The checkbox sets whether this dialog comes up at each start.
		/// </summary>
		public void UpdateShowAtStartup()
		{
			App.CUR.Options.ShowAccountSelectAtStartup = showAtStartup.Checked;
			App.CUR.Options.Persist();
		}

		public void UpdateColors()
		{
			foreach (var account in Accounts)
				account.UpdateColor();
		}

		protected override void OnUnload()
		{
			foreach (var account in Accounts)
				account.Button.Clicked -= account.Activate;
			addAccount.Clicked -= AddAccount_Clicked;
			restart.Clicked -= Restart_Clicked;
			showAtStartup.Changed -= UpdateShowAtStartup;
		}

		public void Localize()
		{
		}

		/// <summary>
		/// Moves into the chosen account: the current one is saved and the chosen one's catalogue
		/// is loaded.
		/// </summary>
		private void Restart_Clicked()
		{
			if (!RestartIsAllowed)
				return;
			App.CUR.SwitchAccount(ActiveAccountDirName);
			ModelToView();
			Done?.Invoke();
		}

		/// <summary>
		/// Adds the first unused slot as a new account, with its own data folder, and chooses it.
		/// </summary>
		private void AddAccount_Clicked()
		{
			if (!AddingIsAllowed)
				return;
			var account = Accounts.First(a => !a.IsShown);
			AccountDirNameToCreate = account.DirName;
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(account.FullPath, "dbs"));
			account.InitFromAdmin();
			ActiveAccountDirName = account.DirName;
			ModelToView();
		}

		private void UpdateAddButtonState()
		{
			addAccount.Enabled = AddingIsAllowed;
		}

		private void UpdateRestartButtonState()
		{
			restart.Enabled = RestartIsAllowed;
		}

		/// <summary>
		/// Closes the dialog; at startup the chosen account is moved into first.
		/// </summary>
		public void OK_Clicked()
		{
			if (Mode == AccountSelectMode.SelectAtStartup && RestartIsAllowed)
				App.CUR.SwitchAccount(ActiveAccountDirName);
			Done?.Invoke();
		}
	}
}
