/*
 * Registers a view under the Objective-C name StatementList; both constructors only pass their
 * argument to the base view.
 */
using System;
using System.CodeDom.Compiler;
using System.Timers;
using AppKit;
using EldaTro.Shared;
using Foundation;

namespace EldaTro
{
	[Register("StatementList")]
	public partial class StatementList : NSView
	{
		public StatementList(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Used when the view is loaded from an interface file.
		/// </summary>
		[Export("initWithCoder:")]
		public StatementList(NSCoder coder) : base(coder)
		{
		}

		public override void ViewDidMoveToSuperview()
		{
			base.ViewDidMoveToSuperview();
		}
	}
}
