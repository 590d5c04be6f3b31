using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace EldaTro.Shared
{
    /// <summary>
    /// These are the columns, context-menu commands and command handlers for grids that list search
    /// terms.
    /// </summary>
    public static class TermGrid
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
        /// All term commands go through this method. param is used by the go-to-batch command, and
        /// dataGridVM only by copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CommandExec(TermGridCommand command, System.Collections.Generic.IList<Term> terms, string param = "", IDataGridVM<Term> dataGridVM = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecGoToBatch(System.Collections.Generic.IList<Term> terms, string param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecCopy(System.Collections.Generic.IList<Term> terms, IDataGridVM<Term> dataGridVM = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecExport(System.Collections.Generic.IList<Term> terms)
        {
        }
    }
}
