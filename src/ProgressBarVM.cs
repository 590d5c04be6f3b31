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
        public bool Indeterminate { set { InvokeInMainThread(delegate { ProgressBar.Indeterminate = value; }); } }
        public bool Enabled { set { InvokeInMainThread(delegate { }); } }
        public string BackgroundColor { set { InvokeInMainThread(delegate { }); } }
        public string Placeholder { set { InvokeInMainThread(delegate { }); } }

        public ProgressBarVM(NSProgressIndicator progressBar)
        {
            ProgressBar = progressBar;
        }
    }
}
