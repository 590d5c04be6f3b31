/*
 * A text field cell registered for nibs that draws its content into a frame grown by five points
 * above and below. It also carries a ToolTipOn flag.
 */
using System;
using AppKit;
using Foundation;
using System.Runtime.CompilerServices;
using CoreGraphics;

namespace EldaTro{
	[Register("NSDMTextFieldCell")]
	public class NSDMTextFieldCell : NSTextFieldCell
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMTextFieldCell() : base() { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMTextFieldCell(IntPtr handle) : base(handle) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMTextFieldCell(NSCoder coder) : base(coder) { }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public NSDMTextFieldCell(NSObjectFlag t) : base(t) { }

		/// <summary>
		/// Whether the cell shows its full text as a tooltip.
		/// </summary>
		public bool ToolTipOn { get; set; }

		/// <summary>
		/// CGRect.Inflate(0, 5) moves Y up by 5 and adds 10 to the height; for example, a frame 20
		/// high at y 10 becomes 30 high at y 5. The frame is a struct copy, so only this draw sees
		/// the change.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView) { cellFrame.Inflate(0, 5); base.DrawInteriorWithFrame(cellFrame, inView); }
	}
}
