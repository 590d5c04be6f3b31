/*
 * An NSButton subclass, registered under its class name so nibs can create it, that turns
 * mouse-enter and mouse-exit into parameterless Entered and Exited events. AppKit sends
 * MouseEntered and MouseExited only while a tracking area covers the view; SetTrackingArea adds
 * one over the current Bounds, active while the window is key.
 */
using System;
using AppKit;
using Foundation;
using System.Runtime.CompilerServices;
using CoreGraphics;

namespace EldaTro{
	[Register("NSDMButton")]
	public class NSDMButton : NSButton
	{
		/// <summary>
		/// Each constructor forwards to the matching NSButton constructor, so the button can be
		/// built in code, from a nib or from a native handle.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMButton() : base() { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMButton(IntPtr handle) : base(handle) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMButton(NSCoder coder) : base(coder) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMButton(NSObjectFlag t) : base(t) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMButton(CGRect rect) : base(rect) { }

		public delegate void EventHandler();
		private EventHandler _entered;
		private EventHandler _exited;
		/// <summary>
		/// Add removes the delegate before adding it, so subscribing the same delegate twice still
		/// gives one call per event.
		/// </summary>
		public event EventHandler Entered { [MethodImpl(MethodImplOptions.AggressiveInlining)] add { _entered -= value; _entered += value; } [MethodImpl(MethodImplOptions.AggressiveInlining)] remove { _entered -= value; } }
		public event EventHandler Exited { [MethodImpl(MethodImplOptions.AggressiveInlining)] add { _exited -= value; _exited += value; } [MethodImpl(MethodImplOptions.AggressiveInlining)] remove { _exited -= value; } }

		/// <summary>
		/// The NSEvent is dropped and handlers get no arguments; with no subscribers nothing runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public override void MouseEntered(NSEvent theEvent) { _entered?.Invoke(); }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public override void MouseExited(NSEvent theEvent) { _exited?.Invoke(); }

		//on programmatic creation of button using frame boundaries
		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected void SetTrackingArea() { var tracking = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveInKeyWindow, this, null); AddTrackingArea(tracking); }
	}
}
