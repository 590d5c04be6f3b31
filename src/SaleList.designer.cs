using Foundation;
using System.CodeDom.Compiler;

namespace EldaTro
{
	partial class SaleList
	{
		[Outlet]
		NSDMSplitView splitView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (splitView != null) {
				splitView.Dispose ();
				splitView = null;
			}
		}
	}
}
