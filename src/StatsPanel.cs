/*
 * Registers a view as StatsPanel that calls ResizeChart when a live resize ends, before the base
 * class handles the end of that resize.
 */
using System;
using System.CodeDom.Compiler;
using System.Timers;
using AppKit;
using EldaTro.Shared;
using Foundation;
using SkiaSharp;
using WebKit;

namespace EldaTro
{
	[Register("StatsPanel")]
	public partial class StatsPanel : NSView
	{
		public StatsPanel(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public StatsPanel(NSCoder coder) : base(coder)
		{
		}

		public override void ViewDidMoveToSuperview()
		{
			base.ViewDidMoveToSuperview();
		}

		public override void ViewDidEndLiveResize()
		{
			// Runs once the user finishes dragging, not at each intermediate size.
			this.ResizeChart();
			base.ViewDidEndLiveResize();
		}

		protected void ResizeChart()
		{
		}
	}
}
