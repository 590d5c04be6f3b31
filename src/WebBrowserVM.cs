using AppKit;
using CoreGraphics;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using Foundation;
using EldaTro.Shared;
using WebKit;

namespace EldaTro
{
	/// <summary>
	/// Hosts a WebKit WebView; page actions intercepted by the policy delegate are reported as
	/// Navigating.
	/// </summary>
	public class WebBrowserVM : Shared.WebBrowserVM
	{
		protected WebView WebView;
		protected NSDMWebPolicyDelegate WebPolicyDelegate;

		/// <summary>
		/// Names this browser's page file.
		/// </summary>
		readonly string PageFileID = System.Guid.NewGuid().ToString("N");


		public override event WebBrowserNavigation Navigating = delegate { };


		private void WebView_FinishedLoad(object sender, WebKit.WebFrameEventArgs e)
		{
			this.Loaded(sender, e);
		}

		/// <summary>
		/// The page finished loading: marks it ready and sends any script call held back meanwhile.
		/// </summary>
		private void Loaded(object sender, System.EventArgs e)
		{
			OnLoadCompleted();
		}

		private void WebPolicyDelegate_ActionClicked(string action)
		{
			// Reports the action the page triggered.
			this.Navigating(action);
		}

		public WebBrowserVM(WebView webView)
		{
			this.WebView = webView;
			this.WebPolicyDelegate = new NSDMWebPolicyDelegate();
			// The delegate must be kept in a field so it stays alive while the WebView uses it.
			this.WebView.PolicyDelegate = this.WebPolicyDelegate;
			this.WebPolicyDelegate.ActionClicked += this.WebPolicyDelegate_ActionClicked;
			this.WebView.FinishedLoad += this.WebView_FinishedLoad;
		}

		public override bool Enabled
		{
			set
			{
			}
		}

		public override bool Visible
		{
			set
			{
				this.WebView.Hidden = !value;
			}
		}

		protected override void OnLoad()
		{
		}

		protected override void OnUnload()
		{
		}

		public override void NavigateToString(string html)
		{
			// Each browser has its own temp file, so two browsers' pages do not replace each other.
			string path = Path.Combine(Path.GetTempPath(), "eldatro-page-" + PageFileID + ".html");
			File.WriteAllText(path, html);

			NSUrlRequest request = new NSUrlRequest(NSUrl.FromFilename(path));
			this.WebView.MainFrame.LoadRequest(request);
		}

		protected override void SendInvokeScript(string fn, string param)
		{
			// Both arguments are JSON-encoded so quotes and newlines become valid JavaScript
			// string literals; null becomes an empty string.
			this.WebView.StringByEvaluatingJavaScriptFromString("Invoke(" + JsonSerializer.Serialize(fn ?? string.Empty) + "," + JsonSerializer.Serialize(param ?? string.Empty) + ")");
		}

	}
}
