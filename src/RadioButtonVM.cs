/*
 * Adapts an NSSegmentedControl to ChoiceVM, treating each segment as a radio option whose choice
 * index is the segment index. When the user clicks, ActivatedEventHandler reads the chosen
 * segment, writes it back through SelectedIndex between Pause and Resume, and then raises
 * SelectionChanged through DoEvent. Every change to the control is routed through
 * InvokeInMainThread.
 */
using AppKit;
using EldaTro.Shared;
using static EldaTro.FastMetaDataShared;

namespace EldaTro
{
    public class RadioButtonVM<T> : ChoiceVM<T>
    {
        protected NSSegmentedControl Radio;

        private VM.EventHandler SelectionChangedEventHandler;
        private VM.EventHandler LostFocusEventHandler;

        public override event VM.EventHandler SelectionChanged 
        {
            add { SelectionChangedEventHandler += value; }
            remove { SelectionChangedEventHandler -= value; }
        }

        public override event VM.EventHandler LostFocus
        {
            add { LostFocusEventHandler += value; }
            remove { LostFocusEventHandler -= value; }
        }

        public override bool Enabled { set { InvokeInMainThread(delegate { }); } }
        public override bool Visible { set { InvokeInMainThread(delegate { }); } }
        /// <summary>
        /// Marks the segment as selected without setting SelectedSegment and without raising
        /// SelectionChanged.
        /// </summary>
        public override int SilentSelectedIndex { set { InvokeInMainThread(delegate { Radio.SetSelected(true, value); } ); } }
        public override string BackgroundColor { set { InvokeInMainThread(delegate { }); } }

        public override void Clear()
        {
            InvokeInMainThread(delegate { });
        }

        public override void AddItem(string txt)
        {
            InvokeInMainThread(delegate { });
        }

        public RadioButtonVM(NSSegmentedControl radio)
        {
            Radio = radio;

            Radio.Activated += ActivatedEventHandler;
        }

        public override int SelectedIndex 
        { 
            get { return (int)Radio.SelectedSegment; }
            set 
            {
                InvokeInMainThread(delegate
                {
                    switch (value)
                    {
                        // Either value clears the selection. Only segments 0 and 1 are unselected
                        // before SelectedSegment is set to -1, so the control is expected to have
                        // two segments.
                        case -1:
                        case 1001:
                            Radio.SetSelected(false, 0);
                            Radio.SetSelected(false, 1);
                            Radio.SelectedSegment = -1;
                      
                            break;
                     
                        default:
                            // Setting SelectedSegment and then marking the same segment selected
                            // leaves the control showing that single choice.
                            Radio.SelectedSegment = value;
                            Radio.SetSelected(true, value);
                            break;
                    }                    
                });
            } 
        }

        public override void SetText(int idx, string txt)
        {
            InvokeInMainThread(delegate
            {
                Radio.SetLabel(txt, idx);
            });
        }

        public override void SetTooltip(int idx, string txt)
        {
            InvokeInMainThread(delegate
            {
            });
        }

        private void ActivatedEventHandler(object s, System.EventArgs e)
        {
            InvokeInMainThread(delegate
            {
                // The segment is read inside the dispatched delegate, so the value is the one
                // current when the delegate runs.
                var value = (int)Radio.SelectedSegment;
                // The write-back runs between Pause and Resume, so it is treated as a change made
                // in code and not as the user's event.
                Pause(false);
                SelectedIndex = value;
                Resume();
                // The user's choice is then told to the listeners.
                DoEvent(() => SelectionChangedEventHandler?.Invoke());
            });
        }
    }
}
