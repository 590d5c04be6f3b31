/*
 * Window class that the account selection dialog's nib creates; it adds no behaviour.
 */
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;

namespace EldaTro
{
	public partial class AccountSelect : NSWindow
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void AwakeFromNib()
		{
		}
	}
}
