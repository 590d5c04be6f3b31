/*
 * Backs the batches grid: it loads the catalogue's batches, sorts them with a batch sort, shows
 * only those that pass both the search and the list's type and status segments, and on
 * double-click reveals the batch's location in Finder.
 */
using EldaTro.Shared;

namespace EldaTro
{
	public class BatchGridVM : GridVM<Batch>
	{
		/// <summary>
		/// The grid of the catalogue's batches, filtered by the search words and the list's type and
		/// status segments.
		/// </summary>
		public BatchGridVM(NSDMTableView tableView, FilterDataDelegate getFilterData = null)
			: base(tableView, ViewSectionID.Batches, getFilterData)
		{
			AllowMultiSelect = true;
			Reload();
		}

		/// <summary>
		/// Each read builds a new sorter from the current direction and column, so a change to
		/// either is used on the next sort; 1 sorts ascending and -1 descending.
		/// </summary>
		protected override FastSort<Batch> Sorter => new BatchSort(SortAscending ? 1 : -1, SortPropertyName);

		protected override System.Collections.Generic.IEnumerable<ColumnID?> HeaderContextMenuItems() => BatchGrid.PossibleColumns;

		protected override bool PassesFilter(Batch batch)
		{
			FilterData filter = FilterData;
			// The search test comes first: the words are matched against the name, note and IDs,
			// and the optional batch predicate must also pass; a missing predicate counts as a
			// pass.
			if (filter != null && !(filter.Matches(batch.Name, batch.Note, batch.ESPID, batch.EventID, batch.BriefID) && (filter.BatchPredicate?.Invoke(batch) ?? true)))
				return false;
			// Both segment tests must pass, so a batch hidden by either the type or the status
			// flags stays hidden whatever the search.
			return BatchListTypeVM.Passes(batch.Type, App.CUR.Options.BatchListTypeFlags)
				&& BatchListStatusVM.Passes(batch.Status, App.CUR.Options.BatchListStatusFlags);
		}

		public override void UpdateContent()
		{}

		protected override void OnContextMenuRowAction(int tag)
		{}

		protected override void DoubleAction(Batch selectedItem) => selectedItem.URL.AsURL().RevealInFinder();

		public override void Reload()
		{
			// Serves as both the constructor's first load and later refreshes.
			ReloadItems(App.CUR.Batches.AsList);
		}

		public override void Unload()
		{
			base.Unload();
		}
	}
}
