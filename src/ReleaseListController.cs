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
		/// <summary>
		/// Re-raises content changes posted for GridVM&lt;Release&gt; on the table so the grid
		/// redraws.
		/// </summary>
		void Grid_Changed() => grid.RaiseGridChanged();

		/// <summary>
		/// Every selection change reloads the info pane with the carousel HTML. Relative resources
		/// resolve against the settings folder.
		/// </summary>
		void Grid_SelectionChanged()
		{
			grid.RaiseSelectionChanged();

			webViewInfo.LoadHtmlString(Properties.Server.Default.CarouselHtml, Application.SettingsFolderURI);
		}

		/// <summary>
		/// Runs before OnLoad adds the observers, so the initial selection and language handlers
		/// are called directly here.
		/// </summary>
		protected override void OnAwakeFromNib()
		{
			grid.SelectionOnly = false;

			Grid_SelectionChanged();

			Phrases_LanguageChanged();
		}

		protected override void OnLoad()
		{
			this.AddNotificationObserver(Grid_Changed, GridVM<Release>.ContentChangedNotification);
			this.AddNotificationObserver(Grid_SelectionChanged, GridVM<Release>.SelectionChangedNotification);

			this.AddNotificationObserver(Phrases_LanguageChanged, Phrases.LanguageChangedNotification);
		}

		protected override void OnUnload()
		{
			this.RemoveObservers();
		}

		public override void Refresh()
		{
			// Divider 0 sits at 388, or at 0 when the grid is collapsed. Divider 1 sits at 458
			// (388 + 70), or at 1500 when the info view is collapsed.
			const int horzSplitPos = 388,                    // hardcoded initially
			          vertSplitPos = 70;                     // hardcoded initially

			mainSplitter.SetPositionOfDivider(mainSplitter.IsSubviewCollapsed(grid) ? 0 : horzSplitPos, 0);
			mainSplitter.SetPositionOfDivider(mainSplitter.IsSubviewCollapsed(webViewInfo) ? 1500 : horzSplitPos + vertSplitPos, 1);

			itemCount.StringValue = $"{grid.ItemCount:N0} {LocalizationKeys.EntitiesCaption.Localized()}";

			// The segment, slider and tab all take the same PreviewMode cast to int, so the three
			// controls stay in step.
			mode.SelectedSegment = (int) Grids.PreviewMode;

			previewSlider.IntValue = (int) Grids.PreviewMode;

			previewSelector.SelectAt((int) Grids.PreviewMode);
		}

		void Phrases_LanguageChanged()
		{}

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
			// Empty Characters returns here, so Substring(0, 1) below always has a character to
			// take.
			if (string.IsNullOrEmpty(theEvent.Characters))
				return;
			else
				switch (theEvent.KeyCode)
				{
					default:
						try
						{
							// Only the first typed character, upper-cased, is used to jump the
							// grid selection.
							theEvent.Characters.Substring(0, 1).ToUpper().ToCharArray()[0].SelectItem(grid);
						}
						catch(NotFiniteNumberException)
						{}

						break;
				}
		}
	}
}
