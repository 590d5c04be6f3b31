/*
 * An NSComboBox subclass registered for nibs that exposes a parameterless Clicked event. Its add
 * accessor removes the delegate before adding it, so one delegate is held at most once.
 */
using System;
using AppKit;
using Foundation;
using System.Runtime.CompilerServices;
using CoreGraphics;

namespace EldaTro{
	[Register("NSDMComboBox")]
	public class NSDMComboBox : NSComboBox
	{
		/// <summary>
		/// Each constructor forwards to the matching NSComboBox constructor for code, nib or handle
		/// creation.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMComboBox() : base() { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMComboBox(IntPtr handle) : base(handle) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMComboBox(NSCoder coder) : base(coder) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMComboBox(NSObjectFlag t) : base(t) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMComboBox(CGRect rect) : base(rect) { }

		public delegate void EventHandler();
		private EventHandler _clicked;
		public event EventHandler Clicked { [MethodImpl(MethodImplOptions.AggressiveInlining)] add { _clicked -= value; _clicked += value; } [MethodImpl(MethodImplOptions.AggressiveInlining)] remove { _clicked -= value; } }
	}
}
