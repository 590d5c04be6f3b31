/*
 * Registers a view under the Objective-C name SyncPane; both constructors only pass their argument
 * to the base view.
 */
using System;
using System.CodeDom.Compiler;
using System.Timers;
using AppKit;
using EldaTro.Shared;
using Foundation;
using WebKit;

namespace EldaTro
{
	[Register("SyncPane")]
	public partial class SyncPane : NSView
	{
		public SyncPane (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// Used when the view is loaded from an interface file.
		/// </summary>
		[Export ("initWithCoder:")]
		public SyncPane (NSCoder coder) : base (coder)
		{
		}

		public override void ViewDidMoveToSuperview()
		{
			base.ViewDidMoveToSuperview();
		}
	}
}
