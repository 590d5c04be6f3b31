/*
 * Forwards the window's nib wake-up to its view controller so that the controller's setup runs.
 */
using Foundation;

using AppKit;
using WebKit;

using EldaTro.Shared;

namespace EldaTro
{
	[Register ("MoveForm")]
	public partial class MoveForm : NSWindow
	{
	  public override void AwakeFromNib()
		{
			viewController.AwakeFromNib();
		}
	}
}
