using Foundation;
using System.CodeDom.Compiler;

namespace EldaTro
{
	partial class SyncPane
	{
		[Outlet]
		AppKit.NSSplitView splitView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (splitView != null) {
				splitView.Dispose ();
				splitView = null;
			}
		}
	}
}
