// Stand-in for WebKit (WebView, WebFrame, WebPolicyDelegate), for running the program headless on Linux: pages are kept, not rendered.
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;

namespace WebKit
{
    public class WebFrameEventArgs : EventArgs
    {
        public WebFrameEventArgs(WebFrame forFrame) { ForFrame = forFrame; }
        public WebFrame ForFrame { get; }
    }

    public class WebFrame : NSObject
    {
        internal WebFrame(WebView webView) { WebView = webView; }
        public WebView WebView { get; }

        public void LoadHtmlString(string htmlString, NSUrl baseUrl)
        {
            WebView.LastHtml = htmlString;
            WebView.LastBaseUrl = baseUrl;
            WebView.Navigate(baseUrl?.AbsoluteString ?? "about:blank");
        }

        public void LoadRequest(NSUrlRequest request)
        {
            WebView.LastRequestUrl = request?.Url;
            WebView.LastHtml = null;
            WebView.Navigate(request?.Url?.AbsoluteString);
        }
    }

    public class WebPolicyDelegate : NSObject
    {
        public virtual void DecidePolicyForNavigation(WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken) { }
        public virtual void DecidePolicyForNewWindow(WebView webView, NSDictionary actionInformation, NSUrlRequest request, string newFrameName, NSObject decisionToken) { }
    }

    /// <summary>Keeps what it was asked to show: the last HTML and base URL, the last requested
    /// URL, and the scripts it was asked to run.</summary>
    public class WebView : NSView
    {
        public WebView() { MainFrame = new WebFrame(this); }

        public WebFrame MainFrame { get; }
        public void LoadHtmlString(string htmlString, NSUrl baseUrl) => MainFrame.LoadHtmlString(htmlString, baseUrl);
        public string MainFrameUrl { get; private set; }
        public WebPolicyDelegate PolicyDelegate { get; set; }

        public string LastHtml { get; internal set; }
        public NSUrl LastBaseUrl { get; internal set; }
        public NSUrl LastRequestUrl { get; internal set; }
        public List<string> EvaluatedScripts { get; } = new List<string>();

        public event EventHandler<WebFrameEventArgs> FinishedLoad;

        internal void Navigate(string url)
        {
            MainFrameUrl = url;
            Loaded();
        }

        void Loaded() => MainLoop.Enqueue(() => FinishedLoad?.Invoke(this, new WebFrameEventArgs(MainFrame)));

        public string StringByEvaluatingJavaScriptFromString(string script)
        {
            EvaluatedScripts.Add(script);
            return "";
        }

        /// <summary>Test hook: a click on a link to url, handed to the PolicyDelegate as WebKit would.</summary>
        public void SimulateNavigation(NSUrl url, NSDictionary actionInformation = null)
            => PolicyDelegate?.DecidePolicyForNavigation(this, actionInformation ?? new NSDictionary(), new NSUrlRequest(url), MainFrame, null);
    }
}
