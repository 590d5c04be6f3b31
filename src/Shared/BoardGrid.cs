/*
 * Supplies the board grid with its choosable columns and its context menu, and runs grid commands
 * on the selected boards. CommandExec is the single entry point: it ignores a null or empty
 * selection and passes each listed command to its Exec method. Those methods act through the
 * boards themselves, the app's catalogues and Env.Platform. A command not in the switch does
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;

using System.Runtime.CompilerServices;
using EldaTro.Shared;

namespace EldaTro.Shared
{
    public static class BoardGrid
    {
        public static System.Collections.Generic.IEnumerable<ColumnID?> PossibleColumns
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                List<ColumnID?> columns = new List<ColumnID?> {
                    ColumnID.Board_Name, ColumnID.Board_Type, ColumnID.Board_Source, ColumnID.Board_LocalAssetCount, ColumnID.Board_Description,
                    ColumnID.Board_AddedAt, ColumnID.Board_UpdatedAt, ColumnID.Board_Downloads, ColumnID.Board_Royalty, ColumnID.Board_STR,
                };
                return columns;
            }
        }

        public static System.Collections.Generic.IEnumerable<GridCommand> ContextMenu
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Only these four commands are offered in the menu. GoToBatch and RemoveAsset run
                // only when a caller passes them to CommandExec directly.
                List<GridCommand> commands = new List<GridCommand> {
                    new GridCommand(BoardGridCommand.ViewOnSite, 3),
                    new GridCommand(BoardGridCommand.Delete, 3),
                    new GridCommand(BoardGridCommand.Copy, 3),
                    new GridCommand(BoardGridCommand.Export, 3),
                };
                return commands;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CommandExec(BoardGridCommand command, System.Collections.Generic.IList<Board> boards, string param = "", IDataGridVM<Board> dataGridVM = null)
        {
            // This check guards every handler, so each Exec method may assume at least one board.
            if (boards == null || boards.Count == 0)
                return;
            switch (command)
            {
                case BoardGridCommand.Delete: ExecDelete(boards); break;
                case BoardGridCommand.ViewOnSite: ExecViewOnSite(boards); break;
                case BoardGridCommand.GoToBatch: ExecGoToBatch(boards, param); break;
                case BoardGridCommand.RemoveAsset: ExecRemoveAsset(boards, param); break;
                case BoardGridCommand.Copy: ExecCopy(boards, dataGridVM); break;
                case BoardGridCommand.Export: ExecExport(boards); break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecDelete(System.Collections.Generic.IList<Board> boards)
        {
            // Iterates a copy, because Delete removes each board from the app's Boards collection,
            // which may be the very list passed in.
            foreach (Board board in boards.ToList())
                board.Delete();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecGoToBatch(System.Collections.Generic.IList<Board> boards, string param)
        {
            // The batch of the first of the board's assets that the catalogue holds; param names a batch to prefer.
            var ids = boards[0].AssetMasterIDs ?? new List<string>();
            // Only the first board is used. Batches come in the order of the app's asset list, one
            // entry per matching asset, so a batch can appear more than once.
            var batches = App.CUR.Assets.AsList.Where(a => ids.Contains(a.MasterID))
                .Select(a => App.CUR.Batches.AsList.FirstOrDefault(b => b.ID == a.BatchID)).Where(b => b != null).ToList();
            // An empty param takes the first batch, and a name that matches none also falls back
            // to the first. With batches A then B, param "B" gives B and param "C" gives A.
            Batch batch = batches.FirstOrDefault(b => string.IsNullOrEmpty(param) || b.Name == param) ?? batches.FirstOrDefault();
            if (batch != null)
                Env.Platform.GotoUISection(UISection.Batches, batch);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecRemoveAsset(System.Collections.Generic.IList<Board> boards, string param)
        {
            // param is the master ID to remove. A board without it is left unchanged and sends no
            // notice.
            foreach (Board board in boards)
                board.RemoveAsset(param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecViewOnSite(System.Collections.Generic.IList<Board> boards)
        {
            // Opens one browser view per board that allows the site and has a non-empty URL; all
            // other boards are skipped.
            foreach (Board board in boards.Where(b => b.AllowViewOnSite && !string.IsNullOrEmpty(b.SiteURL)))
                Env.Platform.ShowInBrowser(board.SiteURL);
        }

        /// <summary>
        /// Fields are joined by a semicolon and lines by CRLF, so a board named Travel with 12
        /// assets copies as Travel;12. A semicolon inside a name is copied as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecCopy(System.Collections.Generic.IList<Board> boards, IDataGridVM<Board> dataGridVM = null)
        {
            // One board per line: its name and its asset count.
            Env.Platform.StoreToClipboard(string.Join("\r\n", boards.Select(b => b.Name + ";" + b.AssetCount)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecExport(System.Collections.Generic.IList<Board> boards)
        {
            // Hands the whole selection to the platform's export, tagged as a board export.
            Env.Platform.DoExport(ExportType.Board, boards);
        }
    }
}
