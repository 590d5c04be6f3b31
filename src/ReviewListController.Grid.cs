using System.Collections.Specialized;
using EldaTro.Shared;

namespace EldaTro
{
	/// <summary>
	/// The reviews' grid, its commands and its preview.
	/// </summary>
	public partial class ReviewListController
	{
		ReviewGridVM GridVM;
		ReviewPreviewVM PreviewVM;

		/// <summary>
		/// The grid that lists the reviews sync fetched.
		/// </summary>
		public ReviewGridVM Grid => GridVM;

		/// <summary>
		/// Runs a grid command on the selected reviews.
		/// </summary>
		public void Exec(ReviewGridCommand command)
		{
			ReviewGrid.CommandExec(command, GridVM.SelectedItemList, "", GridVM);
		}

		void Preview_SelectionChanged() => PreviewVM.SelectionChanged(GridVM.SelectedItemList);

		void Reviews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => BeginInvokeOnMainThread(Refresh);
	}
}
