using System.Runtime.CompilerServices;
using Foundation;

namespace EldaTro
{
	[Register ("AccountSelectController")]
	partial class AccountSelectController
	{
		[Outlet]
		AppKit.NSButton account0 { get; set; }

		[Outlet]
		AppKit.NSButton account1 { get; set; }

		[Outlet]
		AppKit.NSButton account2 { get; set; }

		[Outlet]
		AppKit.NSButton account3 { get; set; }

		[Outlet]
		AppKit.NSButton account4 { get; set; }

		[Outlet]
		AppKit.NSButton account5 { get; set; }

		[Outlet]
		AppKit.NSButton account6 { get; set; }

		[Outlet]
		AppKit.NSButton account7 { get; set; }

		[Outlet]
		AppKit.NSBox accountsBox { get; set; }

		[Outlet]
		AppKit.NSButton addAccount { get; set; }

		[Outlet]
		AppKit.NSButton showAtStartup { get; set; }

		[Outlet]
		AppKit.NSButton restart { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReleaseDesignerOutlets ()
        {
            if (account0 != null) {
                account0.Dispose ();
                account0 = null;
            }

            if (account1 != null) {
                account1.Dispose ();
                account1 = null;
            }

            if (account2 != null) {
                account2.Dispose ();
                account2 = null;
            }

            if (account3 != null) {
                account3.Dispose ();
                account3 = null;
            }

            if (account4 != null) {
                account4.Dispose ();
                account4 = null;
            }

            if (account5 != null) {
                account5.Dispose ();
                account5 = null;
            }

            if (account6 != null) {
                account6.Dispose ();
                account6 = null;
            }

            if (account7 != null) {
                account7.Dispose ();
                account7 = null;
            }

            if (accountsBox != null) {
                accountsBox.Dispose ();
                accountsBox = null;
            }

            if (addAccount != null) {
                addAccount.Dispose ();
                addAccount = null;
            }

            if (showAtStartup != null) {
                showAtStartup.Dispose ();
                showAtStartup = null;
            }

            if (restart != null) {
                restart.Dispose ();
                restart = null;
            }
        }
	}
}
