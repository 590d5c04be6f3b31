using AppKit;
using EldaTro.Shared;

namespace EldaTro
{
    /// <summary>
    /// Adapts an NSProgressIndicator. Every update runs on the main thread.
    /// </summary>
    public class ProgressBarVM : VM, IProgressBarVM
    {
        protected NSProgressIndicator ProgressBar;

        private VM.EventHandler LostFocusEventHandler;

        public event VM.EventHandler LostFocus
        {
            add { LostFocusEventHandler += value; }
            remove { LostFocusEventHandler -= value; }
        }

        public bool Visible { set { InvokeInMainThread(delegate { ProgressBar.Hidden = !value; }); } }
        /// <summary>
        /// The value is set as is, so the caller must keep it inside the indicator's range.
        /// </summary>
        public int Value { set { InvokeInMainThread(delegate { ProgressBar.DoubleValue = value; }); } }
        /// <summary>
        /// An indeterminate bar is shown by its animation, which runs only while it is set.
        /// </summary>
        public bool Indeterminate { set { InvokeInMainThread(delegate { if (value) ProgressBar.StartAnimation(null); else ProgressBar.StopAnimation(null); }); } }
        public bool Enabled { set { InvokeInMainThread(delegate { }); } }
        public string BackgroundColor { set { InvokeInMainThread(delegate { }); } }
        public string Placeholder { set { InvokeInMainThread(delegate { }); } }

        public ProgressBarVM(NSProgressIndicator progressBar)
        {
            ProgressBar = progressBar;
        }

        /// <summary>
        /// Runs the update on the main thread, where AppKit controls must be changed.
        /// </summary>
        private static void InvokeInMainThread(System.Action action)
        {
            Env.Platform.InvokeOnMainThread(action);
        }
    }
}
