/*
 * Adapts an NSTabView to the tab container view-model. Selecting a tab in code runs between Pause
 * and Resume. The tab view's DidSelect event goes through DoEvent to raise SelectionChanged, so
 * code-made switches stay quiet. Width and Height read the view's frame directly, and the other
 * setters are dispatched through InvokeInMainThread.
 */
using AppKit;
using EldaTro.Shared;

namespace EldaTro
{
    public class TabContainerVM : VM, ITabContainerVM
    {
        protected NSTabView TabView;

        private VM.EventHandler SelectionChangedEventHandler;
        private VM.EventHandler LostFocusEventHandler;

        public event VM.EventHandler SelectionChanged
        {
            add { SelectionChangedEventHandler += value; }
            remove { SelectionChangedEventHandler -= value; }
        }

        public event VM.EventHandler LostFocus
        {
            add { LostFocusEventHandler += value; }
            remove { LostFocusEventHandler -= value; }
        }

        public bool Enabled { set { InvokeInMainThread(delegate { }); } }
        public bool Visible { set { InvokeInMainThread(delegate { TabView.Hidden = !value; }); } }
        public string BackgroundColor { set { InvokeInMainThread(delegate { }); } }
        public string Text { set { InvokeInMainThread(delegate { }); } }
        public double Width { get { return TabView.Frame.Size.Width; } }
        public double Height { get { return TabView.Frame.Size.Height; } }
        public string Placeholder { set { InvokeInMainThread(delegate { }); } }

        public TabContainerVM(NSTabView tabView)
        {
            TabView = tabView;

            // DidSelect fires for every tab switch, both from the user and from code.
            TabView.DidSelect += (s, e) =>
            {
                ActivatedEventHandler(null, null);
            };
        }

        public int SelectedIndex
        {
            set
            {
                // Pause is taken before selecting, so the DidSelect that SelectAt triggers happens
                // while paused.
                Pause(false);

                // Negative indexes and indexes past the last tab are ignored and leave the current
                // tab shown.
                if (value >= 0 && TabView.TabViewItems.Length > value)
                    TabView.SelectAt(value);

                Resume();
            }
        }

        /// <summary>
        /// Index of the tab shown, or -1 when none is.
        /// </summary>
        int ITabContainerVM.SelectedIndex
        {
            // Looks up the selected item's position among the tab view items.
            get { return TabView.Selected == null ? -1 : System.Array.IndexOf(TabView.TabViewItems, TabView.Selected); }
            set { SelectedIndex = value; }
        }

        /// <summary>
        /// Shows the tab at idx without raising SelectionChanged.
        /// </summary>
        public void Select(int idx)
        {
            // Relies on the SelectedIndex setter pausing around the switch.
            SelectedIndex = idx;
        }

        private void ActivatedEventHandler(object s, NSTabViewItemEventArgs e)
        {
            // Tab switches made in code run paused, so only the user's are reported.
            DoEvent(() => SelectionChangedEventHandler?.Invoke());
        }
    }
}
