/*
 * Runs the releases pane: a grid of releases with a command context menu, and a preview made of a
 * web view, a tab selector and a slider that follows the grid's selection. OnAwakeFromNib builds
 * the grid and preview models; OnLoad activates the preview and subscribes to the releases
 * collection, the grid's notifications and language changes; OnUnload undoes each of these.
 * Refresh reloads the grid, resets the splitter, and syncs the item count and the three
 * preview-mode controls to Grids.PreviewMode. A typed key passes its first character, upper-cased,
 * to the grid.
 */
#nullable disable warnings
using Foundation;

using System;
using System.Linq;

using AppKit;

using SkiaSharp;

using EldaTro.Shared;

using WebKit;

namespace EldaTro
{
	[Register("ReleaseListController")]
	public partial class ReleaseListController : NSDMViewController
	{
		ReleaseGridVM GridVM;
		ReleasePreviewVM PreviewVM;

		/// <summary>
		/// The grid that lists the catalogue's releases.
		/// </summary>
		public ReleaseGridVM Grid => GridVM;

		/// <summary>
		/// Runs a grid command on the selected releases.
		/// </summary>
		public void Exec(ReleaseGridCommand command)
		{
			// The command acts on the full selection list, not just one item, and also receives
			// the grid model.
			ReleaseGrid.CommandExec(command, GridVM.SelectedItemList, GridVM);
		}

		void Releases_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			BeginInvokeOnMainThread(Refresh);
		}

		/// <summary>
		/// A command of the preview's buttons or of the menu, by its name.
		/// </summary>
		[Export("event:")]
		public void event_(NSString message)
		{
			// The message is parsed as a ReleaseGridCommand name; a null or unknown name is
			// ignored.
			if (Enum.TryParse(message?.ToString(), out ReleaseGridCommand command))
				Exec(command);
		}

		void Grid_Changed() => grid.RaiseGridChanged();

		void Grid_SelectionChanged()
		{
			grid.RaiseSelectionChanged();

			// Each selection change reloads the info view with the carousel HTML from the server
			// settings before the preview model gets the new selection.
			webViewInfo.LoadHtmlString(Properties.Server.Default.CarouselHtml, Application.SettingsFolderURI);

			// PreviewVM is still null on the first call from OnAwakeFromNib, because the preview
			// model is built after it; the null check skips the update then.
			PreviewVM?.SelectionChanged(GridVM.SelectedItemList);
		}

		protected override void OnAwakeFromNib()
		{
			GridVM = new ReleaseGridVM(grid, GetFilterData);
			// Each menu item carries its command; the lambda casts the Enum back to
			// ReleaseGridCommand before running it on the selection.
			grid.Menu = CommandMenu(ReleaseGrid.ContextMenu, command => Exec((ReleaseGridCommand)command));
			grid.SelectionOnly = false;

			Grid_SelectionChanged();

			Phrases_LanguageChanged();

			PreviewVM = new ReleasePreviewVM {
				webBrowser_Info = new WebBrowserVM(webViewInfo),
				previewSelector = new TabContainerVM(previewSelector),
				slider = new SliderVM(previewSlider),
			};
			Preview = new PreviewPane<Release>(PreviewVM);
		}

		protected override void OnLoad()
		{
			PreviewVM.Load();
			PreviewVM.OnActivate();
			// Subscribed before the first Refresh; OnUnload removes the same handler.
			App.CUR.Releases.CollectionChangedUnthrottled += Releases_CollectionChanged;
			Refresh();

			this.AddNotificationObserver(Grid_Changed, GridVM<Release>.ContentChangedNotification);
			this.AddNotificationObserver(Grid_SelectionChanged, GridVM<Release>.SelectionChangedNotification);

			this.AddNotificationObserver(Phrases_LanguageChanged, Phrases.LanguageChangedNotification);
		}

		protected override void OnUnload()
		{
			App.CUR.Releases.CollectionChangedUnthrottled -= Releases_CollectionChanged;
			PreviewVM.OnDeactivate();
			PreviewVM.Unload();
			GridVM.Unload();
			this.RemoveObservers();
		}

		public override void Refresh()
		{
			const int horzSplitPos = 388,                    // hardcoded initially
			          vertSplitPos = 70;                     // hardcoded initially

			// The grid lists what the search leaves, and the preview shows what stays selected.
			GridVM.Reload();
			Grid_SelectionChanged();

			// Divider 0 sits at 388 unless the grid is collapsed, in which case it sits at 0;
			// divider 1 sits at 388 + 70 = 458 unless the info view is collapsed, in which case it
			// sits at 1500.
			mainSplitter.SetPositionOfDivider(mainSplitter.IsSubviewCollapsed(grid) ? 0 : horzSplitPos, 0);
			mainSplitter.SetPositionOfDivider(mainSplitter.IsSubviewCollapsed(webViewInfo) ? 1500 : horzSplitPos + vertSplitPos, 1);

			// N0 groups thousands in the current culture, e.g. 1234 rows show as "1,234" followed
			// by the entities caption.
			itemCount.StringValue = $"{grid.ItemCount:N0} {LocalizationKeys.EntitiesCaption.Localized()}";

			// The segment, the slider and the tab all take the same index from Grids.PreviewMode,
			// so they stay in step.
			mode.SelectedSegment = (int) Grids.PreviewMode;

			previewSlider.IntValue = (int) Grids.PreviewMode;

			previewSelector.SelectAt((int) Grids.PreviewMode);
		}

		void Phrases_LanguageChanged()
		{
			GridVM.LocalizeColumns();
		}

		[Export("copy:")]
    public void copy(NSObject sender)
    {
			var selectedItem = grid.SelectedItem as Release;

			if (selectedItem == null)
				return;

			var lines = NSDMListViewController.ToAttributes(selectedItem);

			var text = string.Join(Environment.NewLine,
			                       from line in lines
														 select $"{line.Key} = {line.Key}: {line.Value}");

			text.TrySetClipboardText();

			Strings.Out(text);
		}

		[Export("keyDown:")]
		public void keyDown(NSEvent theEvent)
		{
			if (string.IsNullOrEmpty(theEvent.Characters))
				return;
			else
				switch (theEvent.KeyCode)
				{
					default:
						try
						{
							// The switch has only a default branch, so every key takes this path;
							// e.g. typing "b" passes 'B' to the grid's character selection.
							theEvent.Characters.Substring(0, 1).ToUpper().ToCharArray()[0].SelectItem(grid);
						}
						catch(NotFiniteNumberException)
						{}

						break;
				}
		}
	}
}
