/*
 * Builds the suggestion panel for one term as a vertical stack of AppKit views inside a
 * ScrollPanelVM. Refresh clears Items, calls UpdateView, and then takes a height from the flags
 * that UpdateView set: progress, server error, suggestions or none. UpdateView lays out existing
 * rows, clears the rebuild flags when the client's phrase or fetch time changed, and builds the
 * status view for the client's current state. A running y offset is passed by ref through the
 * Create and Add helpers. The _resize* flags stop a state's view from being rebuilt until a new
 * query arrives or TermID becomes -1.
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
using EldaTro.Shared;
using System.Runtime.CompilerServices;

namespace EldaTro
{
	public partial class SuggestBoxVM : EldaTro.Shared.SuggestBoxVM, IFlowItem<string>
	{
		/// <summary>
		/// Replaced by each Create helper; ViewHeight reads its preferred height, so one helper
		/// must have run first.
		/// </summary>
		protected NSView View;
		/// <summary>
		/// Refresh sets this to null before calling UpdateView, so within a refresh the layout loop
		/// sees no rows; only AddSuggestionItems refills it.
		/// </summary>
		protected List<TermUIItemVM> Items;

		protected NSButton Icon;
		protected NSTextField Label;
		protected NSButton DeleteButton;
		protected NSBox Separator;
		protected NSTextField Phrase;

		private ScrollPanelVM<string> _parent;
		/// <summary>
		/// Unhooks DoPage and Clicked from the previous panel before hooking the new one, so
		/// swapping panels leaves no old subscriptions; a null value throws at the += step.
		/// </summary>
		public ScrollPanelVM<string> Parent { [MethodImpl(MethodImplOptions.AggressiveInlining)] set { if (_parent != null) { _parent.DoPage -= _Parent_DoPage; _parent.Clicked -= _Parent_Click; } _parent = value; _parent.DoPage += _Parent_DoPage; _parent.Clicked += _Parent_Click; } }
		/// <summary>
		/// This box reports that it never allows paging.
		/// </summary>
		public bool AllowPaging { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return false; } }

		/// <summary>
		/// Does nothing until suggestions are shown. The sender is read as a boxed int ID, with -1
		/// for anything else. For example, with _termID 7 a sender of 7 calls Term.Related for this
		/// box, and a sender of 3 hovers term 3.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] void _Parent_DoPage(object s, EventArgs e) { if (_hasSuggestions) { var id = s as int?; var x = id.HasValue ? id.Value : -1; if (_termID == x) Term.Related(this); else OnHover(x); } }
		/// <summary>
		/// Any click on the parent panel clears the hover by passing -1.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] void _Parent_Click(object s, EventArgs e) { OnHover(-1); }

		#region sizing

		/// <summary>
		/// Horizontal padding here is twice the shared style value, while TagsBoxVM uses the value
		/// once.
		/// </summary>
		protected float XPadding { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.VM.XPadding * 2; } }
		protected float YPadding { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.VM.YPadding; } }
		protected float YMargin { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.VM.YMargin; } }
		protected float ItemHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ToolSize; } }
		protected float LabelHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ToolSize; } }
		protected float PhraseHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.SubTitleHeight; } }
		protected float SeparatorHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.SeparatorHeight; } }
		protected float DeleteButtonSize { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ButtonSize; } }
		protected float IconButtonSize { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ButtonSize; } }
		protected float SmallButtonHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ButtonSize * .75f; } }
		protected float ColorBoxSize { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ButtonSize / 3; } }
		protected float ErrorHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ToolSize * 1.5f; } }
		protected float NoneFoundHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Styles.UIStates.ToolSize * 1.5f; } }
		/// <summary>
		/// Measured from the Phrase field currently built, so Phrase must be set by a Create helper
		/// before this is read.
		/// </summary>
		protected float PhraseSectionHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Phrase.OptimumHeight(); } }
		/// <summary>
		/// Progress and server-error heights share one formula: an error-sized row, padding, the
		/// phrase section, padding.
		/// </summary>
		protected float HeightWithProgress { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return ErrorHeight + YPadding + PhraseSectionHeight + YPadding; } }
		protected float HeightWithServerError { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return ErrorHeight + YPadding + PhraseSectionHeight + YPadding; } }
		/// <summary>
		/// For example, LabelHeight 20, YPadding 4 and PhraseHeight 16 give NoneFoundHeight 30 and
		/// a total of 20+4+30+4+16+4 = 78.
		/// </summary>
		protected float HeightWithoutSuggestions { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return LabelHeight + YPadding + NoneFoundHeight + YPadding + PhraseHeight + YPadding; } }
		/// <summary>
		/// The height chosen by the last Refresh, truncated to int; ViewHeight adds the status
		/// box's preferred height at width 1000.
		/// </summary>
		public int LogicalHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (int)_lastHeight; } }
		public int ViewHeight { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (int)(_lastHeight + View.PrefHeight(1000)); } }

		#endregion

		#region view

		[MethodImpl(MethodImplOptions.AggressiveInlining)] public void UpdateView()
		{
			// Label.Tag is read only when TermID is not -1, so a Label built by an earlier call
			// must exist then; the result is true when that tag is a key in the shared highlight
			// map.
			bool isHiglighted = TermID == -1 ? false : Styles.Static.TermOuterViewIDHighlightColors.ContainsKey((int)Label.Tag) ? true : false;

			// Rows start half the outer view padding below the top.
			var y = ((float)Layout.Instance.OuterViewPadding)/2;
			if (Items != null) foreach (var item in Items)
			{
				item.OuterBox.WantsLayer = true;
				// Row width follows the parent panel's view less the padding, so _parent must be
				// set before any rows are laid out.
				item.OuterBox.Frame = new CGRect(XPadding, y, _parent.View.Frame.Width - XPadding, ItemHeight);
				item.OuterBox.Layer.CornerRadius = YMargin;
				item.Label.Font = Styles.Fonts.UISansSerif(Styles.UIStates.FontSize);
				item.Label.StringValue = item.Term.Title;
				item.Label.Tag = item.Term.ID;
				item.Label.ToolTip = "Click to merge term file to this one\nRight-click to delete term file";
				item.Label.SetFrameSize(new CGSize(item.OuterBox.Frame.Width, ItemHeight));
				// Highlight colours are used only when no suggestions are shown; otherwise each
				// row takes its term's colour from the active terms map.
				if (isHiglighted && _hasSuggestions == false)
				{
					var ids = Styles.Static.TermOuterViewIDHighlightColors.Keys.ToArray();
					// A row whose ID is in the map takes the colour stored under the map's first
					// key, and that key is then removed, so each matching row uses up one entry.
					if (ids.Contains((int)item.Label.Tag))
					{
						item.OuterBox.Layer.BackgroundColor = Styles.Static.TermOuterViewIDHighlightColors[ids[0]].CGColor;
						Styles.Static.TermOuterViewIDHighlightColors.Remove(ids[0]);
					}
					else
					{
						// Otherwise the colour keeps the hue and saturation derived from this
						// box's TermID, uses the shared highlight lightness, and is stored under
						// TermID for later rows.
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

			// A changed phrase or fetch time counts as a new query, so the error and suggestion
			// views may be rebuilt; the progress flag is cleared only when TermID is -1.
			if (PreviousPhrase != Client.Instance.Phrase || _getTime != Client.Instance.GetTime)
			{
				_resizeServerError = false;
				_resizeSuggestions = false;
				_resizeSuggestionItems = false;
			}
			PreviousPhrase = Client.Instance.Phrase;
			_getTime = Client.Instance.GetTime;

			if (TermID != -1)
			{
				// The states are checked in order: no query sent yet shows progress, a non-empty
				// ErrorMessage shows the error, and anything else shows suggestions.
				if (!Client.Instance.HasSentQuery)
				{
					if (!_resizeProgress)
					{
						// The replacement view is built before PrevView is detached from its
						// superview.
						CreateProgressView(ref y);
						PrevView?.RemoveFromSuperview();
					}
					// The flags stay set even when the view is not rebuilt, so Refresh keeps
					// counting the progress height.
					_hasProgress = true;
					_resizeProgress = true;
				}
				else if (Client.Instance.ErrorMessage.Length > 0)
				{
					if (!_resizeServerError)
					{
						CreateServerErrorView(ref y);
						PrevView?.RemoveFromSuperview();
					}
					_hasProgress = false;
					_hasServerError = true;
					_resizeServerError = true;
				}
				else
				{
					if (!_resizeSuggestions)
					{
						CreateSuggestionsAvailable(ref y);
						PrevView?.RemoveFromSuperview();
						// With no suggestions, the "none found" box replaces the header just built
						// and the progress and error flags are cleared; Refresh then uses
						// HeightWithoutSuggestions unless _hasSuggestions is still set from an
						// earlier call.
						if (Suggestions.Count > 0)
						{
							_hasSuggestions = true;
						}
						else
						{
							CreateNoSuggestionsFound(ref y);
							_hasProgress = false;
							_hasServerError = false;
						}
						_resizeSuggestions = true;
					}

					if (!_resizeSuggestionItems)
					{
						// Remembers where the suggestion list ends; Refresh uses this as the
						// total height when suggestions are shown.
						AddSuggestionItems(ref y, TermID);
						_suggestionHeight = y;
						_resizeSuggestionItems = true;
					}
				}
			}
			else
			{
				// With no term, the state flags and every rebuild flag except the server-error one
				// are cleared, so a new term starts fresh.
				_hasProgress = false;
				_hasServerError = false;
				_hasSuggestions = false;
				_resizeSuggestions = false;
				_resizeProgress = false;
				_resizeSuggestionItems = false;
			}
			return;
		}

		/// <summary>
		/// Builds the spinner, the query text and the phrase field in a separator-style box at y,
		/// then moves y past them.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected void CreateProgressView(ref float y)
		{
			y += YPadding;

			var Spinner = new NSProgressIndicator(new CGRect(10, 10, 50, 50)) { Style = NSProgressIndicatorStyle.Spinning }.UI();
			Spinner.SizeToFit();
			Spinner.Frame = new CGRect(XPadding, y, Spinner.Frame.Width, Spinner.Frame.Height);
			Spinner.StartAnimation(null);


			Label = new NSTextField(new CGRect(XPadding, y, Styles.UIStates.PanelWidth - (XPadding * 2), Spinner.Frame.Height))
			{
				Editable = false,
				Bordered = false,
				Selectable = false,
				BackgroundColor = NSColor.White,
				Alignment = NSTextAlignment.Left,
				AutoresizesSubviews = true,
				StringValue = "Server is being queried for results..."
			}.UI();

			// Centres the label against the spinner; for example, a 32-high spinner and a 20-high
			// label move the label down 6.
			Label.Frame = new CGRect(Label.Frame.X, Label.Frame.Y + ((Spinner.Frame.Height - Label.Frame.Height) / 2), Label.Frame.Width, Label.Frame.Height);
			Phrase = NSDMTextField.Label(Label.Frame.Width, "Search Phrase".T(), Client.Instance.Phrase);
			Phrase.SetFrameOrigin(new CGPoint(XPadding, y + Label.Frame.Height));

			View = new NSBox
			{
				Frame = new CGRect(0, y, Styles.UIStates.PanelWidth, Spinner.Frame.Height + YPadding + PhraseSectionHeight),
				Title = "",
				TitlePosition = NSTitlePosition.NoTitle,
				BoxType = NSBoxType.NSBoxSeparator
			};
			// y advances by fixed label and phrase heights, not by the box height, so the box's
			// extent and the next y can differ.
			y += (float)(Label.Frame.Height + LabelHeight + PhraseHeight + (YPadding * 2));

			View.AddSubview(Spinner);
			View.AddSubview(Label);
			View.AddSubview(Phrase);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected void CreateSuggestionsAvailable(ref float y)
		{
			y += YPadding;
			Label = new NSTextField(new CGRect(XPadding, y, Styles.UIStates.PanelWidth - (XPadding * 2), LabelHeight))
			{
				Editable = false,
				Bordered = false,
				Selectable = false,
				BackgroundColor = NSColor.White,
				Alignment = NSTextAlignment.Left,
				AutoresizesSubviews = true,
				StringValue = "Suggestions available".T()
			}.UI();
			Phrase = NSDMTextField.Label(Label.Frame.Width, "Search Phrase".T(), Client.Instance.Phrase);
			Phrase.SetFrameOrigin(new CGPoint(XPadding, y + Label.Frame.Height));

			View = new NSBox
			{
				Frame = new CGRect(0, y, Styles.UIStates.PanelWidth, Label.Frame.Height + (YPadding * 2) + PhraseSectionHeight),
				Title = "",
				TitlePosition = NSTitlePosition.NoTitle,
				BoxType = NSBoxType.NSBoxSeparator
			};
			// Adds one YMargin more than the progress view before the suggestion rows begin.
			y += (float)(Label.Frame.Height + LabelHeight + PhraseHeight + (YPadding * 2) + YMargin);

			View.AddSubview(Label);
			View.AddSubview(Phrase);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected void AddSuggestionItems(ref float y, int termID)
		{
			Items = new List<TermUIItemVM>();

			// Orders by highest weight first, with ties by ascending ID; for example, (ID 9,
			// weight 5), (ID 2, weight 5), (ID 1, weight 3) gives 2, 9, 1.
			var suggestions = Suggestions
				.OrderByDescending(x => x.Weight).ThenBy(x => x.ID)
				.ToArray();

			// The Separator tracks order relative to termID; its Relationship answers decide where
			// extra gaps go and when it is posted.
			var split = new Separator(termID);
			var i = 0;
			var breaker = -1f;
			for (var a = 0; a < suggestions.Length; a++)
			{
				var suggestion = suggestions[a];
				var term = TermsUI.ByID(suggestion.ID);
				// Suggestions whose term does not exist are skipped, but i still counts them.
				if (term.Exists)
				{
					// When this row is the box's own term and the separator's Left comes before
					// its Right, a label-plus-separator gap is inserted before it.
					if (term.ID == termID && split.Relationship(split.Left, split.Right) == Shared.Separator.Relationships.Before) { y += LabelHeight + YPadding + SeparatorHeight + YPadding; }
					// The first row that follows the separator's Left opens a single separator
					// gap; breaker moves from -1 to 0 so the gap is not added again.
					if (breaker == -1 && split.Relationship(split.Left, term.ID) == Shared.Separator.Relationships.Before) { y += SeparatorHeight + YPadding; breaker = 0; }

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
					// The label is sized to fit and placed at the padding, then stretched to the
					// status Label's width and ItemHeight, so the status Label must already exist.
					_Label.Frame = new CGRect(XPadding, y, _Label.Frame.Width, LabelHeight);
					_Label.SetFrameSize(new CGSize(Label.Frame.Width, ItemHeight));
					_OuterBox.AddSubview(_Label);

					y += LabelHeight;
					Items.Add(new TermUIItemVM { OuterBox = _OuterBox, Label = _Label, Term = term });

					split.UpdateLast(term.ID);
					// breaker becomes 1 once the separator is open and either the last index is
					// reached, counting skipped entries, or the row's ID equals split.Right.
					if (breaker == 0 && i == suggestions.Length - 1) breaker = 1;
					if (breaker == 0 && suggestion.ID == split.Right) breaker = 1;
				}
				i++;
			}

			// If no separator was opened and split.X is -1, a gap is added and the separator is
			// posted at y. If it closed with X equal to Lasts, a label-sized gap comes before
			// posting. Any other closed separator only adds padding.
			if (breaker == -1 && split.X == -1) { y += SeparatorHeight + YPadding; split.Post(y, this); }
			else if (breaker == 1 && split.X == split.Lasts) { y += YPadding + LabelHeight + YPadding; split.Post(y, this); }
			else if (breaker == 1) y += YPadding;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected void CreateNoSuggestionsFound(ref float y)
		{
			// Starts one label height plus padding below y.
			y += LabelHeight + YPadding;
			View = new NSBox
			{
				Frame = new CGRect(0, y, Styles.UIStates.PanelWidth, LabelHeight * 1.5f + PhraseHeight + YMargin),
				Title = "",
				TitlePosition = NSTitlePosition.NoTitle,
				BoxType = NSBoxType.NSBoxSeparator,
			};
			Label = new NSTextField(new CGRect(XPadding, y, Styles.UIStates.PanelWidth - (XPadding * 2), LabelHeight * 1.5f))
			{
				Editable = false,
				Bordered = false,
				Selectable = false,
				BackgroundColor = NSColor.White,
				Alignment = NSTextAlignment.Left,
				AutoresizesSubviews = true,
				StringValue = "No suggestions found".T(),
			}.UI();
			Phrase = NSDMTextField.Label(Label.Frame.Width, "Search Phrase".T(), Client.Instance.Phrase);
			Phrase.SetFrameOrigin(new CGPoint(XPadding, y + Label.Frame.Height));
			// For example, LabelHeight 20, PhraseHeight 16 and YPadding 4 advance y by 30+16+4 =
			// 50 after the first 24.
			y += LabelHeight * 1.5f + PhraseHeight + YPadding;

			View.AddSubview(Label);
			View.AddSubview(Phrase);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected void CreateServerErrorView(ref float y)
		{
			y += YPadding;
			// The text shows the client's error message and the number of result entities.
			Label = new NSTextField(new CGRect(XPadding, y, Styles.UIStates.PanelWidth - (XPadding * 2), ErrorHeight))
			{
				Editable = false,
				Bordered = false,
				Selectable = false,
				BackgroundColor = NSColor.White,
				Alignment = NSTextAlignment.Left,
				AutoresizesSubviews = true,
				StringValue = $"Server Error: {Client.Instance.ErrorMessage} ({Results.Entities.Count})".T(),

				ToolTip = "You can still move this panel..."
			}.UI();
			Phrase = NSDMTextField.Label(Label.Frame.Width, "Search Phrase".T(), Client.Instance.Phrase);
			Phrase.SetFrameOrigin(new CGPoint(XPadding, y + Label.Frame.Height));

			View = new NSBox
			{
				Frame = new CGRect(0, y, Styles.UIStates.PanelWidth, Label.Frame.Height + PhraseHeight + YMargin),
				Title = "",
				TitlePosition = NSTitlePosition.NoTitle,
				BoxType = NSBoxType.NSBoxSeparator
			};
			// y advances by the label height, the phrase height and two paddings.
			y += (float)(Label.Frame.Height + PhraseHeight + (YPadding * 2));

			View.AddSubview(Label);
			View.AddSubview(Phrase);
		}

		public override void Refresh(int? changedTermID = null)
		{
			// Clearing Items first means UpdateView lays out no old rows.
			Items = null;

			var y = 0f;
			UpdateView();
			// Progress and error heights add up, suggestions replace y with the height recorded
			// after the rows, and with no flag set the empty-state height is used. For example,
			// progress alone gives HeightWithProgress, while progress plus suggestions gives
			// _suggestionHeight.
			if (_hasProgress) y += HeightWithProgress;
			if (_hasServerError) y += HeightWithServerError;
			if (_hasSuggestions) y = _suggestionHeight;
			if (!_hasProgress && !_hasServerError && !_hasSuggestions) y = HeightWithoutSuggestions;
			_lastHeight = y;
		}
		#endregion
	}
}
