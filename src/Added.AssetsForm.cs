using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using EldaTro.Shared;

namespace EldaTro
{
	public static partial class AppManager
	{
		/// <summary>
		/// The assets the editor shows now (its last digest; none before it showed one).
		/// </summary>
		public static Task<AssetDigest> CurrentAssets => Task.FromResult(AssetSelection.Digest ?? new AssetDigest(new List<Asset>()));

		/// <summary>
		/// The application delegate, which holds the main menu.
		/// </summary>
		public static AppDelegate GUI => NSApplication.SharedApplication.Delegate as AppDelegate;
	}

	public partial class AppDelegate
	{
		/// <summary>
		/// The main menu's File menu.
		/// </summary>
		public NSMenuItem FileMenu => menuFile;
	}

	/// <summary>
	/// The release pane's table: one row per release the pane shows, its name, and a box ticked
	/// where the edited assets refer to it; ticking the box assigns the release (or takes it off).
	/// </summary>
	public class ReleasePaneSource : NSTableViewDataSource
	{
		readonly Shared.AssetsReleasePaneVM Pane;

		public ReleasePaneSource(Shared.AssetsReleasePaneVM pane) => Pane = pane;

		public override nint GetRowCount(NSTableView tableView) => Pane.Items.Count;

		/// <summary>
		/// The box column (identifier "IsSelected") gives the tick, the others the release's name.
		/// </summary>
		[Export("tableView:objectValueForTableColumn:row:")]
		public NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			Release release = Pane.Items[(int)row];
			return tableColumn?.Identifier == nameof(Release.IsSelected) ? new NSNumber(Pane.Selected(release) ? 1 : 0) : new NSString(release.Name ?? "");
		}

		[Export("tableView:setObjectValue:forTableColumn:row:")]
		public void SetObjectValue(NSTableView tableView, NSObject value, NSTableColumn tableColumn, nint row)
		{
			if (row >= 0 && row < Pane.Items.Count)
				Pane.ToggleSelection(Pane.Items[(int)row]);
		}
	}
}
