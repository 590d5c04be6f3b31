/*
 * Adapts an NSSegmentedControl to ChoiceVM, where the choice indexes differ from the segment
 * positions. Two lookup tables translate between them: SelectedIndex and SilentSelectedIndex map
 * choice index to segment, and the getter and the click handler map segment to choice index. On a
 * click, the mapped choice is written back between Pause and Resume, and SelectionChanged is then
 * raised through DoEvent.
 */
using System;
using System.Collections.Generic;
using AppKit;
using EldaTro.Shared;

namespace EldaTro
{
    public class SegmentsSingleVM<T> : ChoiceVM<T>
    {
        protected NSSegmentedControl SegmentedControl;

        private VM.EventHandler SelectionChangedEventHandler;
        private VM.EventHandler LostFocusEventHandler;
        /// <summary>
        /// MapButtonToIdx is indexed by segment and MapIdxToButton by choice index; the two must
        /// stay inverse. For example, segment 3 maps to choice 4 and choice 4 maps back to segment
        /// 3, while choice 3 maps to -1, meaning no segment.
        /// </summary>
        public List<int> MapButtonToIdx;
        public List<int> MapIdxToButton;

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
        public override int SilentSelectedIndex
        {
            set
            {
                InvokeInMainThread(delegate
                {
                    // Choice indexes outside the table, or with no segment, change nothing.
                    // Nothing is raised.
                    int button = value >= 0 && value < MapIdxToButton.Count ? MapIdxToButton[value] : -1;
                    if (button >= 0)
                        SegmentedControl.SetSelected(true, button);
                });
            }
        }
        public override string BackgroundColor { set { InvokeInMainThread(delegate { }); } }

        public override void Clear()
        {
            InvokeInMainThread(delegate { });
        }

        public override void AddItem(string txt)
        {
            InvokeInMainThread(delegate { });
        }

        public SegmentsSingleVM(NSSegmentedControl segmentedControl)
        {
            SegmentedControl = segmentedControl;

            // implementace jen pro 3 buttony
            MapButtonToIdx = new List<int>() { 0, 1, 2, 4 };
            MapIdxToButton = new List<int>() { 0, 1, 2, -1, 3 };

            SegmentedControl.Activated += ActivatedEventHandler;
        }

        public override int SelectedIndex
        {
            // Gives -1 when no segment is selected or the segment has no table entry.
            get { int button = (int)SegmentedControl.SelectedSegment; return button >= 0 && button < MapButtonToIdx.Count ? MapButtonToIdx[button] : -1; }
            set
            {
                InvokeInMainThread(delegate
                {
                    // An unmapped choice, such as 3 or a negative value, becomes -1 and clears
                    // segments 0 to 2.
                    int button = value >= 0 && value < MapIdxToButton.Count ? MapIdxToButton[value] : -1;
                    switch (button)
                    {
                        case -1:
                        case 1001:
                            SegmentedControl.SetSelected(false, 0);
                            SegmentedControl.SetSelected(false, 1);
                            SegmentedControl.SetSelected(false, 2);
                            SegmentedControl.SelectedSegment = -1;
                            break;

                        default:
                            SegmentedControl.SelectedSegment = button;
                            SegmentedControl.SetSelected(true, button);
                            break;
                    }
                });
            }
        }

        public override void SetText(int idx, string txt)
        {

            InvokeInMainThread(delegate
            {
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
                // The chosen segment is translated back to a choice index before the write-back.
                // For example, clicking segment 3 stores choice 4.
                var value = MapButtonToIdx[(int)SegmentedControl.SelectedSegment];
                Pause(false);
                SelectedIndex = value;
                Resume();
                // The user's choice is then told to the listeners.
                DoEvent(() => SelectionChangedEventHandler?.Invoke());
            });
        }
    }
}
