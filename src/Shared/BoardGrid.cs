using System.Collections.Generic;

using System.Runtime.CompilerServices;
using EldaTro.Shared;

namespace EldaTro.Shared
{
    /// <summary>
    /// These are the columns, context-menu commands and command handlers for grids that list
    /// boards.
    /// </summary>
    public static class BoardGrid
    {
        public static System.Collections.Generic.IEnumerable<ColumnID?> PossibleColumns
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                List<ColumnID?> columns = new List<ColumnID?>();
                return columns;
            }
        }

        public static System.Collections.Generic.IEnumerable<GridCommand> ContextMenu
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                List<GridCommand> commands = new List<GridCommand>();
                return commands;
            }
        }

        /// <summary>
        /// All commands go through this method. param carries extra text that some commands need,
        /// such as the batch or asset ID, and dataGridVM is used only when copying.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CommandExec(BoardGridCommand command, System.Collections.Generic.IList<Board> boards, string param = "", IDataGridVM<Board> dataGridVM = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecDelete(System.Collections.Generic.IList<Board> boards)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecGoToBatch(System.Collections.Generic.IList<Board> boards, string param)
        {
        }

        /// <summary>
        /// param names the asset master ID to take out of each selected board.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecRemoveAsset(System.Collections.Generic.IList<Board> boards, string param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecViewOnSite(System.Collections.Generic.IList<Board> boards)
        {
        }

        /// <summary>
        /// With a grid view model the copy can follow the grid's layout; it is optional, so callers
        /// without a grid can still copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecCopy(System.Collections.Generic.IList<Board> boards, IDataGridVM<Board> dataGridVM = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecExport(System.Collections.Generic.IList<Board> boards)
        {
        }
    }
}
