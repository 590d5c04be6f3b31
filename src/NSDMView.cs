/*
 * View with a top-left origin that raises Clicked on mouse-up. When HighlightOnHover is set, it
 * swaps its layer background to the selected-control color while the pointer is inside. Hovering
 * only works once SetTrackingArea has run with HighlightOnHover already true, and it needs a
 * backing layer, since both mouse handlers write Layer.BackgroundColor.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace EldaTro
{
	[Register("NSDMView")]
	public partial class NSDMView : NSView
	{
        public delegate void EventHandler();
        public event EventHandler Clicked;

        public bool HighlightOnHover = false;
        protected CGColor OrigBackgroundColor;

        public NSDMView() : base() { Initialize(); }
        public NSDMView(IntPtr handle) : base(handle) { Initialize(); }
        public NSDMView(NSCoder coder) : base(coder) { Initialize(); }
        public NSDMView(NSObjectFlag t) : base(t) { Initialize(); }
        public NSDMView(CGRect rect) : base(rect) { Initialize(); }

        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);

			EventHandler handler = Clicked;
			handler?.Invoke();
        }

        public override bool IsFlipped
        {
            get
            {
				return true;
            }
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
			
			if (HighlightOnHover)
			{
				// Saved on every enter, so the exit handler restores whatever color was set before
				// this hover.
				OrigBackgroundColor = Layer.BackgroundColor;
				AlphaValue = 1.0f;
				Layer.BackgroundColor = NSColor.SelectedControl.CGColor;
			}
		}

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);

            if (HighlightOnHover)
            {
				AlphaValue = 1.0f;
                Layer.BackgroundColor = OrigBackgroundColor;
            }
		}

        protected void SetTrackingArea()
		{
			if (HighlightOnHover)
			{
				// Each call adds another tracking area sized to the bounds at that moment, and
				// tracking happens only while the window is key.
				var trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveInKeyWindow, this, null);
				AddTrackingArea(trackingArea);
			}
		}
	}
}
