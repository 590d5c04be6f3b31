using EldaTro.Shared;

namespace EldaTro
{
	#region GridVMs
	/// <summary>
	/// Empty overrides of GridVM&lt;HistoryItem&gt;. No double-click action is defined here.
	/// </summary>
	public class HistoryGridVM : GridVM<HistoryItem>
	{
		public override void UpdateContent()
		{}

		protected override void OnContextMenuRowAction(int tag)
		{}

	  public override void Reload()
	  {}

		public override void Unload()
		{}
	}
	#endregion GridVMs
}
