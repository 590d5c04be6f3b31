/*
 * Runs the history pane: it builds the history grid over the table, shows the selected item's
 * action in the web preview, and reloads the grid whenever the history collection changes.
 * OnAwakeFromNib creates the grid model and hooks the collection, and OnUnload detaches that
 * handler and unloads the same model, so the two must be called in that order.
 */
#nullable disable warnings
using Foundation;

using System;
using System.Linq;

using AppKit;

using MetadataExtractor;

using WebKit;

using EldaTro.Shared;

namespace EldaTro
{
	[Register("HistoryListController")]
	public partial class HistoryListController : NSDMViewController
	{
		HistoryGridVM GridVM;

		/// <summary>
		/// The grid that lists the processing history.
		/// </summary>
		public HistoryGridVM Grid => GridVM;

		protected override void OnAwakeFromNib()
		{
			GridVM = new HistoryGridVM(grid, GetFilterData);
			GridVM.SelectionChanged += Grid_SelectionChanged;
			grid.SelectionOnly = true;
			grid.Menu = null;																									// Non RMC needed by HistoryGrid as all functions are supported in tandem with Info panel

			// Called once by hand so the preview shows the none caption before any row is
			// selected.
			Grid_SelectionChanged();

			Phrases_LanguageChanged();
			App.CUR.History.CollectionChanged += History_CollectionChanged;
		}

		protected override void OnLoad() => this.AddNotificationObserver(Phrases_LanguageChanged, Phrases.LanguageChangedNotification);

		protected override void OnUnload()
		{
			this.RemoveObservers();
			App.CUR.History.CollectionChanged -= History_CollectionChanged;
			GridVM.Unload();
		}

		public override void Refresh()
		{
			// Every refresh puts the first divider back at 60, undoing any drag.
			mainSplitter.SetPositionOfDivider(60, 0);   // hardcoded initially
			GridVM.Reload();
		}

		void History_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// The collection handler marshals to the main thread before touching the splitter and
			// grid.
			BeginInvokeOnMainThread(Refresh);
		}

		/// <summary>
		/// With no selection, the title falls back to the none caption and the body to a paragraph
		/// holding it; the settings folder is the base for relative references in the HTML.
		/// </summary>
		void UpdatePreview() => webView.LoadHtmlString(Tools.ToPreviewHTML((grid.SelectedItem as HistoryItem)?.Action ?? LocalizationKeys.NoneCaption.Localized(),
																																			 grid.SelectedItem as HistoryItem, $"<p>{LocalizationKeys.NoneCaption.Localized()}</p>"),
																																			 Application.SettingsFolderURI);

		void Grid_SelectionChanged() => UpdatePreview();

		void Phrases_LanguageChanged()
		{}

		[Export("copy:")]
    public void copy(NSObject sender)
    {
			// Copies the single selected item's attributes, one per line, to the clipboard and to
			// Strings.Out; with nothing selected, it does nothing.
			var selectedItem = grid.SelectedItem as HistoryItem;

			if (selectedItem == null)
				return;

			var lines = NSDMListViewController.ToAttributes(selectedItem);
			var text  = string.Join(Environment.NewLine, from line in lines select $"{line.Key} = {line.Key}: {line.Value}");

			text.TrySetClipboardText();

			Strings.Out(text);
		}
	}
}
