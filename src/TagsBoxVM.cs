/*
 * Builds the tags box for one term and label pair inside a ScrollPanelVM. It shows a header button
 * with a delete button, then rows for tag references whose titles match the client's search
 * phrase. Refresh computes the header colour, text and tooltip, calls UpdateView, and chooses a
 * height from the client state and the flags that UpdateView set. It then either styles the
 * parent's title, when neither ID is set, or builds the header buttons. UpdateView positions
 * existing rows and, when both IDs are set, builds one status view for progress, server error or
 * matching references, guarded by _resize* flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Foundation;
using ColorMine.ColorSpaces;
using AppKit;
using ColorMine.ColorSpaces.Conversions;
using System.Linq;
using CoreGraphics;
using System.Runtime.CompilerServices;
using EldaTro.Shared;

namespace EldaTro
{
	public partial class TagsBoxVM : EldaTro.Shared.TagsBoxVM, IFlowItem<string>
	{
		/// <summary>
		/// Replaced by each status helper; Control, ViewHeight and Refresh all read it.
		/// </summary>
		protected NSView View;
		protected List<TermUIItemVM> Items;

		/// <summary>
		/// The number of reference rows built by the last AddTermItem; paging needs it above zero.
		/// </summary>
		protected int ItemCount;
		/// <summary>
		/// Null until the first Refresh, then true only when both TermID and LabelID are -1; the
		/// checks treat null as false.
		/// </summary>
		protected bool? IsSelected;
		protected NSColor BoxColor;
		protected string BoxText;
		protected string BoxTooltip;

		protected NSButton LabelButton;
		protected NSButton DeleteButton;

		private ScrollPanelVM<string> _parent;
		/// <summary>
		/// Moves the DoPage and Clicked subscriptions from the old panel to the new one; a null
		/// value throws.
		/// </summary>
		public ScrollPanelVM<string> Parent { [MethodImpl(MethodImplOptions.AggressiveInlining)] set { if (_parent != null) { _parent.DoPage -= _Parent_DoPage; _parent.Clicked -= _Parent_Click; } _parent = value; _parent.DoPage += _Parent_DoPage; _parent.Clicked += _Parent_Click; } }
		public bool AllowPaging { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return ItemCount > 0 && _hasTermReferences; } }

		/// <summary>
		/// Pages only when both IDs are set: a sender equal to LabelID asks Term.RelatedTags for
		/// this box, and any other ID becomes a hover.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] void _Parent_DoPage(object s, EventArgs e) { if (TermID != -1 && LabelID != -1) { var id = s as int?; var x = id.HasValue ? id.Value : -1; if (LabelID == x) Term.RelatedTags(this); else OnHover(x); } }
		/// <summary>
		/// A click on the parent packs the box when a label is set, then clears the hover.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] void _Parent_Click(object s, EventArgs e) { if (LabelID != -1) Pack(); OnHover(-1); }

		#region sizing

		protected float FontSize { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.FontSize; } }
		protected float XPadding { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.VM.XPadding; } }
		protected float YPadding { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.VM.YPadding; } }
		protected float YMargin { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.VM.YMargin; } }
		protected float ItemHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ToolSize; } }
		protected float LabelHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ToolSize; } }
		protected float SmallButtonHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ButtonSize * .75f; } }
		protected float DeleteButtonSize { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ButtonSize; } }
		protected float IconButtonSize { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ButtonSize; } }
		protected float ProgressSize { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ButtonSize; } }
		protected float ErrorHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ToolSize * 1.5f; } }
		protected float HeightWithProgress { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return SmallButtonHeight + YMargin + ProgressSize + YMargin; } }
		protected float HeightWithServerError { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return SmallButtonHeight + YMargin + ErrorHeight + YMargin; } }
		/// <summary>
		/// For example, SmallButtonHeight 15, YMargin 4, ItemHeight 20, half packed spacing 3,
		/// YPadding 4 and two or more items give 15+4+20+3+4+3+20+4 = 73; a single item drops the
		/// second 20.
		/// </summary>
		protected float HeightWithTermRefs { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return SmallButtonHeight + YMargin + ItemHeight + Metrics.PackedSpacedLocalYHalf + YPadding + Metrics.PackedSpacedLocalYHalf + (ItemCount == 1 ? 0 : ItemHeight) + YMargin; } }

		public override object Control { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return View; } }
		/// <summary>
		/// One, two or three leading spaces separate the three cases: no label and not selected,
		/// the client matching the label's tags, and the rest.
		/// </summary>
		public string SortValue { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return LabelID == -1 && !IsSelected.GetValueOrDefault() ? " " + Term.ID : Client.Instance.MatchesTags(LabelID) ? "  " + BoxText : "   " + BoxText; } }
		/// <summary>
		/// Both heights add an item row when a label is set and the box is not selected; ViewHeight
		/// also adds View's preferred height at width 1000.
		/// </summary>
		public int ViewHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return LabelID != -1 && !IsSelected.GetValueOrDefault() ? (int)(SmallButtonHeight + YMargin + ItemHeight + View.PrefHeight(1000)) : (int)(SmallButtonHeight + YMargin + View.PrefHeight(1000)); } }
		public int LogicalHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return LabelID != -1 && !IsSelected.GetValueOrDefault() ? (int)(SmallButtonHeight + YMargin + ItemHeight) : (int)(SmallButtonHeight + YMargin); } }

		#endregion

		#region view

		[MethodImpl(MethodImplOptions.AggressiveInlining)] public void UpdateView()
		{
			// The header buttons are pinned YMargin from the top and keep their x and size.
			if (LabelButton != null) LabelButton.Frame = new CGRect(LabelButton.Frame.X, YMargin, LabelButton.Frame.Width, LabelButton.Frame.Height);
			if (DeleteButton != null) DeleteButton.Frame = new CGRect(DeleteButton.Frame.X, YMargin, DeleteButton.Frame.Width, DeleteButton.Frame.Height);

			// Rows start below the header: two margins plus the small button height.
			var y = YMargin * 2 + SmallButtonHeight;
			if (Items != null) foreach (var item in Items)
			{
				item.OuterBox.WantsLayer = true;
				item.OuterBox.Frame = new CGRect(XPadding, y, _parent.View.Frame.Width - XPadding, ItemHeight);
				item.OuterBox.Layer.CornerRadius = YMargin;
				item.Label.Font = Styles.Fonts.UISansSerif(Styles.UIStates.FontSize);
				item.Label.StringValue = item.Term.Title;
				item.Label.Tag = item.Term.ID;
				item.Label.ToolTip = "Click to merge term file to this one\nRight-click to delete term file";
				// Highlighting here depends only on the box not being selected, and a null
				// IsSelected also highlights.
				if (IsSelected != true)
				{
					var ids = Styles.Static.TermOuterViewIDHighlightColors.Keys.ToArray();
					// A matching row takes the colour under the map's first key, and that entry is
					// removed.
					if (ids.Contains((int)item.Label.Tag))
					{
						item.OuterBox.Layer.BackgroundColor = Styles.Static.TermOuterViewIDHighlightColors[ids[0]].CGColor;
						Styles.Static.TermOuterViewIDHighlightColors.Remove(ids[0]);
					}

					else
					{
						// Otherwise a highlight colour is derived from TermID and stored under
						// TermID.
						var labelColor = Styles.Colors.HSLUIString(TermID);
						var hsl = new Hsl
						{
							H = labelColor.H,
							S = labelColor.S,
							L = Styles.Colors.HighlightLightness
						};
						Styles.Static.TermOuterViewIDHighlightColors[TermID] = hsl.ToNSColor();
						item.OuterBox.Layer.BackgroundColor = hsl.ToNSColor().CGColor;
					}
				}
				else
				{
					item.OuterBox.Layer.BackgroundColor = Meta.Active.TermsUI.Colors[item.Term.ID].CGColor;
				}
				y += ItemHeight;
			}

			// Status views are built only when a term and a label are both set, with progress
			// checked first, then error, then references.
			if (TermID != -1 && LabelID != -1)
			{
				if (!Client.Instance.HasSentQuery)
				{
					if (!_resizeProgress)
					{
						AddContactingServerView(ref y);
						PrevView?.RemoveFromSuperview();
					}
					_hasProgress = true;
					_resizeProgress = true;
				}
				else if (Client.Instance.ErrorMessage.Length > 0)
				{
					if (!_resizeServerError)
					{
						AddServerErrorView(ref y);
						PrevView?.RemoveFromSuperview();
					}
					_hasProgress = false;
					_hasServerError = true;
					_resizeServerError = true;
				}
				else
				{
					if (!_resizeTermRefs)
					{
						// References are built once per state; _hasTermReferences follows
						// ItemCount, which AddTermItem sets at its end.
						AddTermItem(ref y, TermID);
						PrevView?.RemoveFromSuperview();
						_hasProgress = false;
						_hasServerError = false;
						_hasTermReferences = ItemCount > 0;
						_resizeTermRefs = true;
					}
				}
			}
			else
			{
				// Clearing either ID resets the reference rebuild flag, so a new pair rebuilds;
				// the progress and error rebuild flags are kept.
				_hasProgress = false;
				_hasServerError = false;
				_hasTermReferences = false;
				_resizeTermRefs = false;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected void AddContactingServerView(ref float y)
		{
			// A plain view ProgressSize high at y, holding the spinner at the padding and a label
			// that starts 31 points in.
			View = new NSView(new CGRect(0, y, Styles.UIStates.PanelWidth, ProgressSize));

			var Spinner = new NSProgressIndicator(new CGRect(10, 10, 50, 50)) { Style = NSProgressIndicatorStyle.Spinning }.UI();
			Spinner.Frame = new CGRect(XPadding, 0, ItemHeight, ItemHeight);
			Spinner.StartAnimation(null);
			View.AddSubview(Spinner);

			var Label = new NSTextField(new CGRect(31, 0, Styles.UIStates.PanelWidth - 31, ProgressSize)) { BackgroundColor = NSColor.White, Alignment = NSTextAlignment.Left, StringValue = "Querying server for results..." }.UI();
			View.AddSubview(Label);

			// y advances by the progress height only.
			y += ProgressSize;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected void AddServerErrorView(ref float y)
		{
			View = new NSView(new CGRect(0, y, Styles.UIStates.PanelWidth, ErrorHeight));

			var FontSize = Styles.UIStates.FontSize;
			// The label starts YMargin down inside an ErrorHeight view, and y advances by both
			// amounts.
			var Label = new NSTextField(new CGRect(10, YMargin, Styles.UIStates.PanelWidth - 10, ErrorHeight)) { Font = NSFont.SystemFontOfSize(FontSize), BackgroundColor = NSColor.White, Alignment = NSTextAlignment.Left, StringValue = $"Server error:\n{Client.Instance.ErrorMessage}" }.UI();
			View.AddSubview(Label);

			y += ErrorHeight + YMargin;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected void AddTermItem(ref float y, int termID)
		{
			var split = new Separator(termID);

			Items = new List<TermUIItemVM>();

			// The phrase is split into tags and normalised with SafeTag; a reference is kept only
			// when its normalised title is among them. Both queries are lazy until the ToList
			// below.
			var searchTags = Metrics.Tags(Client.Instance.Phrase).Select(x => Metrics.SafeTag(x));
			var filteredTermRefs = Results.Tags[termID].Where(x => searchTags.Contains(Metrics.SafeTag(x.Title)));

			// The number of matching references, used in the tooltip.
			var taggedResultCount = filteredTermRefs.ToArray().Count();

			var i = 0;
			var breaker = -1f;
			// Each matching reference maps to its own ID when it follows split.Last, otherwise to
			// split.Last; the list is a single -1 only when the term has no tag entry.
			var termIds = Results.Tags.ContainsKey(termID) ? filteredTermRefs.Select(x => split.Relationship(split.Last, x.ID) == Separator.Relationships.Before ? x.ID : split.Last).ToList() : new List<int> { -1 };
			// Sorts by split weight and then by split order of the ID; ToList fixes this order, so
			// later counts and enumeration use one list.
			filteredTermRefs = filteredTermRefs.OrderByDescending(t => split.Weight(termIds.ElementAt(i))).ThenBy(x => split.Order(x.ID)).ToList();
			foreach (var tag in filteredTermRefs)
			{
				// References with ID -1 are skipped and do not count toward i.
				if (tag.ID == -1) continue;

				// Single needs exactly one logical term with this ID; none or several throws.
				var term = LogicalTerms.Terms.Single(t => t.ID == tag.ID);
				// The gaps mirror the suggestion box but use the packed half spacing instead of
				// the separator height.
				if (term.ID == termID && split.Relationship(split.Left, split.Right) == Separator.Relationships.Before) { y += LabelHeight + YPadding + Metrics.PackedSpacedLocalYHalf + YPadding; }
				if (breaker == -1 && split.Relationship(split.Left, tag.ID) == Separator.Relationships.Before) { y += Metrics.PackedSpacedLocalYHalf + YPadding; breaker = 0; }

				var _OuterBox = new NSView
				{
					Frame = new CGRect(0, y, Styles.UIStates.PanelWidth, LabelHeight),
					AutoresizesSubviews = true,
					Tag = term.ID
				};

				var _Label = new NSDMTextField("Label")
				{
					Tag = term.ID,
					Title = term.Title,
					Bordered = false,
					Alignment = NSTextAlignment.Left,
					Alpha = 1,
					Editable = false,
					BackgroundColor = NSColor.White,
					RefusesFirstResponder = false,
					Font = Styles.Fonts.UISansSerif(Styles.UIStates.FontSize),
					State = NSCellStateValue.On,
					ToolTip = "Merge term file to this one",
				}.UI();

				_Label.SizeToFit();
				// Labels wider than the panel less the padding keep their fitted width; narrower
				// ones stretch to the parent view's width less the padding.
				if (_Label.Frame.Width > Styles.UIStates.PanelWidth - XPadding) _Label.Frame = new CGRect(XPadding, y, _Label.Frame.Width, LabelHeight);
				else _Label.Frame = new CGRect(XPadding, y, _parent.View.Frame.Width - XPadding, LabelHeight);
				_OuterBox.AddSubview(_Label);

				y += LabelHeight;
				Items.Add(new TermUIItemVM { OuterBox = _OuterBox, Label = _Label, Term = term });

				split.UpdateLast(term.ID);
				// The separator closes at the last index or at the row whose ID equals
				// split.Right.
				if (breaker == 0 && i == filteredTermRefs.Count() - 1) breaker = 1;
				if (breaker == 0 && tag.ID == split.Right) breaker = 1;
				i++;
				// The tooltip is set once, on the first built row; for example, 1 gives "Tagged in
				// 1 summary" and 3 gives "Tagged in 3 summaries".
				if (i == 1) _Tooltip = $"Tagged in {taggedResultCount} summar{(taggedResultCount == 1 ? "y" : "ies")}";
			}

			// && binds tighter than ||, so the separator is posted when there is exactly one term
			// ID and X is -1, or whenever no separator was opened.
			if (termIds.Count == 1 && split.X == -1 || breaker == -1) { y += Metrics.PackedSpacedLocalYHalf + YPadding; split.Post(y, this); }
			else if (breaker == 1 && split.X == split.Lasts) { y += YPadding + LabelHeight + YPadding; split.Post(y, this); }
			else if (breaker == 1 && split.X != split.Lasts) y += YPadding;

			// ItemCount counts only the rows that were built.
			ItemCount = i;
		}

		public override void Refresh(int? changedTermID = null)
		{
			Items = null;

			// ElementAt takes the TermID-th colour by position in the map, not by key.
			BoxColor = TermsUI.ColorsUI.ElementAt(TermID).Value;
			BoxText = Term.Title;
			// Counts the label's summaries; for example, 2 gives "Tagged in 2 summaries".
			BoxTooltip = $"Tagged in {Label.TermRefs.TermTags[LabelID].Summaries.Count} summar{(Label.TermRefs.TermTags[LabelID].Summaries.Count == 1 ? "y" : "ies")}";

			UpdateView();
			float y;
			// The reference height is used when both IDs are set and the client has an error, has
			// not queried yet, or none of this term's tags match the phrase. It is also used when
			// a label is set and any status flag is on. Otherwise a packed build height is used if
			// the scroll view's document already has subviews, or else the style's start height.
			if ((TermID != -1 && LabelID != -1) &&
				(Client.Instance.ErrorMessage.Length > 0 || !Client.Instance.HasSentQuery || (
				Results.Tags.TryGetValue(TermID, out var tags) && !tags.Any(x =>
				Metrics.Tags(Client.Instance.Phrase).Any(t => Metrics.SafeTag(x.Title) == Metrics.SafeTag(t))))))
				y = HeightWithTermRefs;
			else if (LabelID != -1 && (_hasTermReferences || _hasProgress || _hasServerError))
				y = HeightWithTermRefs;
			else if (_parent.Parent.ScrollView.DocumentView.Subviews.Length > 0)
				y = SmallButtonHeight + Metrics.PackedBuildH + YMargin;
			else y = Styles.VM.Start1;

			// Set after UpdateView and the height checks, so those see the previous refresh's
			// value.
			IsSelected = TermID == -1 && LabelID == -1;
			// A half-transparent separator box whose height covers the header, both margins and y.
			var _Box = new NSBox
			{
				Frame = new CGRect(0, 0, Styles.UIStates.PanelWidth, SmallButtonHeight + YMargin + y + YMargin),
				Title = BoxText,
				TitlePosition = NSTitlePosition.NoTitle,
				BoxType = NSBoxType.NSBoxSeparator,
				BorderColor = NSColor.ControlLightHighlight,
				AlphaValue = .5f
			};
			// Cleared after UpdateView used it, so each refresh starts with no stored highlight
			// colours.
			Styles.Static.TermOuterViewIDHighlightColors.Clear();
			// A box with neither ID restyles the parent's title; otherwise it builds the header
			// buttons.
			if (IsSelected.GetValueOrDefault()) ColorText();
			else ColorBox();
			View.AddSubview(_Box);
		}

		#region inner item

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected void ColorBox()
		{
			// The header button is built and wired only once; later calls re-add and restyle it.
			if (LabelButton == null)
			{
				// On first build BoxText becomes an item number and summary count; for example,
				// item 4 with one summary gives "  #4 | 1 summary".
				BoxText = $"  #{Item.ID} | {Label.TermRefs.TermTags[TermID].Count} " + $"summar{(Label.TermRefs.TermTags[TermID].Count == 1 ? "y" : "ies")}";
				LabelButton = new NSDMButton(new CGRect(0, YMargin, Styles.UIStates.PanelWidth, Styles.UIStates.ToolSize))
				{
					ToolTip = TermTitle,
					Tag = TermID,
					Bordered = false,
					Highlighted = false,
					StringValue = "",
					State = NSCellStateValue.Off
				}.UI();
				// These handlers are attached only when the button is first built, so they never
				// stack up.
				LabelButton.Activated += delegate { Merge(); };
				((NSDMButton)LabelButton).Entered += delegate { OnHover(TermID); };
				((NSDMButton)LabelButton).Exited += delegate { OnHover(); };
			}

			View.AddSubview(LabelButton);
			LabelButton.Title = BoxText;
			LabelButton.Font = Styles.Fonts.UISansSerif(Styles.UIStates.FontSize);
			LabelButton.Cell.BackgroundColor = BoxColor;
			// The tooltip and border show only when IsPlural is set; otherwise the tooltip is
			// empty and the border is clear with zero width.
			LabelButton.ToolTip = !IsPlural ? "" : BoxTooltip;
			LabelButton.Layer.BorderColor = !IsPlural ? NSColor.Clear.CGColor : Styles.Colors.HSLUIString(TermID).ToNSColor().CGColor;
			LabelButton.Layer.BorderWidth = !IsPlural ? 0 : Styles.Static.MergeBorderWidth;
			LabelButton.Layer.CornerRadius = YMargin;

			// rect's width, half the small button height, sizes the delete button and the space
			// kept beside the label; its x keeps the button off-panel until the repositioning at
			// the end of this method.
			var rect = new CGRect(Styles.UIStates.PanelWidth * 2.5f, YMargin, SmallButtonHeight / 2, SmallButtonHeight / 2);
			if (DeleteButton == null)
			{
				var tooltip = $"{TermTitle}\nDelete this term file from disk";
				DeleteButton = new NSDMButton(rect)
				{
					Bordered = false,
					AutoresizesSubviews = true,
					ImagePosition = NSCellImagePosition.ImageOverlaps,
					Image = NSImage.ImageNamed("remove_hover"),
					AlternateImage = NSImage.ImageNamed("remove_hover"),
					AlphaValue = .75f,
					Transparent = true,
					ImageScaling = NSImageScale.ProportionallyDown,
					Alignment = NSTextAlignment.Center,
					LineBreakMode = NSLineBreakMode.Clipping,
					BezelStyle = NSBezelStyle.SmallSquare,
					ToolTip = tooltip,
					Title = ""
				}.UI();

				// Hovering shows the remove_hover image, leaving restores remove, and clicking
				// removes the term.
				DeleteButton.ToolTip = tooltip;
				((NSDMButton)DeleteButton).Entered += delegate { DeleteButton.Image = NSImage.ImageNamed("remove_hover"); };
				((NSDMButton)DeleteButton).Exited += delegate { DeleteButton.Image = NSImage.ImageNamed("remove"); };
				DeleteButton.Activated += delegate { Term.Remove(); };
			}

			View.AddSubview(DeleteButton);
			DeleteButton.Title = "";
			LabelButton.SizeToFit();
			// The label width is measured with a light system font at the UI size, not with the
			// button's own font.
			var boxSize = new NSString(BoxText).StringSize(new NSStringAttributes { Font = NSFont.SystemFontOfSize(Styles.UIStates.FontSize, NSFontWeight.Light) });
			// When View has a width, the label and delete icon are centred together in the
			// parent's scroll view; for example, width 300, text 100 and rect 10 give x 150-50-5 =
			// 95 and width 110.
			if (View.Frame.Width > 0) LabelButton.Frame = new CGRect(_parent.Parent.ScrollView.Frame.Width / 2 - boxSize.Width / 2 - rect.Width / 2, LabelButton.Frame.Y, boxSize.Width + rect.Width, SmallButtonHeight);
			else LabelButton.Frame = new CGRect((Styles.UIStates.PanelWidth - XPadding) / 2 - boxSize.Width / 2, rect.Y, boxSize.Width + rect.Width, SmallButtonHeight);
			// The delete button sits just left of the label button, one point lower and two points
			// shorter.
			DeleteButton.Frame = new CGRect(LabelButton.Frame.X - rect.Width, LabelButton.Frame.Y + 1, SmallButtonHeight / 2, SmallButtonHeight / 2 - 2);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected void ColorText()
		{
			var ForegroundColor = Styles.Colors.BoxText(TermID).ToNSColor();
			// Styles the whole title with an ultralight font, 1.25 kerning, the term-derived
			// colour and a centred paragraph.
			var att = new NSMutableAttributedString(Title);
			var range = new NSRange(0, Title.Length);
			att.AddAttribute(NSStringAttributeKey.Font, NSFont.SystemFontOfSize(Styles.UIStates.FontSize, NSFontWeight.UltraLight), range);
			att.AddAttribute(NSStringAttributeKey.KerningAdjustment, NSNumber.FromNFloat(1.25f), range);
			att.AddAttribute(NSStringAttributeKey.ForegroundColor, ForegroundColor, range);
			var para = new NSMutableParagraphStyle { Alignment = NSTextAlignment.Center, LineSpacing = Layout.TitleLineSpacing };
			att.AddAttribute(NSStringAttributeKey.ParagraphStyle, para, range);

			// The parent title is editable only while its attributed value is set, then locked
			// again.
			_parent.Title.Editable = true;
			_parent.Title._NSTextField.AttributedStringValue = att;
			_parent.Title.Editable = false;
			Shared.Labels.Title.Color(TermID);
		}

		#endregion

		#endregion
	}
}
