/*
 * An NSScrollView subclass registered for nibs that adds an Enabled flag, true by default, and a
 * Resized event raised when a live resize ends.
 */
using System;
using AppKit;
using Foundation;
using System.Runtime.CompilerServices;
using CoreGraphics;

namespace EldaTro{
	[Register("NSDMScrollView")]
	public class NSDMScrollView : NSScrollView
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMScrollView() : base() { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMScrollView(IntPtr handle) : base(handle) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMScrollView(NSCoder coder) : base(coder) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMScrollView(NSObjectFlag t) : base(t) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMScrollView(CGRect rect) : base(rect) { }

		/// <summary>
		/// Whether the panel in this scroll view takes input.
		/// </summary>
		public bool Enabled { get; set; } = true;

		public delegate void EventHandler();
		private EventHandler _resized;
		/// <summary>
		/// Add removes the delegate first, so one delegate is invoked once per finished resize.
		/// </summary>
		public event EventHandler Resized { [MethodImpl(MethodImplOptions.AggressiveInlining)] add { _resized -= value; _resized += value; } [MethodImpl(MethodImplOptions.AggressiveInlining)] remove { _resized -= value; } }
		/// <summary>
		/// AppKit calls this once when a user-driven live resize ends, not on every frame change;
		/// the base method is not called.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public override void ViewDidEndLiveResize() { _resized?.Invoke(); }
	}
}
