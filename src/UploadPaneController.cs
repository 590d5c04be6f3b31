/*
 * Runs the upload pane's three grids, history, queue and new, and its progress display. The
 * history grid is selection-only with no context menu, and activating one of its rows enables
 * moveToQueue only when that item has neither a post ID nor an upload ID. Copy puts the selected
 * queue or new upload on the clipboard as indented JSON, or else the progress text. A typed key
 * selects a row in the focused grid and opens it.
 */
#nullable disable warnings
using Foundation;

using System;

using AppKit;

using EldaTro.Shared;

namespace EldaTro
{
	[Register ("UploadPaneController")]
	public partial class UploadPaneController : NSDMViewController
	{
	  public override void Refresh()
	  { BindUpload(); }

		void Phrases_LanguageChanged()
		{ Refresh(); }

		/// <summary>
		/// Both IDs must be null; a selected item that is not a HistoryItem disables the button.
		/// </summary>
		void HistoryGrid_Activated(object sender, EventArgs e) => moveToQueue.Enabled = (historyGrid.SelectedItem is HistoryItem item) &&
																																		item.PostID is null && item.UploadID is null;

		void QueueGrid_Activated(object sender, EventArgs e)
		{}

		void NewGrid_Activated(object sender, EventArgs e)
		{}

		protected override void OnAwakeFromNib()
		{
			historyGrid.SelectionOnly = true;
			historyGrid.Menu          = null;					// Non RMC needed by .historyGrid as all functions are supported in tandem with Info panel
			historyGrid.Activated    += HistoryGrid_Activated;
			
			queueGrid.SelectionOnly   = false;
			queueGrid.Activated      += QueueGrid_Activated;

			newGrid.SelectionOnly     = false;
			newGrid.Activated        += NewGrid_Activated;

			Phrases_LanguageChanged();
		}

		protected override void OnLoad() => this.AddNotificationObserver(Phrases_LanguageChanged, Phrases.LanguageChangedNotification);

		protected override void OnUnload() => this.RemoveObservers();

		[Export ("copy:")]
    public void copy(NSObject sender)
    {
			// The default text is the progress value and then the status text, e.g. 42 gives "42%
			// " followed by the label.
			var text = $"{uploadProgress.DoubleValue}% {uploadProgressText.StringValue}";

			// The queue grid wins when both grids have a selection; the as-cast yields null for a
			// non-Upload item, which System.Text.Json writes as "null".
			if (queueGrid?.SelectedItem is not null)
				text = System.Text.Json.JsonSerializer.Serialize(queueGrid.SelectedItem as Upload,
				                                                 new System.Text.Json.JsonSerializerOptions { WriteIndented = true });
			else
				if (newGrid?.SelectedItem is not null)
					text = System.Text.Json.JsonSerializer.Serialize(newGrid.SelectedItem as Upload,
																													 new System.Text.Json.JsonSerializerOptions { WriteIndented = true });

			text.TrySetClipboardText();

			Strings.Out(text);
		}

		[Export ("paste:")]
    public void paste(NSObject sender)
    {}

		[Export ("keyDown:")]
		public void keyDown(NSEvent theEvent)
		{
			if (string.IsNullOrEmpty(theEvent.Characters))
				return;

			// Keys act on whichever table has focus; when focus is not an NSDMTableView, the key
			// is ignored.
			var grid = View.Window?.FirstResponder as NSDMTableView;

			if (grid is null)
				return;
			else
				switch (theEvent.KeyCode)
				{
					default:
						try
						{
							theEvent.Characters.Substring(0, 1).ToUpper().ToCharArray()[0].SelectItem(grid);

							// After the jump, the selected row is opened through SelectItem, which
							// asks once whether to open the item or its folder and stores the
							// answer in settings.
							if (grid?.SelectedItem is not null)
								SelectItem(grid.SelectedItem as PersistableObject);
						}
						catch (NotFiniteNumberException)
						{}

						break;
				}
		}
	}
}
