/*
 * Exposes an NSWindow subclass to Objective-C under a registered name for nib loading.
 */
using System.Runtime.CompilerServices;
using Foundation;
using AppKit;

namespace EldaTro
{
	[Register ("AssetsWindow")]
	public  class AssetsWindow : NSWindow
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void AwakeFromNib()
		{
		}
	}
}
