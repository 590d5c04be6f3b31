using System;
using System.Collections.Generic;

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

		public bool DirExists { get; }

		public bool IsConfigured { get; }

		public bool IsShown { get; }

		public string FullPath { get; }

		public bool IsActive { get; }

		public void UpdateColor()
		{
		}

		public void UpdateButtonText()
		{
		}

		public void InitFromAdmin()
		{
		}

		public void Activate()
		{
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

		protected bool AllShownAccountsAreConfigured { get; }

		protected bool AllAccountsAreShown { get; }

		protected int NumberOfShownAccounts { get; }

		protected bool AddingIsAllowed { get; }

		protected bool RestartIsAllowed { get; }

		protected override void OnLoad()
		{
		}

		public void ModelToView()
		{
		}

		public void UpdateShowAtStartup()
		{
		}

		public void UpdateColors()
		{
		}

		protected override void OnUnload()
		{
		}

		public void Localize()
		{
		}

		private void Restart_Clicked()
		{
		}

		private void AddAccount_Clicked()
		{
		}

		private void UpdateAddButtonState()
		{
		}

		private void UpdateRestartButtonState()
		{
		}

		public void OK_Clicked()
		{
		}
	}
}
