using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public static class StatementGrid
    {
        /// <summary>
        /// A fresh list is built on every read, so callers may change it without affecting later
        /// reads.
        /// </summary>
        public static IEnumerable<ColumnID?> PossibleColumns
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                List<ColumnID?> ret = new() {
                    ColumnID.thumb_url,
                    ColumnID.statements_title,
                    ColumnID.royalty_per_task,
                    ColumnID.completed,
                    ColumnID.task_landed,
                    ColumnID.member_id,
                    ColumnID.member_email,
                    ColumnID.member_task_url,
                    ColumnID.statementitem_id,
                    ColumnID.action
                };
                return ret;
            }
        }

        /// <summary>
        /// Every read returns a new, empty command list.
        /// </summary>
        public static IEnumerable<GridCommand> ContextMenu {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return new List<GridCommand>();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CommandExec(StatementGridCommand command, IList<Statement> statements, string param = "", IDataGridVM<Statement> dataGridVM = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecDelete(IList<Statement> statements)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecCopy(IList<Statement> statements, IDataGridVM<Statement> dataGridVM = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecExport(IList<Statement> statements)
        {
        }
    }
}
