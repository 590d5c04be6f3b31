using System;

using AppKit;
using CoreGraphics;
using Foundation;

using EldaTro.Shared;

namespace EldaTro
{
	/// <summary>
	/// What a term box shows: a term of the asset, a suggestion or a cue card.
	/// </summary>
	public enum FeatureType { Term, Suggestion, CueCard }

	/// <summary>
	/// The panel-facing half of MultiTermBoxVM.mac.cs: the box's term, its place in its
	/// ScrollPanelVM and its view.
	/// </summary>
	public partial class MultiTermBoxVM
	{
		/// <summary>
		/// What the box shows.
		/// </summary>
		public class BoxFeature
		{
			public FeatureType Type;
		}

		public BoxFeature Feature { get; } = new BoxFeature();

		/// <summary>
		/// The term the box shows.
		/// </summary>
		public object Value => Key;

		ScrollPanelVM<Term> IFlowItem<Term>.Parent { get => ParentPanel; set => ParentPanel = value; }

		float IFlowItem<Term>.LabelHeight => LabelHeight;

		/// <summary>
		/// Position and width the panel gives the box, and the gap above it.
		/// </summary>
		public nfloat X { get; set; }
		public nfloat Y { get; set; }
		public float Width { get; set; }
		public float PreGap { set { } }

		/// <summary>
		/// Makes the box's view at itemY: a box holding the checkbox, the term's label and its count.
		/// </summary>
		public NSView CreateView(nfloat itemY)
		{
			Checkbox = new NSButton();
			Checkbox.Activated += checkbox_Click;
			Label = new NSTextField { StringValue = ((Term)Value)?.Text ?? "" };
			CountLabel = new NSTextField { StringValue = ItemCount.ToString() };
			var box = new NSDMBox { Frame = new CGRect(X, itemY, Width, 0) };
			box.ContentView.AddSubview(new MultiPanelVM<Term>());
			box.AddSubview(Checkbox);
			box.AddSubview(Label);
			box.AddSubview(CountLabel);
			View = box;
			Y = itemY;
			// Set up and sized by the box's own code, then kept at the place the panel gave.
			Init();
			UpdateView();
			View.Frame = new CGRect(X, itemY, View.Frame.Width, View.Frame.Height);
			return View;
		}

		/// <summary>
		/// Shows the box's state again; silently, without telling the panel.
		/// </summary>
		protected void UpdateUI(bool silently)
		{
			IsSelected = Checkbox.State == NSCellStateValue.Mixed ? null : Checkbox.State == NSCellStateValue.On;
			if (!silently)
				OnSelectionChanged(IsSelected);
		}
	}

	public partial class ScrollPanelVM<T>
	{
		/// <summary>
		/// True when the boxes' checkboxes may show the mixed state (several assets edited).
		/// </summary>
		public bool TriStateEnabled { get; set; }

		/// <summary>
		/// The view the boxes are laid out in.
		/// </summary>
		public NSView Parent => DocumentView;

		public CGRect Frame => ScrollView.Frame;
	}

	public partial class MultiPanelVM<T>
	{
		/// <summary>
		/// Backgrounds of the panel's suggestion, cue-card and term boxes.
		/// </summary>
		public NSColor ElementColor { get; set; } = NSColor.SelectedTextBackground;
		public NSColor SecondaryElementColor { get; set; } = NSColor.AlternateSelectedControl;
		public NSColor TertiaryElementColor { get; set; } = NSColor.Clear;
	}

	/// <summary>
	/// The term box's text and state helpers.
	/// </summary>
	public static class TermBoxExtensions
	{
		/// <summary>
		/// The text with the flagged letters as small capitals at the size (the host draws no
		/// glyphs, so only the size is kept).
		/// </summary>
		public static NSMutableAttributedString WithSmallCaps(this NSMutableAttributedString text, float fontSize, int flags)
		{
			text.AddAttribute(NSStringAttributeKey.Font, NSFont.SystemFontOfSize(fontSize), new NSRange(0, text.Length));
			return text;
		}

		/// <summary>
		/// The point size of the font at index, as the text's last font attribute says.
		/// </summary>
		public static FontPoints GetFontSize(this NSMutableAttributedString text, int index) =>
			new FontPoints((float)((text.AddedAttributes.FindLast(a => a.Name == NSStringAttributeKey.Font).Value as NSFont)?.PointSize ?? 0));

		/// <summary>
		/// Colours the text as marked (blue).
		/// </summary>
		public static void ApplyMarkupAsBlue(this NSMutableAttributedString text) =>
			text.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, new NSRange(0, text.Length));

		/// <summary>
		/// A checkbox state: on, off, or mixed for null.
		/// </summary>
		public static nint ToState(this bool? value) => value == null ? (nint)(long)NSCellStateValue.Mixed : value.Value ? 1 : 0;

		/// <summary>
		/// The state a click moves to: off, on, then mixed when allowed.
		/// </summary>
		public static NSCellStateValue ToNextState(this NSCellStateValue state, bool allowMixed) => state switch
		{
			NSCellStateValue.Off => NSCellStateValue.On,
			NSCellStateValue.On => allowMixed ? NSCellStateValue.Mixed : NSCellStateValue.Off,
			_ => NSCellStateValue.Off,
		};

		extension(NSView view)
		{
			/// <summary>
			/// The box's fill (views that are no box have none).
			/// </summary>
			public NSColor FillColor { get => (view as NSBox)?.FillColor; set { if (view is NSBox box) box.FillColor = value; } }

			/// <summary>
			/// The background of a box's fill.
			/// </summary>
			public NSColor BackgroundColor { get => view.FillColor; set => view.FillColor = value; }

			/// <summary>
			/// Whether the view's subviews lay out from the top.
			/// </summary>
			public bool SubviewsAreFlipped { get => view.IsFlipped; set { } }
		}
	}

	public static partial class AppManager
	{
		public static NSWindow MainWindow => NSApplication.SharedApplication.MainWindow;
	}

	public partial class AppDelegate
	{
		/// <summary>
		/// Ends editing in the window, as the Escape key does.
		/// </summary>
		public void Escape(NSWindow window) => window?.MakeFirstResponder(null);
	}

	public static class NSDMBoxTermExtensions
	{
		extension(NSDMBox box)
		{
			/// <summary>
			/// Offset of the box's title label; the host draws no titles.
			/// </summary>
			public nfloat LabelOffset { get => 0; set { } }
		}
	}

	/// <summary>
	/// A font size read from a text; null-safe in the term box's comparisons.
	/// </summary>
	public class FontPoints
	{
		readonly float points;

		public FontPoints(float points) { this.points = points; }

		public static implicit operator float(FontPoints size) => size?.points ?? 0;
	}
}

namespace EldaTro.Shared
{
	public partial class Term
	{
		/// <summary>
		/// The point size a term's box shows it in.
		/// </summary>
		public float FontSize => 13;

		/// <summary>
		/// Which letters of the term are small capitals: none.
		/// </summary>
		public int CapitalizationFlags => 0;

		/// <summary>
		/// Height of the term's box: one line of its text with padding.
		/// </summary>
		public nfloat CalculatedViewHeight => FontSize * 2;

		/// <summary>
		/// Every term box has a checkbox, which may show the mixed state.
		/// </summary>
		public bool CheckboxExists => true;
		public bool TriState => true;

		public string Title => Text;
	}
}
