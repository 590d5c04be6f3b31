/*
 * Mac rendering of the generic flow panel inside an NSDMScrollView, where items are boxes added to
 * the scroll view's document view and laid out page by page. Render clears the view, adds boxes
 * one at a time until enough exist or the last one reaches MaxVisibleY, then ResizeItems sizes and
 * stacks them. Each AddItem schedules another fill pass on the main thread 50 ms later, so filling
 * continues across run-loop turns. Fonts scale from half the FontSize that was set, and a Show
 * more button raises the number of shown pages and re-renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;

using AppKit;
using CoreGraphics;

using EldaTro.Shared;
using static EldaTro.Shared.IMultiPanelItemVM;
using static EldaTro.Shared.FlowPanelVM<EldaTro.Shared.Term>;


namespace EldaTro
{

	public partial class ScrollPanelVM<T> : FlowPanelVM<T> where T : IComparable<T>
	{

	#region Protected fields

		/// <summary>
		/// Holds half the assigned FontSize; every font property below scales from it.
		/// </summary>
		private float _FontSize;

		protected System.Collections.Generic.List<IFlowItem<T>> UIItems;

		protected NSDMScrollView ScrollView;

		protected NSView DocView;
		protected nfloat ScrollbarWidth;

		public NSFont ItalicFont;

		protected const int TopScrollPosition = 0;

		protected bool DoShowMoreButton = false;
		protected NSButton ShowMoreButton;
		protected int ShownPages = 0;
		/// <summary>
		/// Two pages show before any Show more click; ShownPages counts the clicks.
		/// </summary>
		protected const int InitiallyShownPages = 2;

		public NSColor SuggestionColor;
		public NSColor CueCardColor;
		public NSColor TagsColor;
		public NSColor RatingColor;

	#endregion Protected fields



	#region Public properties

		/// <summary>
		/// Half a point is added to the widest rating label's width.
		/// </summary>
		public float RatingWidth =>
			MultiPanel.MaximumRatingLabelSize.Width + 0.5f;
		public float RatingHeight =>
			MultiPanel.MaximumRatingLabelSize.Height;

		public NSFont LabelFont => NSFont.SystemFontOfSize(_FontSize);
		public NSFont SmallLabelFont => NSFont.SystemFontOfSize(_FontSize * 0.8f);
		public NSFont SmallSystemFont => NSFont.SystemFontOfSize(_FontSize * 0.6f); //Used in box title
		public NSFont LargeLabelFont => NSFont.SystemFontOfSize(_FontSize * 1.2f);
		public NSFont RatingFont => NSFont.BoldSystemFontOfSize(_FontSize * 1.6f);
		public NSFont PhraseFont => NSFont.SystemFontOfSize(_FontSize * 1.2f);

		public float FontSize
		{
			// Setting 24 stores 12, so LabelFont is 12 pt, SmallSystemFont 7.2 pt and RatingFont
			// 19.2 pt.
			set => _FontSize = value / 2;
		}

		/// <summary>
		/// Twice the current scroll offset, so an offset of 10 gives 20.
		/// </summary>
		public nfloat ItemX => (float)(ScrollPosition * 2);
		/// <summary>
		/// For example, a 300-point view with no DocView and 15-point legacy scrollers gives 270.
		/// The scroll offset is subtracted only once DocView is set.
		/// </summary>
		public nfloat ItemWidth => ScrollView.Bounds.Width
			- ((DocView == null) ? 0 : ScrollPosition)
			- (ScrollbarWidth * 2);


		/// <summary>
		/// These read the first item, so UIItems must hold at least one entry.
		/// </summary>
		protected float XPadding => (float)((UIItems[0] as NSDMBox).ContentViewMargins.Width / 2);
		protected float YPadding => (float)((UIItems[0] as NSDMBox).ContentViewMargins.Height / 2);
		protected float YMargin => (float)(UIItems[0].ViewHeight -
			((UIItems[0] as NSDMBox).TitleFont.Ascender * 3 / 4));


		public override bool Visible
		{
			set => ScrollView.Hidden = !value;
		}

		public override bool Enabled
		{
			set
			{
				ScrollView.Enabled = value;
				// No items are made before the panel first renders.
				if (UIItems == null)
					return;
				foreach (var item in UIItems)
					item.Enabled = value;
			}
		}

		public override string BackgroundColor
		{
			// Names found in NSDMView.Colors are used directly. Other names fall back by thread:
			// SelectedTextBackground on the main thread, AlternateSelectedControl elsewhere.
			set => ScrollView.BackgroundColor = NSDMView.Colors.ContainsKey(value)
				? NSDMView.Colors[value]
				: AppManager.IsMainThread ? NSColor.SelectedTextBackground : NSColor.AlternateSelectedControl;
		}


		protected NSView DocumentView => ScrollView.DocumentView;

		/// <summary>
		/// The clip view's bounds origin, that is, how far the content has scrolled down.
		/// </summary>
		public nfloat ScrollPosition => ScrollView.ContentView.Bounds.Y;

	#endregion Public properties



	#region Private methods

		private void ScrollTo(nfloat y)
		{
			ScrollView.ContentView.ScrollToPoint(new CGPoint(0, y));
			// Syncs the scrollers with the clip view's new position.
			ScrollView.ReflectScrolledClipView(ScrollView.ContentView);
		}

	#endregion Private methods



	#region Public methods

		public override void Update(KeywordAction action, bool scrollToTop = false)
		{
			// Any update re-renders the whole panel.
			Render(action, scrollToTop);
		}

		protected override void DoClear()
		{
			// Only views are removed; UIItems and UIItemsByValue keep their entries.
			ScrollView.DocumentView.Subviews.ForEach(v => v?.RemoveFromSuperview());
		}

		/// <summary>
		/// The first item goes straight into the document view. Later Post items nest inside the
		/// last top-level view and take it as parent; any other item is appended at top level with
		/// the document view as parent.
		/// </summary>
		protected override void DoAdd(FlowPanelItemVM<T> item)
		{
			item.ScrollPanel = this;

			if (ScrollView.DocumentView.Subviews.Length == 0)
			{
				ScrollView.DocumentView.AddSubview(item as NSDMView);
				return;
			}

			item.BringPosition = BringPosition;
			if (BringPosition == Place.Post)
			{
				ScrollView.DocumentView.Subviews.Last().AddSubview(item as NSDMView);
				item.Parent = (FlowItemVM<T>)ScrollView.DocumentView.Subviews.Last();
			}
			else
			{
				ScrollView.DocumentView.AddSubview(item as NSDMView);
				item.Parent = (MultiPanelVM<T>)ScrollView.DocumentView;
			}
		}
		/// <summary>
		/// The index is not used for placement; the item is appended at top level and the document
		/// view is told its subviews resized.
		/// </summary>
		protected override void DoInsert(int index, FlowPanelItemVM<T> item)
		{
			item.ScrollPanel = this;
			item.BringPosition = BringPosition;

			ScrollView.DocumentView.AddSubview(item as NSDMView);
			ScrollView.DocumentView.SubviewsDidResize();
		}
		/// <summary>
		/// With Post and several top-level views, the last view's first child moves into the view
		/// before it, the last view is removed, and the new last view is told to resize. A single
		/// view is removed only when the item's length is zero. Any other position removes the last
		/// top-level view.
		/// </summary>
		protected override void DoRemove(FlowPanelItemVM<T> item)
		{
			item.ScrollPanel = null;
			item.TerminatePosition = TerminatePosition;

			if (TerminatePosition == Place.Post)
			{
				if (DocumentView.Subviews.Length > 1)
				{
					DocumentView.Subviews.Last(v => v != DocumentView.Subviews.Last()).AddSubview(
						DocumentView.Subviews.Last().Subviews[0]);

					DocumentView.Subviews.Last().RemoveFromSuperview();
					DocumentView.Subviews.Last().SubviewsDidResize();
				}
				else if (item.Length == 0)
					DocumentView.Subviews[0].RemoveFromSuperview();
			}
			else
			{
				DocumentView.Subviews.Last().RemoveFromSuperview();
			}
		}

		/// <summary>
		/// The lower of the visible bottom and the first panel's bottom, minus half a label height,
		/// capped at MaximumY. Example: height 400 + margin 8 + padding 4 + scroll 100 = 512; a
		/// panel bottom of 600 keeps 512; a label height of 20 gives 502; MaximumY 480 gives 480.
		/// </summary>
		protected nfloat MaxVisibleY => Math.Min(Math.Min(
			MultiPanelViewHeight + MarginSize + PaddingSize + ScrollPosition,
			((MultiPanelVM<T>)((DocView == null) ? DocumentView : DocView)).Subviews[0].AT(NSLayoutAttribute.Bottom))
			- (UIItems[0].LabelHeight / 2), MaximumY);

	#endregion Public methods



	#region Constructors

		/// <summary>
		/// Legacy scrollers take their regular width from the layout; overlay scrollers float over
		/// the content, so they count as 0.
		/// </summary>
		public ScrollPanelVM(NSDMScrollView scrollView) : base()
		{
			ScrollView = scrollView;

		//Scrollbar width
			ScrollbarWidth = NSScroller.PreferredScrollerStyle
				== NSScrollerStyle.Legacy ? NSScroller.ScrollerWidth(NSControlSize.Regular, NSScrollerStyle.Legacy).ToIOS() : 0;
		}

	#endregion Constructors



	#region Render methods

		private void Render(KeywordAction action, bool scrollToTop)
		{
			// Briefly shows the scrollers so the user sees that the content changed.
			ScrollView.FlashScrollers();

			Render();
		}

		private void Render()
		{
			// UIItems is created lazily on the first render and kept afterwards.
			Clear();

			if (UIItems == null)
				UIItems = new System.Collections.Generic.List<IFlowItem<T>>();

			AddItemsIfNeeded();
			ResizeItems();
		}


		private void AddItemsIfNeeded()
		{
			// Adds one box per pass until enough exist or the last view reaches MaxVisibleY. With
			// no subviews a box is always added.
			while ((ItemsToShow > UIItems.Count) &&
				((ScrollView.DocumentView.Subviews.Length == 0) ||
				(ScrollView.DocumentView.Subviews.LastOrDefault()?.AT(NSLayoutAttribute.Bottom) <
				MaxVisibleY)))
				AddItem();
		}

		private void AddItem()
		{
			// A new MultiTermBoxVM is added whenever AllItems has no more entries than
			// UniqueUIItems. Only the entry keyed by the current UniqueUIItems count, and only if
			// non-empty, is registered and added to the view.
			if (AllItems.Count <= UniqueUIItems.Count)
				UniqueItems.Add(new MultiTermBoxVM());

			foreach (var pair in UniqueItems)
				if ((pair.Key == UniqueUIItems.Count) && pair.Value.Any())
				{
					var i = pair.Value.First();

					UniqueUIItems.Add(pair.Key, new List<IFlowItem<T>> { (IFlowItem<T>)i });

					UIItems.Add((IFlowItem<T>)i);
					DoAdd((FlowPanelItemVM<T>)i);
				}

			if (AllItems.Count <= UIItemsByValue.Count)
				UIItems.ForEach(item =>
					{ if (!(ContainsKey(UIItemsByValue, item.SortValue))) UIItemsByValue.Add(item.SortValue, item); });

			// One-shot timer: due after 50 ms, with a period of 0 so it does not repeat. The
			// callback runs on a pool thread, so the fill pass is marshalled back to the main
			// thread, where AppKit views must be touched.
			new System.Threading.Timer(delegate { ScrollView.BeginInvokeOnMainThread(AddItemsIfNeeded); }).Change(50, 0);
		}

		private void RemoveItem()
		{
			var item = UIItems.Last() as FlowPanelItemVM<T>;

			// UIItems and UIItemsByValue drop their last entries together so both lists stay the
			// same length.
			UIItems.RemoveAt(UIItems.Count - 1);
			UIItemsByValue.RemoveAt(UIItemsByValue.Count - 1);
			DoRemove(item);
			DocumentView.Subviews.Last().SubviewsDidResize();
		}

		private void RemoveAll()
		{
			// Unlike DoClear, this also empties both item lists.
			DocumentView.Subviews.ForEach(v => v.RemoveFromSuperview());
			UIItems.Clear();
			UIItemsByValue.Clear();
		}

		private void ResizeItems()
		{
			// For example, 5 pages with ShownPages at 1 gives 5 > 3, so the button shows. A null
			// Pages hides it.
			DoShowMoreButton = (Pages == null) ? false : (Pages.Count > ShownPages + InitiallyShownPages);

			if ((DoShowMoreButton) && (ShowMoreButton == null))
			{
				// Built once and reused: inset 8 points, ItemWidth less 16 wide and 32 tall.
				ShowMoreButton = new NSButton(new CGRect(8, 8, ItemWidth - 16, 32))
				{
					BezelStyle = NSBezelStyle.Rounded,
					Title = NSStringExtensions.Localize("General.ShowMore"),
				};
				ShowMoreButton.Activated += ShowMoreButton_Click;
			}

			UIItems.ForEach(i => i.Width = (float)ItemWidth);
			UIItemsByValue.ForEach(i => i.Width = (float)ItemWidth);

			// Copies the sizes of non-Post items, in order, onto the current page's items,
			// treating a null Page as page 1. For UIItems A, B(Post), C, page items 0 and 1 get
			// A's and C's sizes, and the third pass stops because j runs out.
			var j = 0;
			for (var i = 0; i < UIItems.Count; i++)
			{
				while ((j < UIItems.Count) && (UIItems[j].BringPosition == Place.Post))
					j++;
				if (j >= UIItems.Count)
					break;

				Pages[(Page ?? 1) - 1].Items[i].Width = UIItems[j].Width;
				Pages[(Page ?? 1) - 1].Items[i].Height = UIItems[j].ViewHeight;

				j++;
			}

			// Stacks one page's items and returns the y below the last one.
			float ResizePage(Place sender, int page = 0)
			{
				var i = 0;
				var y = 0.0f;
				// Pre and Parent pages start at YMargin. A Post page starts at MaxVisibleY minus
				// its height, so it ends flush at the bottom.
				if ((sender == Place.Pre) || (sender == Place.Parent))
					y = YMargin;
				else // (sender == Place.Post)
					y = (float)(MaxVisibleY - Pages[page].Height);

				while (i < Pages[page].Items.Count)
				{
					if (i >= UIItems.Count)
						break;
					else if (UIItems[i].BringPosition == Place.Post)
					{
						i++;
						continue;
					}

					// Post items are skipped above, so each gap here is either 0 for Parent items
					// or MarginSize.
					var gap = (UIItems[i].BringPosition == Place.Post)
						? MarginSize - (YMargin + ((MultiPanelVM<T>)(UIItems[i] as NSDMView).Superview.Superview).YMargin)
					: (UIItems[i].BringPosition == Place.Parent)
						? 0
					: MarginSize;

					UIItems[i].PreGap = (float)gap;

					UIItems[i].X = ItemX;
					UIItems[i].Y = (float)y;

					(UIItems[i] as NSDMView)
						.Frame = new CGRect(UIItems[i].X, UIItems[i].Y, UIItems[i].Width, UIItems[i].ViewHeight);
					((UIItems[i] as NSDMBox).ContentView.Subviews[0] as MultiPanelVM<T>).ResizeItems();

					// For example, YMargin 6, heights 40 and 30 and MarginSize 8 place items at 6
					// and 54 and return 92.
					y += UIItems[i].ViewHeight + gap;
					i++;
				}

				return y;
			}

			// Page 0 stacks the first page from the top; any other page stacks the page before it
			// up from the bottom.
			nfloat y = 0;
			if (Page == 0)
				y = ResizePage(Place.Pre);
			else
				ResizePage(Place.Post, (Page ?? 1) - 1);

			// Page 3 lays out pages 2 and 3, a null Page lays out page 1, and Page 0 lays out
			// nothing here.
			for (var p = System.Math.Max((Page ?? 1) - 1, 1); p < ((Page ?? 1) + 1); p++)
				y = ResizePage(Place.Parent, p);

			// A document bottom short of MaximumY less 16 shrinks the height by YPadding;
			// otherwise it grows by 24 points.
			if (ScrollView.DocumentView.AT(NSLayoutAttribute.Bottom) - 1
				< MaximumY - 16)
				ScrollView.DocumentView.Frame = new CGRect(0, 0, ItemWidth,
					ScrollView.DocumentView.Frame.Height - YPadding);
			else
				ScrollView.DocumentView.Frame = new CGRect(0, 0, ItemWidth,
					ScrollView.DocumentView.Frame.Height + 24);

			if ((DoShowMoreButton) && (ScrollView.DocumentView.Subviews.Length > 0))
			{
				var buttonsSuperView = (((MultiPanelVM<T>)ScrollView.DocumentView.Subviews[0]
							as NSDMBox).ContentView.Subviews[0] as MultiPanelVM<T>);

				// The button lives inside the first box's content. A button left trailing at the
				// top level is removed first.
				if (ScrollView.DocumentView.Subviews.Last() == ShowMoreButton)
					ScrollView.DocumentView.Subviews.Last().RemoveFromSuperview();

				buttonsSuperView.AddSubview(ShowMoreButton);
			}

			if (DoShowMoreButton)
			{
				// Counts the pages beyond the larger of Page and the shown total. With 5 pages and
				// no clicks that is max(1, 2) = 2, so three more remain. A Page below the
				// threshold gets a show-less count instead, and in any other case the title is
				// left unchanged.
				if (System.Math.Max(Page ?? 1, ShownPages + InitiallyShownPages) < Pages.Count)
					ShowMoreButton.Title = String
						.Format(NSStringExtensions.Localize("General.ShowMoreFormat"),
						Pages.Count - System.Math.Max(Page ?? 1, ShownPages + InitiallyShownPages));
				else if ((Page ?? 1) < ShownPages + InitiallyShownPages)
					ShowMoreButton.Title = String
						.Format(NSStringExtensions.Localize("General.ShowLessFormat"),
						System.Math.Max(Page ?? 1, ShownPages + InitiallyShownPages) - (Page ?? 1));
			}
		}

		private void OnMoreClicked()
		{
			// Each click adds one page and re-renders the whole panel.
			ShownPages++;

			Render(KeywordAction.OnActivated, scrollToTop: false);
		}

	#endregion Render methods



	#region Event handlers

		private void ShowMoreButton_Click(object s, EventArgs e)
		{
			OnMoreClicked();
		}

	#endregion Event handlers

	}

}
