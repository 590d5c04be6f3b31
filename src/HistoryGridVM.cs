using EldaTro.Shared;

namespace EldaTro
{
	#region GridVMs
	/// <summary>
	/// GridVM&lt;HistoryItem&gt; of the processing history. No double-click action is defined here.
	/// </summary>
	public class HistoryGridVM : GridVM<HistoryItem>
	{
		/// <summary>
		/// The grid of the processing history, filtered by the search words.
		/// </summary>
		public HistoryGridVM(NSDMTableView tableView, FilterDataDelegate getFilterData = null)
			: base(tableView, ViewSectionID.History, getFilterData)
		{
			AllowMultiSelect = true;
			Reload();
		}

		protected override FastSort<HistoryItem> Sorter => new HistorySort(SortAscending ? 1 : -1, SortPropertyName);

		protected override System.Collections.Generic.IEnumerable<ColumnID?> HeaderContextMenuItems() => HistoryGrid.PossibleColumns;

		protected override bool PassesFilter(HistoryItem item)
		{
			FilterData filter = FilterData;
			return filter == null || filter.Matches(item.Action, item.Result, item.BatchName) && (filter.HistoryPredicate?.Invoke(item) ?? true);
		}

		public override void UpdateContent()
		{}

		protected override void OnContextMenuRowAction(int tag)
		{}

		/// <summary>
		/// The history's items, in the order of their sequence numbers.
		/// </summary>
	  public override void Reload()
	  {
			ReloadItems(App.CUR.History.AsList);
	  }

		public override void Unload()
		{
			base.Unload();
		}
	}
	#endregion GridVMs
}
