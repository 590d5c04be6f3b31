/*
 * Window class registered for nib loading; its awake hook does nothing.
 */
using AppKit;
using Foundation;

namespace EldaTro
{
	[Register("ExportForm")]
    public class ExportForm : NSWindow
    {
		public override void AwakeFromNib()
		{
		}
	}
}
