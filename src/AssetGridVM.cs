using EldaTro.Shared;

namespace EldaTro
{
	public class AssetGridVM : GridVM<Asset>
  {
    protected override void OnContextMenuRowAction(int tag)
		{}

    /// <summary>
    /// Double-click opens the asset with its default application.
    /// </summary>
    protected override void DoubleAction(Asset selectedItem) => selectedItem.URL.AsURL().Perform();

    protected void Admin_ActiveBatchChanged()
		{}

		public override void UpdateContent()
		{}

		/// <summary>
		/// Unload and Reload must stay paired so the handler is attached at most once.
		/// </summary>
		public override void Unload() => Service.LocalAPI.ActiveBatchChanged -= Admin_ActiveBatchChanged;

		public override void Reload() => Service.LocalAPI.ActiveBatchChanged += Admin_ActiveBatchChanged;
	}
}
