/*
 * Text field that raises a parameterless Clicked event after AppKit has finished its own mouse-up
 * handling, so subscribers see the field in its post-click state.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace EldaTro
{
	[Register("NSDMTextField")]
	public partial class NSDMTextField : NSTextField
	{
        public delegate void EventHandler();
        public event EventHandler Clicked;

        public NSDMTextField() : base() { }
        public NSDMTextField(IntPtr handle) : base(handle) { }
        public NSDMTextField(NSCoder coder) : base(coder) { }
        public NSDMTextField(NSObjectFlag t) : base(t) { }
        public NSDMTextField(CGRect rect) : base(rect) { }

        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);

            // The delegate is copied first so a handler removed elsewhere cannot turn it null
            // between the check and the call.
            EventHandler handler = Clicked;
            handler?.Invoke();
        }
    }
}
