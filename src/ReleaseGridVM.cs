/*
 * Backs the releases grid: it loads the catalogue's releases, sorts them with a release sort, and
 * keeps those whose name or file name match the search. It posts a notification whenever content
 * is rebound or the selection changes, which the release list controller observes to raise the
 * table's events and update its preview. Double-click reveals the release's file in Finder.
 */
using System.IO;
using System.Net.Http;

using MetadataExtractor;

using EldaTro.Shared;

using Directories = System.IO.Directory;

namespace EldaTro
{
	#region GridVMs
	public class ReleaseGridVM : GridVM<Release>
  {
		/// <summary>
		/// The grid of the catalogue's releases, filtered by the search words.
		/// </summary>
		public ReleaseGridVM(NSDMTableView tableView, FilterDataDelegate getFilterData = null)
			: base(tableView, ViewSectionID.Releases, getFilterData)
		{
			AllowMultiSelect = true;
			Reload();
		}

		protected override FastSort<Release> Sorter => new ReleaseSort(SortAscending ? 1 : -1, SortPropertyName);

		protected override System.Collections.Generic.IEnumerable<ColumnID?> HeaderContextMenuItems() => ReleaseGrid.PossibleColumns;

		protected override bool PassesFilter(Release release)
		{
			FilterData filter = FilterData;
			// With no filter data, every release is shown.
			return filter == null || filter.Matches(release.Name, release.FileName);
		}

    /// <summary>
    /// The grid's rows were rebound: its observers hear of it.
    /// </summary>
    public override void UpdateContent()
		{
			// Posted with a null sender, so any observer registered for the name hears it, not
			// only the controller that owns this grid.
			Foundation.NSNotificationCenter.DefaultCenter.PostNotificationName(ContentChangedNotification, null);
		}

		public override void SelectionDidChange(Foundation.NSNotification notification)
		{
			// The base handling runs before observers are notified.
			base.SelectionDidChange(notification);
			Foundation.NSNotificationCenter.DefaultCenter.PostNotificationName(SelectionChangedNotification, null);
		}

		protected override void OnContextMenuRowAction(int tag)
		{}

    protected override void DoubleAction(Release selectedItem) => selectedItem.URL.AsURL().RevealInFinder();

    public override void Reload()
		{
			ReloadItems(App.CUR.Releases.AsList);
		}

		public override void Unload()
		{
			base.Unload();
		}
	}
	#endregion GridVMs
}
