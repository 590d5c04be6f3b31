using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;
using EldaTro.Shared;

namespace EldaTro
{
	public partial class AccountSelectController : NSWindowController
	{
		/// <summary>
		/// The dialog's view model; at startup unless the caller says otherwise.
		/// </summary>
		public readonly AccountSelectVM VM = new AccountSelectVM { Mode = AccountSelectMode.SelectAtStartup };

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ShowWindow(NSObject sender)
		{
			// Showing the window adds no behavior beyond the base class.
			base.ShowWindow(sender);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void WindowDidLoad()
		{
			// The eight account buttons and the dialog's controls are bound to the view model.
			base.WindowDidLoad();
			VM.accountButtons = new List<IButtonVM> {
				new ButtonVM(account0), new ButtonVM(account1), new ButtonVM(account2), new ButtonVM(account3),
				new ButtonVM(account4), new ButtonVM(account5), new ButtonVM(account6), new ButtonVM(account7),
			};
			VM.addAccount = new ButtonVM(addAccount);
			VM.restart = new ButtonVM(restart);
			VM.showAtStartup = new CheckBoxVM(showAtStartup);
			VM.accountsBox = new BoxVM(accountsBox);
			VM.Done += Close;
			VM.Done += AppDelegate.CompanyBound;
			VM.Load();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshAccounts()
		{
			VM.ModelToView();
		}
	}
}
