using System;
using AppKit;
using Foundation;

namespace EldaTro
{
	/// <summary>
	/// Container view loaded from a XIB; the split view arrives through the write-only outlet
	/// below.
	/// </summary>
	[Register("BriefList")]
	public class BriefList : NSView
	{
		NSDMSplitView splitViewOutlet;

		#region Constructors

		// Called when created from unmanaged code
		public BriefList(IntPtr handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public BriefList(NSCoder coder) : base(coder)
		{
		}

		public override void ViewDidMoveToSuperview()
		{
			base.ViewDidMoveToSuperview();
		}
		#endregion

		void ReleaseDesignerOutlets()
		{
		}

		/// <summary>
		/// Write-only so the designer can set it, while code reads the backing field.
		/// </summary>
		[Outlet]
		NSDMSplitView splitView { set { splitViewOutlet = value; } }
	}
}
