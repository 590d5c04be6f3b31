/*
 * Wraps an NSSegmentedControl as a multiple-choice view-model in which several segments can be on
 * together. Activating the control raises SelectionChanged. Callers read Selection to get every
 * segment that is on and change single segments with SetState. SetText, Labels and SetItemText all
 * end up setting segment labels.
 */
using System.Linq;
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using System.Timers;
using EldaTro.Shared;

namespace EldaTro
{
	public class SegmentsMultiVM : VM, IMultiChoiceVM
    {
		protected NSSegmentedControl SegmentedControl;

		public event VM.EventHandler SelectionChanged = delegate { };

        public event VM.EventHandler LostFocus = delegate { };

		public SegmentsMultiVM (NSSegmentedControl segmentedControl)
		{
			this.SegmentedControl = segmentedControl;
			// Several segments can be on at once.
			this.SegmentedControl.TrackingMode = NSSegmentSwitchTracking.SelectAny;

            this.SegmentedControl.Activated += SegmentedControl_Activated;
        }

        void SegmentedControl_Activated(object s, EventArgs e)
        {
            this.SelectionChanged();
        }

        public bool Enabled
		{
			set{
				this.SegmentedControl.Enabled = value;
			}
		}
		public bool Visible { set { this.SegmentedControl.Hidden = !value; } }

		public string BackgroundColor {
			set {
			}
		}

		public string Placeholder {
			set {
			}
		}

        public void SetText(int idx, string txt)
        {
            this.SegmentedControl.SetLabel(txt, idx);
        }

        public void SetTooltip(int idx, string txt)
        {
        }

        public int SelectedIndex
        {
            // With several segments on, the native value is the most recently selected segment, so
            // Selection is the member that reads them all.
            get { return (int)this.SegmentedControl.SelectedSegment; }
            set { this.SegmentedControl.SelectedSegment = value; }
        }

        public string[] Labels
        {
            set
            {
                // Labels are applied by position, so a shorter array leaves the later segments'
                // labels unchanged. A null array throws on Length.
                for (int i = 0; i < value.Length; i++)
                    SetText(i, value[i]);
            }
        }

        public void SetItemText(int idx, string txt) => SetText(idx, txt);

        public void SetState(int idx, bool selected)
        {
            // The native call takes the flag first and the index second, the reverse of this
            // method's parameter order.
            this.SegmentedControl.SetSelected(selected, idx);
        }

        /// <summary>
        /// The segments that are on.
        /// </summary>
        public int[] Selection => Enumerable.Range(0, (int)this.SegmentedControl.SegmentCount).Where(i => this.SegmentedControl.IsSelectedForSegment(i)).ToArray();
    }
}
