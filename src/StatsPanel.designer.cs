using Foundation;
using System.CodeDom.Compiler;

namespace EldaTro
{
	partial class StatsPanel
	{
		[Outlet]
		WebKit.WebView webView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (webView != null) {
				webView.Dispose ();
				webView = null;
			}
		}
	}
}
