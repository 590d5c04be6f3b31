/*
 * Mac view model for one term box in a scrolling panel: a box view holding a checkbox, a title
 * label and a count label for a Term value. Selection is a nullable bool, and its state decides
 * whether the tooltip sits on the label or the box and whether the box takes its background
 * colour. UIUpdateNeeded compares each metric property with the same quantity recomputed from the
 * view, fonts and term text. Init reads the parent panel, so Parent must be set before it;
 * UpdateView then sizes the box and centres the label.
 */
using Foundation;
using System;
using System.Collections.Generic;

using AppKit;

using EldaTro.Shared;
using static EldaTro.Shared.IMultiPanelItemVM;
using static EldaTro.Shared.MultiTermBoxVM;


namespace EldaTro
{

	public partial class MultiTermBoxVM : Shared.MultiTermBoxVM, IFlowItem<Term>
	{

	#region Fields

		/// <summary>
		/// Lookups use the default case-sensitive comparer, so only these lowercase names match.
		/// Both "indigo" and "purple" give NSColor.Purple.
		/// </summary>
		private static readonly Dictionary<string, NSColor> Colors = new Dictionary<string, NSColor>()
		{
			{ "red", NSColor.Red },
			{ "orange", NSColor.Orange },
			{ "yellow", NSColor.Yellow },
			{ "green", NSColor.Green },
			{ "blue", NSColor.Blue },
			{ "indigo", NSColor.Purple },
			{ "purple", NSColor.Purple },
		};

	#endregion Fields


	#region Protected fields

		protected NSView View;
		protected NSButton Checkbox;

		protected NSTextField Label, CountLabel;
		protected int ItemCount;
		protected bool? IsSelected; // null means mixed state
		protected NSColor BoxColor;
		protected string BoxTooltip;
		protected bool IsEnabled;

		private ScrollPanelVM<Term> ParentPanel;
		private string LabelText;

	#endregion Protected fields


	#region Public properties

		public ScrollPanelVM<Term> Parent { set => ParentPanel = value; }

	#endregion Public properties


	#region Protected properties

		/// <summary>
		/// While the selection is mixed, the label's own font size is used; otherwise the term's
		/// FontSize is used.
		/// </summary>
		protected float FontSize => Selected == null
			? (float)Label.Font.PointSize : ((Term)Value).FontSize;

	#endregion Protected properties


	#region Public properties

		public bool AllowPaging => true;

		public bool UIUpdateNeeded => ((XPadding != (View as NSDMBox).ContentViewMargins.Width / 2) ||
			(YPadding != (View as NSDMBox).ContentViewMargins.Height / 2) ||
			(YMargin != View.AT(NSLayoutAttribute.Bottom) - ((View as NSDMBox).TitleFont.Ascender * 3 / 4)) ||
			(ItemHeight != View.Frame.Height) ||
			(LabelHeight !=
				System.Math.Max(new NSAttributedString(((Term)Value).Text,
				(Label.AttributedStringValue as NSMutableAttributedString)?.WithSmallCaps(FontSize,
				((Term)Value).CapitalizationFlags)).Size.Height, FontSize)) ||
			(CheckboxSize != Checkbox.Bounds.Height) ||
			(CountLabelSize != View.Frame.Height - (View as NSDMBox).TitleFont.Ascender) ||
			(CountLabelFontSize !=
				(Label.AttributedStringValue as NSMutableAttributedString)?.WithSmallCaps(FontSize,
				((Term)Value).CapitalizationFlags).GetFontSize(0)));


		protected float XPadding => (float)((View as NSDMBox).ContentViewMargins.Width / 2);
		protected float YPadding => (float)((View as NSDMBox).ContentViewMargins.Height / 2);
		/// <summary>
		/// Bottom edge of the box minus three quarters of the title font's ascender. For example, a
		/// bottom of 100 and an ascender of 12 give 91.
		/// </summary>
		protected float YMargin => (float)(View.AT(NSLayoutAttribute.Bottom) -
			((View as NSDMBox).TitleFont.Ascender * 3 / 4));

		protected float ItemHeight => (float)View.Frame.Height;
		/// <summary>
		/// The label is at least one font size tall. Text measured at 14 points with a FontSize of
		/// 16 gives 16.
		/// </summary>
		protected float LabelHeight =>
			(float)System.Math.Max(new NSAttributedString(((Term)Value).Text,
				(Label.AttributedStringValue as NSMutableAttributedString)?.WithSmallCaps(FontSize,
				((Term)Value).CapitalizationFlags)).Size.Height, FontSize);

		protected float CheckboxSize => (float)Checkbox.Bounds.Height;
		/// <summary>
		/// Box height less the title font's ascender.
		/// </summary>
		protected float CountLabelSize => (float)(View.Frame.Height - (View as NSDMBox).TitleFont.Ascender);
		/// <summary>
		/// Font size of the first character of the small-caps label string.
		/// </summary>
		protected float CountLabelFontSize =>
			(Label.AttributedStringValue as NSMutableAttributedString)?.WithSmallCaps(FontSize,
				((Term)Value).CapitalizationFlags).GetFontSize(0);


		public override object Control => View;
		/// <summary>
		/// The setter discards its value; the text always comes from the label.
		/// </summary>
		public override string Text { get => Label?.StringValue; set { } }

		public override int Count { get => ItemCount; set => ItemCount = value; }

		public override bool? Selected
		{
			get => IsSelected;
		}

		public override bool? SilentSelected
		{
			set
			{
				IsSelected = value;

				// Checkbox, markup and layout update only when the checkbox state differs from the
				// new value, so repeating the same selection leaves the UI alone.
				if (Checkbox.IntegerValue != value.ToState())
				{
					Checkbox.IntegerValue = value.ToState();
					(Label.AttributedStringValue as NSMutableAttributedString)?.WithSmallCaps(FontSize,
						((Term)Value).CapitalizationFlags).ApplyMarkupAsBlue();
					UpdateUI(silently: true);
				}

				// In the mixed state the tooltip goes on the label and the box's tooltip is
				// cleared; any other state does the reverse.
				Label.ToolTip = value == null ? BoxTooltip : "";
				View.ToolTip = value == null ? "" : BoxTooltip;
			}
		}

		/// <summary>
		/// The text is kept in BoxTooltip so a later SilentSelected can move it between label and
		/// box. It is placed by the same rule, using the stored selection.
		/// </summary>
		public override string ToolTip
		{
			set
			{
				BoxTooltip = value;

				Label.ToolTip = IsSelected == null ? BoxTooltip : "";
				View.ToolTip = IsSelected == null ? "" : BoxTooltip;
			}
		}

		public override string Background
		{
			set
			{
				// Unknown names fall back to SelectedTextBackground. The colour is applied at once
				// only when the box is selected; otherwise it is just stored.
				BoxColor = Colors.ContainsKey(value) ? Colors[value] : NSColor.SelectedTextBackground;

				if (IsSelected == true)
					View.FillColor = BoxColor;
			}
		}

		public override bool Enabled
		{
			set
			{
				IsEnabled = value;

				// Enabling clears the fill, and disabling fills with SelectedTextBackground,
				// replacing any box colour that was set.
				View.FillColor = value ? NSColor.Clear : NSColor.SelectedTextBackground;
				Checkbox.Enabled = value;
				Label.Enabled = value;
			}
		}


		public int LogicalHeight { get => 1; }

		public int ViewHeight { get => (int)View.Frame.Height; }
		public Term SortValue { get => (Term)Value; }

	#endregion Public properties


	#region Public methods

		public override void Init()
		{
			base.Init();

			View.SubviewsAreFlipped = true;

			(View as NSDMBox).ContentView.Subviews[0].SubviewsAreFlipped = true;

			// With tri-state enabled on the parent panel the checkbox starts Off, otherwise On.
			Checkbox.State = ParentPanel.TriStateEnabled
				? NSCellStateValue.Off : NSCellStateValue.On;
		}

		public void UpdateView()
		{
			// The background comes from the grandparent panel by feature type: suggestions, cue
			// cards, and a tertiary colour for every other type. The grandparent must be a
			// MultiPanelVM<Term> or the cast throws.
			View.BackgroundColor = Feature.Type switch
			{
				FeatureType.Suggestion => ((MultiPanelVM<Term>)ParentPanel.Parent).ElementColor,
				FeatureType.CueCard => ((MultiPanelVM<Term>)ParentPanel.Parent).SecondaryElementColor,
				_ => ((MultiPanelVM<Term>)ParentPanel.Parent).TertiaryElementColor
			};

			// The box spans the panel's width and takes the term's calculated height. The inner
			// content view is then given the same frame.
			View.Frame = new CoreGraphics.CGRect ( 0, 0, ParentPanel.Frame.Width, ((Term)Value).CalculatedViewHeight);
			(View as NSDMBox).LabelOffset = 0;
			(View as NSDMBox).ContentView.Subviews[0].Frame = View.Frame;

			Checkbox.Hidden = !((Term)Value).CheckboxExists;

			Label.StringValue = ((Term)Value).Title;
			Label.SizeToFit();
			// Centres the label vertically. A 40-point box with a 16-point label puts it at y 12.
			Label.Frame = new CoreGraphics.CGRect(Label.Frame.X, (View.Frame.Height / 2) - (Label.Bounds.Height / 2),
				Label.Bounds.Width, Label.Bounds.Height);
		}

	#endregion Public methods


	#region Constructors

		public MultiTermBoxVM()
		{
		}

	#endregion Constructors


	#region Event handlers

		private void checkbox_Click(object s, EventArgs e)
		{
			// Mixed is reachable only when both the panel and the term allow tri-state.
			Checkbox.State = Checkbox.State.ToNextState(
				ParentPanel.TriStateEnabled && ((Term)Value).TriState);
			// Any settled on or off state also sends Escape to the main window.
			if (Checkbox.State != NSCellStateValue.Mixed)
				AppManager.GUI.Escape(AppManager.MainWindow);
		}

	#endregion Event handlers

	}

}
