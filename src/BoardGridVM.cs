using System;
using System.Linq;
using EldaTro.Shared;

namespace EldaTro
{
    public class BoardGridVM : GridVM<Shared.Board>
    {
        /// <summary>
        /// The catalogue's boards, filtered by their list and the search words.
        /// </summary>
        public BoardGridVM(NSDMTableView tableView, FilterDataDelegate getFilterData = null)
            : base(tableView, ViewSectionID.Boards, getFilterData)
        {
            AllowMultiSelect = true;
            Reload();
        }

        protected override FastSort<Board> Sorter => new BoardSort(SortAscending ? 1 : -1, SortPropertyName);

        protected override System.Collections.Generic.IEnumerable<ColumnID?> HeaderContextMenuItems() => BoardGrid.PossibleColumns;

        /// <summary>
        /// Shown when its list (own or shared, Options' board list type flags) is wanted and the search words match.
        /// </summary>
        protected override bool PassesFilter(Board board)
        {
            int listFlag = board.Type == BoardType.Invited ? Options.BoardListTypeFlag_Shared : Options.BoardListTypeFlag_Owned;
            if ((App.CUR.Options.BoardListTypeFlags & listFlag) == 0)
                return false;
            FilterData filter = FilterData;
            return filter == null || filter.Matches(board.Name, board.Description, board.APIID);
        }

		public override void UpdateContent()
		{
		}

		public override void Reload()
		{
			this.ReloadFrom(App.CUR.Boards.ToList());
		}


		protected override void OnContextMenuRowAction(int tag)
		{
			base.OnContextMenuRowAction(tag);
		}

		public override void Unload()
		{
			// The completion callback is cleared before the base unload, so no late update reaches
			// this grid.
			App.VM.Boards.UpdateContentComplete = null;
			base.Unload();
		}
    }
}
