/*
 * Declares view classes registered with the Objective-C runtime so nib files can instantiate them
 * for the program's list panes. It also declares a split-view subclass, a split-view delegate
 * driven by public per-index fields, and a web policy delegate. Apart from FileDrop, the pane
 * classes consist of outlet setters, designer fields and constructors or superview callbacks that
 * do nothing. FileDrop registers for dragged file names when placed in a superview. The split-view
 * delegate answers AppKit's layout questions by divider or subview index, falling back to AppKit's
 * proposal or false. The web delegate lets local file pages load and turns every other navigation
 * into either an external open or an ActionClicked event.
 */
using AppKit;
using Foundation;
using System;
using WebKit;

namespace EldaTro
{
	/// <summary>
	/// "Batch"-Liste; Liste der auszuführenden Aufträge
	/// </summary>
	[Register("BatchList")]
	public class BatchList : NSView
	{
		#region Auto Generated
		/// <summary>
		/// Outlet setter the nib calls when connecting splitView; the value passed in is discarded.
		/// </summary>
		[Outlet]
		private NSDMSplitView splitView { set { } }
		#endregion

		#region Designer
		#pragma warning disable CS0169

		private NSDMSplitView _splitView;

		#pragma warning restore CS0169
		#endregion

		/// <summary>
		/// Used by the runtime when it wraps an existing native instance by its handle.
		/// </summary>
		public BatchList(nint handle) : base(handle)
		{

		}

		/// <summary>
		/// Export maps this constructor to initWithCoder:, the initializer nib loading calls.
		/// </summary>
		[Export("initWithCoder:")]
		public BatchList(NSCoder coder) : base(NSObjectFlag.Empty)
		{

		}

		public override void ViewDidMoveToSuperview()
		{

		}

		private void ReleaseDesignerOutlets()
		{
		}
	}

	/// <summary>
	/// Asset-Liste; Liste der verfügbaren Assets
	/// </summary>
	[Register("AssetList")]
	public class AssetList : NSView
	{
		#region Auto Generated

		[Outlet]
		private NSSplitView editKeywordSplitter { set { } }

		[Outlet]
		private NSSplitView editSplitter { set { } }

		[Outlet]
		private NSSplitView splitView { set { } }

		#endregion

		#region Designer
		#pragma warning disable CS0169

		private NSSplitView _editKeywordSplitter;
		private NSSplitView _editSplitter;
		private NSSplitView _splitView;

		#pragma warning restore CS0169
		#endregion

		public AssetList(nint handle) : base(handle)
		{
			
		}

		[Export("initWithCoder:")]
		public AssetList(NSCoder coder) : base(NSObjectFlag.Empty)
		{

		}

		public override void ViewDidMoveToSuperview()
		{
		}

		private void ReleaseDesignerOutlets()
		{
		}
	}

	/// <summary>
	/// Release-Liste; Liste der zuverwendenden Release-Labels
	/// </summary>
	[Register("ReleaseList")]
	public class ReleaseList : NSView
	{
		#region Auto Generated

		[Outlet]
		private NSSplitView splitView { set { } }

		#endregion

		#region Designer
		#pragma warning disable CS0169

		private NSSplitView _splitView;

		#pragma warning restore CS0169
		#endregion

		public ReleaseList(nint handle) : base(handle)
		{
			
		}

		[Export("initWithCoder:")]
		public ReleaseList(NSCoder coder) : base(NSObjectFlag.Empty)
		{

		}

		public override void ViewDidMoveToSuperview()
		{
		}

		private void ReleaseDesignerOutlets()
		{
		}
	}

	/// <summary>
	/// History-Liste; Liste der Verlaufseinträgen
	/// </summary>
	[Register("HistoryList")]
	public class HistoryList : NSView
	{
		#region Auto Generated

		[Outlet]
		private NSSplitView splitView { set { } }

		#endregion

		#region Designer
		#pragma warning disable CS0169

		private NSSplitView _splitView;

		#pragma warning restore CS0169
		#endregion

		public HistoryList(nint handle) : base(handle)
		{
			
		}

		[Export("initWithCoder:")]
		public HistoryList(NSCoder coder) : base(NSObjectFlag.Empty)
		{

		}

		public override void ViewDidMoveToSuperview()
		{
		}

		private void ReleaseDesignerOutlets()
		{
		}
	}

	/// <summary>
	/// Upload-Liste; Liste der reinzuladenen Assets
	/// </summary>
	[Register("UploadPane")]
	public class UploadPane : NSView
	{
		#region Auto Generated

		[Outlet]
		private NSSplitView splitView { set { } }

		#endregion

		#region Designer
		#pragma warning disable CS0169

		private NSSplitView _splitView;

		#pragma warning restore CS0169
		#endregion

		public UploadPane(nint handle) : base(handle)
		{
			
		}

		[Export("initWithCoder:")]
		public UploadPane(NSCoder coder) : base(NSObjectFlag.Empty)
		{

		}

		public override void ViewDidMoveToSuperview()
		{
		}

		private void ReleaseDesignerOutlets()
		{
		}
	}

	/// <summary>
	/// DM SplitView
	/// </summary>
	[Register("NSDMSplitView")]
	public class NSDMSplitView : NSSplitView
	{
		/// <summary>
		/// The four constructors cover managed creation, wrapping a native handle, decoding from a
		/// nib and the runtime's flag-based path; Register exposes the class under this name so
		/// nibs can refer to it.
		/// </summary>
		public NSDMSplitView() { }
		public NSDMSplitView(nint handle) : base(handle) { }
		public NSDMSplitView(NSCoder coder) : base(coder) { }
		public NSDMSplitView(NSObjectFlag t) : base(t) { }
	}

	/// <summary>
	/// DM SplitView Delegate
	/// </summary>
	public class NSDMSplitViewDelegate : NSSplitViewDelegate
	{
		/// <summary>
		/// Null means no override, so the delegate returns AppKit's proposed limit for that
		/// divider; only dividers 0 and 1 can be constrained.
		/// </summary>
		public float? MinPosition0;
		public float? MinPosition1;

		public float? MaxPosition0;
		public float? MaxPosition1;

		/// <summary>
		/// Indexed by subview position, unlike the divider-indexed fields; all default to false, so
		/// nothing collapses unless set.
		/// </summary>
		public bool CanCollapse0 = false;
		public bool CanCollapse1 = false;
		public bool CanCollapse2 = false;

		public bool ShouldCollapseForDoubleClick0 = false;
		public bool ShouldCollapseForDoubleClick1 = false;

		public bool ShouldHideDivider0 = false;
		public bool ShouldHideDivider1 = false;

		/// <summary>
		/// Example: with MinPosition0 = 150, divider 0 gets 150 as its minimum coordinate whatever
		/// AppKit proposes, while a divider with index 2 always gets the proposal.
		/// </summary>
		public override nfloat SetMinCoordinateOfSubview(NSSplitView splitView, nfloat proposedMinimumPosition, nint subviewDividerIndex)
		{
			if (subviewDividerIndex == 0 && this.MinPosition0 != null)
				return this.MinPosition0.Value;

			if (subviewDividerIndex == 1 && this.MinPosition1 != null)
				return this.MinPosition1.Value;

			return proposedMinimumPosition;
		}

		public override nfloat SetMaxCoordinateOfSubview(NSSplitView splitView, nfloat proposedMaximumPosition, nint subviewDividerIndex)
		{
			if (subviewDividerIndex == 0 && this.MaxPosition0 != null)
				return this.MaxPosition0.Value;

			if (subviewDividerIndex == 1 && this.MaxPosition1 != null)
				return this.MaxPosition1.Value;

			return proposedMaximumPosition;
		}

		/// <summary>
		/// Matches the subview by reference against the first three entries of Subviews in order; a
		/// subview not matched there returns false.
		/// </summary>
		public override bool CanCollapse(NSSplitView splitView, NSView subview)
		{
			if (splitView.Subviews[0] == subview)
				return this.CanCollapse0;

			if (splitView.Subviews[1] == subview)
				return this.CanCollapse1;

			if (splitView.Subviews[2] == subview)
				return this.CanCollapse2;

			return false;
		}

		/// <summary>
		/// Keyed by the divider that was double-clicked, not by the subview argument.
		/// </summary>
		public override bool ShouldCollapseForDoubleClick(NSSplitView splitView, NSView subview, nint doubleClickAtDividerIndex)
		{
			if (doubleClickAtDividerIndex == 0)
				return this.ShouldCollapseForDoubleClick0;

			if (doubleClickAtDividerIndex == 1)
				return this.ShouldCollapseForDoubleClick1;

			return false;
		}

		public override bool ShouldHideDivider(NSSplitView splitView, nint dividerIndex)
		{
			if (dividerIndex == 0)
				return this.ShouldHideDivider0;

			if (dividerIndex == 1)
				return this.ShouldHideDivider1;

			return false;
		}
	}

	public class NSDMWebPolicyDelegate : WebPolicyDelegate
	{
		/// <summary>
		/// Raised with the first path segment of a web.local link, after the navigation has already
		/// been ignored.
		/// </summary>
		public event ActionEvent ActionClicked;
		public delegate void ActionEvent(string action);

		public override void DecidePolicyForNavigation(WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
		{
			var host = request.Url.Host;

			// The program's own pages are local files: they load in the web view.
			if (request.Url.IsFileUrl)
			{
				WebPolicyDelegate.DecisionUse(decisionToken);
				return;
			}

			// Any other navigation is handled here and not loaded in the web view.
			WebPolicyDelegate.DecisionIgnore(decisionToken);

			// A missing host also goes to the system's default handler, so only the exact host
			// web.local is treated as an in-app action.
			if (host == null || host != "web.local")
			{
				NSWorkspace.SharedWorkspace.OpenUrl(request.Url);
				return;
			}

			// Foundation's PathComponents starts with "/", so for web.local/save/item the array is
			// ["/", "save", "item"] and the action is "save". A link to web.local or web.local/
			// has fewer than two entries and is dropped.
			var components = request.Url.PathComponents;
			if (components == null || components.Length < 2)
				return;

			var action = components[1];
			this.ActionClicked?.Invoke(action);
		}

		/// <summary>
		/// New-window requests never load in the app; they go to the system handler, including
		/// web.local links, which here do not raise ActionClicked.
		/// </summary>
		public override void DecidePolicyForNewWindow(WebView webView, NSDictionary actionInformation, NSUrlRequest request, string newFrameName, NSObject decisionToken)
		{
			NSWorkspace.SharedWorkspace.OpenUrl(request.Url);
			WebPolicyDelegate.DecisionIgnore(decisionToken);
		}
	}

	/// <summary>
	/// Review-Liste; Liste der fertigen Assets
	/// </summary>
	[Register("ReviewList")]
	public class ReviewList : NSView
	{
		#region Auto Generated

		[Outlet]
		private NSDMSplitView splitView { set { } }

		#endregion

		#region Designer
		#pragma warning disable CS0169

		private NSDMSplitView _splitView;

		#pragma warning restore CS0169
		#endregion

		public ReviewList(nint handle) : base(handle)
		{
			
		}

		[Export("initWithCoder:")]
		public ReviewList(NSCoder coder) : base(NSObjectFlag.Empty)
		{

		}

		public override void ViewDidMoveToSuperview()
		{
		}

		private void ReleaseDesignerOutlets()
		{
		}
	}

	/// <summary>
	/// FileDrop-Bereich; Fläche zum Reinziehen von Dateien
	/// </summary>
	[Register("FileDrop")]
	public class FileDrop : NSView
	{
		public FileDrop(nint handle) : base(handle)
		{
			
		}

		[Export("initWithCoder:")]
		public FileDrop(NSCoder coder) : base(NSObjectFlag.Empty)
		{

		}

		public override void ViewDidMoveToSuperview()
		{
			// Registering for the file-name pasteboard type lets drags of files be offered to this
			// view; it runs only when the view is placed in a superview.
			this.RegisterForDraggedTypes(new string[] { NSPasteboard.NSFilenamesType });
		}

		private void ReleaseDesignerOutlets()
		{
		}
	}
}
