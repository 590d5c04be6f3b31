/*
 * Registers a view under the Objective-C name SaleList; both constructors only pass their argument
 * to the base view.
 */
using System;
using System.CodeDom.Compiler;
using System.Timers;
using AppKit;
using EldaTro.Shared;
using Foundation;

namespace EldaTro
{
	[Register("SaleList")]
	public partial class SaleList : NSView
	{
		public SaleList(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Used when the view is loaded from an interface file.
		/// </summary>
		[Export("initWithCoder:")]
		public SaleList(NSCoder coder) : base(coder)
		{
		}

		public override void ViewDidMoveToSuperview()
		{
			base.ViewDidMoveToSuperview();
		}
	}
}
