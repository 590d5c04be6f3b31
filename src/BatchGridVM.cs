using EldaTro.Shared;

namespace EldaTro
{
	public class BatchGridVM : GridVM<Batch>
	{
		public override void UpdateContent()
		{}

		protected override void OnContextMenuRowAction(int tag)
		{}

		/// <summary>
		/// Double-click reveals the batch in Finder rather than opening it.
		/// </summary>
		protected override void DoubleAction(Batch selectedItem) => selectedItem.URL.AsURL().RevealInFinder();

		public override void Reload()
		{}

		public override void Unload()
		{}
	}
}
