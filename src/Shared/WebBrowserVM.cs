/*
 * Base for an HTML control that holds script calls until the page can take them. InvokeScript
 * sends a call at once only when the page has loaded, no script is busy and nothing is waiting.
 * Otherwise, the first held call goes to DelayedScriptData and later ones to a queue.
 * OnLoadCompleted sends the held calls in the order they were made. The Url setter shows a local
 * file by passing its contents to NavigateToString.
 */
using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// Base class for the Mac and Windows implementations of WebBrowserVM, which are basically
	/// HTML UI controls
	/// </summary>
	public abstract class WebBrowserVM: VM, IWebBrowserVM
	{
		public abstract event WebBrowserNavigation Navigating;
		/// <summary>
		/// Backs ScriptEvent; OnBrowserScriptEvent passes each message to it with a null second
		/// argument.
		/// </summary>
		private WebBrowserScriptEvent scriptEvent;
		public event EventHandler LostFocus;
		//--------------------------------------------------------------------------------------------------
		protected abstract void SendInvokeScript(string action, string param);
		public abstract bool Enabled { set; }
		public abstract bool Visible { set; }
		//--------------------------------------------------------------------------------------------------
		public abstract void NavigateToString(string html);
		//--------------------------------------------------------------------------------------------------
		private string url;

		/// <summary>
		/// The address of the page shown. A local file's page is shown through NavigateToString;
		/// other addresses are only kept here.
		/// </summary>
		public virtual string Url
		{
			get => url;
			set
			{
				url = value;
				// A null or empty value, or a path with no file behind it, is only stored.
				if (!string.IsNullOrEmpty(value) && System.IO.File.Exists(value))
					NavigateToString(System.IO.File.ReadAllText(value));
			}
		}
		//--------------------------------------------------------------------------------------------------
		protected class ScriptData
		{
			public string Fn;
			public string Param;
		}
		//--------------------------------------------------------------------------------------------------
		protected ScriptData DelayedScriptData;
		/// <summary>
		/// Calls held behind DelayedScriptData; DelayedScriptData stays the oldest held call,
		/// because it is refilled only from the front of this queue.
		/// </summary>
		private readonly Queue<ScriptData> pendingScriptData = new Queue<ScriptData>();
		protected bool PageLoadDone;
		public bool ScriptIsBusy;
		//--------------------------------------------------------------------------------------------------
		public void InvokeScript(string fn, string param)
		{
			// Checking DelayedScriptData keeps order: if A is held when B arrives after the page
			// has loaded, B is queued behind A instead of being sent ahead of it.
			if (PageLoadDone && !ScriptIsBusy && DelayedScriptData == null)
				SendInvokeScript(fn, param);
			else if (DelayedScriptData == null)
				DelayedScriptData = new ScriptData() { Fn = fn, Param = param };
			else
				pendingScriptData.Enqueue(new ScriptData() { Fn = fn, Param = param });
		}
		//--------------------------------------------------------------------------------------------------
		protected void OnLoadCompleted()
		{
			PageLoadDone = true;
			// A finished load also ends any busy state, so held calls can go out.
			ScriptIsBusy = false;

			// Stops if a send sets ScriptIsBusy. The rest stay held, with the next one in
			// DelayedScriptData, until OnLoadCompleted runs again.
			while (DelayedScriptData != null && !ScriptIsBusy)
			{
				SendInvokeScript(DelayedScriptData.Fn, DelayedScriptData.Param);
				// Moves the next held call forward, or ends the loop when the queue is empty.
				DelayedScriptData = pendingScriptData.Count > 0 ? pendingScriptData.Dequeue() : null;
			}
		}
		//--------------------------------------------------------------------------------------------------
		public void OnBrowserScriptEvent(string message) => scriptEvent?.Invoke(message, null);
		//--------------------------------------------------------------------------------------------------
		public event WebBrowserScriptEvent ScriptEvent { add => scriptEvent += value; remove => scriptEvent -= value; }
		//--------------------------------------------------------------------------------------------------
		public virtual string BackgroundColor { set {} }
		//--------------------------------------------------------------------------------------------------
		public string Placeholder { set {} }
	}
}
