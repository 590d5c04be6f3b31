/*
 * Mac release list pane that loads the current assets' releases into an NSTableView grid and keeps
 * the selected release when it is still listed. It hides the File menu and undo/redo while loaded,
 * and shows the File menu again on unload.
 */
using System;

using AppKit;

using EldaTro.Shared;


namespace EldaTro
{
	public class AssetsReleasePaneVM : Shared.AssetsReleasePaneVM, ISelectionHandler<Release>
	{

	#region Fields

		public NSTableView grid;

	#endregion Fields



	#region Protected methods

		protected override void RefreshList()
		{
			CurrentReleases = AppManager.CurrentAssets.Result.Releases;

			// Sort, Add and reselect run only when a current asset exists and is still among the
			// new releases; otherwise the first item is selected. The grid reloads on both paths.
			if ((CurrentAsset != null) && CurrentReleases.Contains(CurrentAsset))
			{
				Sort(CurrentReleases);
				Add(CurrentReleases);
				SelectItem(CurrentAsset);
			}
			else
			{
				SelectFirstItem();
			}

			grid.ReloadData();
		}

		protected override void OnLoad()
		{
			base.OnLoad();

		//Main menu
			ShowUndo = false;
			ShowRedo = false;
			AppManager.GUI.FileMenu.Hidden = true;
		}
		protected override void OnUnload()
		{
			AppManager.GUI.FileMenu.Hidden = false;

			base.OnUnload();
		}

	#endregion Protected methods

	}

}
