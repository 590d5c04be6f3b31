/*
 * An NSImageView subclass registered for nibs that reports a mouse-up inside it as a parameterless
 * Clicked event. The add accessor drops an existing copy of the delegate first, so one delegate
 * fires once per click.
 */
using System;
using AppKit;
using Foundation;
using System.Runtime.CompilerServices;
using CoreGraphics;

namespace EldaTro{
	[Register("NSDMImageView")]
	public class NSDMImageView : NSImageView
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMImageView() : base() { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMImageView(IntPtr handle) : base(handle) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMImageView(NSCoder coder) : base(coder) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMImageView(NSObjectFlag t) : base(t) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMImageView(CGRect rect) : base(rect) { }

		public delegate void EventHandler();
		private EventHandler _clicked;
		public event EventHandler Clicked { [MethodImpl(MethodImplOptions.AggressiveInlining)] add { _clicked -= value; _clicked += value; } [MethodImpl(MethodImplOptions.AggressiveInlining)] remove { _clicked -= value; } }

		/// <summary>
		/// Fires on release, not on press, and the base MouseUp is not called; with no subscribers
		/// a mouse-up does nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public override void MouseUp(NSEvent theEvent) { _clicked?.Invoke(); }
	}
}
