using EldaTro.Shared;

namespace EldaTro
{
	public class ReviewGridVM : GridVM<Review>
  {
    public override void UpdateContent()
		{}

    protected override void OnContextMenuRowAction(int tag)
		{}

    /// <summary>
    /// Not subscribed to ActiveBatchChanged, unlike AssetGridVM.
    /// </summary>
    protected void Admin_ActiveBatchChanged()
		{}

		public override void Reload()
		{}

		public override void Unload()
		{}
	}
}
