/*
 * Backs the reviews grid: it loads the catalogue's reviews, sorts them with a review sort, and
 * keeps those whose ESPID or status name match the search words; it defines no double-click action
 * of its own.
 */
using EldaTro.Shared;

namespace EldaTro
{
	public class ReviewGridVM : GridVM<Review>
  {
		/// <summary>
		/// The grid of the reviews sync fetched, filtered by the search words.
		/// </summary>
		public ReviewGridVM(NSDMTableView tableView, FilterDataDelegate getFilterData = null)
			: base(tableView, ViewSectionID.Reviews, getFilterData)
		{
			AllowMultiSelect = true;
			Reload();
		}

		protected override FastSort<Review> Sorter => new ReviewSort(SortAscending ? 1 : -1, SortPropertyName);

		protected override System.Collections.Generic.IEnumerable<ColumnID?> HeaderContextMenuItems() => ReviewGrid.PossibleColumns;

		protected override bool PassesFilter(Review item)
		{
			FilterData filter = FilterData;
			// The status is matched by its enum name as text, so searching for a status name finds
			// reviews in that state.
			return filter == null || filter.Matches(item.ESPID, item.Status.ToString());
		}

    public override void UpdateContent()
		{}

    protected override void OnContextMenuRowAction(int tag)
		{}

    protected void Admin_ActiveBatchChanged()
		{}

		/// <summary>
		/// The catalogue's reviews.
		/// </summary>
		public override void Reload()
		{
			// Used by the constructor and again by the list controller's Refresh.
			ReloadItems(App.CUR.Reviews.AsList);
		}

		public override void Unload()
		{
			base.Unload();
		}
	}
}
