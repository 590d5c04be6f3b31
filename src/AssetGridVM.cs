using EldaTro.Shared;

namespace EldaTro
{
	public class AssetGridVM : GridVM<Asset>
  {
		/// <summary>
		/// The grid of the catalogue's assets: those of the active batch, or of every batch when
		/// none is active, filtered by the search words and the list's type and status segments.
		/// </summary>
		public AssetGridVM(NSDMTableView tableView, FilterDataDelegate getFilterData = null)
			: base(tableView, ViewSectionID.Assets, getFilterData)
		{
			AllowMultiSelect = true;
			Reload();
			ReloadAssets();
		}

		protected override FastSort<Asset> Sorter => new FastSort<Asset>(SortAscending ? 1 : -1, SortPropertyName);

		protected override System.Collections.Generic.IEnumerable<ColumnID?> HeaderContextMenuItems() => AssetGrid.PossibleColumns;

		protected override bool PassesFilter(Asset asset)
		{
			Batch active = App.CUR.Admin.ActiveBatch;
			if (active != null && asset.BatchID != active.ID)
				return false;
			// The type and status segments, as the batches' (a batch type is its assets' type).
			if (!BatchListTypeVM.Passes((BatchType)asset.AssetType, App.CUR.Options.AssetListTypeFlags) || !AssetListStatusVM.Passes(asset.Status, App.CUR.Options.AssetListStatusFlags))
				return false;
			FilterData filter = FilterData;
			return filter == null || filter.Matches(asset.Title, asset.Description, asset.ESPID, asset.EventID, asset.FileOrigPath);
		}

    protected override void OnContextMenuRowAction(int tag)
		{}

    /// <summary>
    /// Double-click opens the asset with its default application.
    /// </summary>
    protected override void DoubleAction(Asset selectedItem) => selectedItem.URL.AsURL().Perform();

    protected void Admin_ActiveBatchChanged()
		{
			ReloadAssets();
		}

		public override void UpdateContent()
		{}

		/// <summary>
		/// Rebuilds the list from the catalogue's assets, sorted as the grid is.
		/// </summary>
		public void ReloadAssets()
		{
			ReloadItems(App.CUR.Assets.AsList);
		}

		/// <summary>
		/// Unload and Reload must stay paired so the handler is attached at most once.
		/// </summary>
		public override void Unload() => Service.LocalAPI.ActiveBatchChanged -= Admin_ActiveBatchChanged;

		public override void Reload() => Service.LocalAPI.ActiveBatchChanged += Admin_ActiveBatchChanged;
	}
}
