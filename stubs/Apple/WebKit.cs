// Stand-in for WebKit (WebView, WebFrame, WebPolicyDelegate), for running the program headless on Linux: pages are not rendered.
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace WebKit
{
    public class WebFrameEventArgs : EventArgs
    {
        public WebFrameEventArgs(WebFrame forFrame) { }
    }

    public class WebFrame : NSObject
    {
        internal WebFrame(WebView webView) { WebView = webView; }
        public WebView WebView { get; }

        public void LoadHtmlString(string htmlString, NSUrl baseUrl)
        {
            WebView.Navigate(baseUrl?.AbsoluteString ?? "about:blank");
        }

        public void LoadRequest(NSUrlRequest request)
        {
            WebView.LastRequestUrl = request?.Url;
            WebView.Navigate(request?.Url?.AbsoluteString);
        }
    }

    public class WebPolicyDelegate : NSObject
    {
        /// <summary>Headless, no load waits on a navigation's decision, so the answer is not kept.</summary>
        public static void DecisionUse(NSObject decisionToken) { }
        public static void DecisionIgnore(NSObject decisionToken) { }

        public virtual void DecidePolicyForNavigation(WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken) { }
        public virtual void DecidePolicyForNewWindow(WebView webView, NSDictionary actionInformation, NSUrlRequest request, string newFrameName, NSObject decisionToken) { }
    }

    /// <summary>Keeps the last requested URL.</summary>
    public class WebView : NSView
    {
        public WebView() { MainFrame = new WebFrame(this); }

        public WebFrame MainFrame { get; }
        public void LoadHtmlString(string htmlString, NSUrl baseUrl) => MainFrame.LoadHtmlString(htmlString, baseUrl);
        public WebPolicyDelegate PolicyDelegate { get; set; }

        public NSUrl LastRequestUrl { get; internal set; }

        public event EventHandler<WebFrameEventArgs> FinishedLoad;

        internal void Navigate(string url)
        {
            Loaded();
        }

        void Loaded() => MainLoop.Enqueue(() => FinishedLoad?.Invoke(this, new WebFrameEventArgs(MainFrame)));

        public string StringByEvaluatingJavaScriptFromString(string script)
        {
            return "";
        }

        /// <summary>Test hook: a click on a link to url, handed to the PolicyDelegate as WebKit would.</summary>
        public void SimulateNavigation(NSUrl url, NSDictionary actionInformation = null)
            => PolicyDelegate?.DecidePolicyForNavigation(this, actionInformation ?? new NSDictionary(), new NSUrlRequest(url), MainFrame, null);
    }
}
