using System;
using System.Linq;
using EldaTro.Api;
using EldaTro.Model;
using EldaTro.Service;
using EldaTro.Shared;
using EldaTro.Web.Pages;

namespace EldaTro
{
    public class BoardGridVM : GridVM<Shared.Board>
    {

		public override void UpdateContent()
		{
			base.UpdateContent();

			// The display column fills the grid width minus 70 points, for example 430 on a 500
			// point grid.
			Grid.Columns.Single(c => c.Tag == "DisplayValues").Width = Width - 70;
		}

		public override void Reload()
		{
			base.Reload();
			var col = Grid.Columns[4];
			// Column 4 shows each board's content count, or 0 when the row or its board is
			// missing.
			col.AllCells.ForEach(cell => ((Cell<ulong>)cell).Value = ((Item<Board>)((IMyRow)cell.Row)?.Content)?.Content?.ContentCount ?? 0);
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
