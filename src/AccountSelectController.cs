using System.Runtime.CompilerServices;
using AppKit;
using Foundation;

namespace EldaTro
{
	public partial class AccountSelectController : NSWindowController
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ShowWindow(NSObject sender)
		{
			// Showing the window adds no behavior beyond the base class.
			base.ShowWindow(sender);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void WindowDidLoad()
		{
			// Load adds nothing yet; the eight account buttons are left as the designer set them.
			base.WindowDidLoad();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshAccounts()
		{
		}
	}
}
