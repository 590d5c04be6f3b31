/*
 * Registers a view under the Objective-C name TermList; both constructors only pass their argument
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
	[Register("TermList")]
	public partial class TermList : NSView
	{
		public TermList(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Used when the view is loaded from an interface file.
		/// </summary>
		[Export("initWithCoder:")]
		public TermList(NSCoder coder) : base(coder)
		{
		}

		public override void ViewDidMoveToSuperview()
		{
			base.ViewDidMoveToSuperview();
		}
	}
}
