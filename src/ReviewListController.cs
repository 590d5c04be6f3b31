/*
 * Runs the reviews pane: the review grid with a command context menu, and a preview with a web
 * view, tab selector, slider and mode segments that follows the selection. OnAwakeFromNib builds
 * both models; OnLoad subscribes to grid notifications, language changes and the reviews
 * collection and activates the preview; OnUnload reverses these steps. Refresh reloads the grid
 * and sets the item count and the preview-mode controls.
 */
#nullable disable warnings
using Foundation;

using System;
using System.Linq;

using AppKit;

using EldaTro.Shared;

namespace EldaTro
{
	[Register("ReviewListController")]
	public partial class ReviewListController : NSDMViewController
	{
		void Grid_Changed() => grid.RaiseGridChanged();

		void Grid_SelectionChanged() => grid.RaiseSelectionChanged();

		protected override void OnAwakeFromNib()
		{
			GridVM = new ReviewGridVM(grid, GetFilterData);
			GridVM.Changed += Grid_Changed;
			GridVM.SelectionChanged += Grid_SelectionChanged;
			// A selection change first raises the table's event and then updates the preview, in
			// subscription order.
			GridVM.SelectionChanged += Preview_SelectionChanged;
			grid.Menu = CommandMenu(ReviewGrid.ContextMenu, command => Exec((ReviewGridCommand)command));
			PreviewVM = new ReviewPreviewVM {
				webBrowser_Info = new WebBrowserVM(webView),
				previewSelector = new TabContainerVM(previewSelector),
				slider = new SliderVM(previewSlider),
				modeSegments = new SegmentsSingleVM<object>(mode),
			};
			Preview = new PreviewPane<Review>(PreviewVM);
			grid.SelectionOnly = false;

			// Raised once by hand so listeners see the starting selection.
			Grid_SelectionChanged();

			Phrases_LanguageChanged();
		}

		protected override void OnLoad()
		{
			this.AddNotificationObserver(Grid_Changed, GridVM<Review>.ContentChangedNotification);
			this.AddNotificationObserver(Grid_SelectionChanged, GridVM<Review>.SelectionChangedNotification);

			this.AddNotificationObserver(Phrases_LanguageChanged, Phrases.LanguageChangedNotification);
			PreviewVM.Load();
			PreviewVM.OnActivate();
			App.CUR.Reviews.CollectionChangedUnthrottled += Reviews_CollectionChanged;
			// Refresh runs after every subscription above, so the first load reaches all
			// observers.
			Refresh();
		}

		protected override void OnUnload()
		{
			this.RemoveObservers();
			App.CUR.Reviews.CollectionChangedUnthrottled -= Reviews_CollectionChanged;
			PreviewVM.OnDeactivate();
			PreviewVM.Unload();
			GridVM.Unload();
		}

		public override void Refresh()
		{
			GridVM.Reload();

			itemCount.StringValue = $"{grid.ItemCount:N0} {LocalizationKeys.EntitiesCaption.Localized()}";

			// The segment, the slider and the tab take the same index from Grids.PreviewMode, so
			// they stay in step.
			mode.SelectedSegment = (int) Grids.PreviewMode;

			previewSlider.IntValue = (int) Grids.PreviewMode;

			previewSelector.SelectAt((int) Grids.PreviewMode);
		}

		void Phrases_LanguageChanged()
		{}

		[Export("copy:")]
		public void copy(NSObject sender)
		{
			var selectedItem = grid.SelectedItem as Review;

			if (selectedItem == null)
				return;

			var lines = NSDMListViewController.ToAttributes(selectedItem);
			var text  = string.Join(Environment.NewLine, from line in lines select $"{line.Key} = {line.Key}: {line.Value}");

			text.TrySetClipboardText();

			Strings.Out(text);
		}

		[Export("keyDown:")]
		public void keyDown(NSEvent theEvent)
		{
			if (string.IsNullOrEmpty(theEvent.Characters))
				return;

			// The first character, upper-cased, selects a row; e.g. "r" passes 'R' to the grid.
			theEvent.Characters.Substring(0, 1).ToUpper().ToCharArray()[0].SelectItem(grid);
		}
	}
}
