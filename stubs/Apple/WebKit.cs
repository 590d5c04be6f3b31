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

    /// <summary>The token of one navigation's policy decision: it keeps what the delegate decided.</summary>
    public class WebPolicyDecisionToken : NSObject
    {
        public string Decision { get; internal set; }
    }

    public class WebPolicyDelegate : NSObject
    {
        public static void DecisionUse(NSObject decisionToken) { if (decisionToken is WebPolicyDecisionToken t) t.Decision = "use"; }
        public static void DecisionIgnore(NSObject decisionToken) { if (decisionToken is WebPolicyDecisionToken t) t.Decision = "ignore"; }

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

        /// <summary>Test hook: a click on a link to url, handed to the PolicyDelegate as WebKit would;
        /// gives the token that holds the delegate's decision.</summary>
        public WebPolicyDecisionToken SimulateNavigation(NSUrl url, NSDictionary actionInformation = null)
        {
            var token = new WebPolicyDecisionToken();
            PolicyDelegate?.DecidePolicyForNavigation(this, actionInformation ?? new NSDictionary(), new NSUrlRequest(url), MainFrame, token);
            return token;
        }
    }
}
