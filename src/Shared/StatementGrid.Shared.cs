/*
 * Static definitions and actions for a grid of statements: the columns it may show, a three-entry
 * context menu, and the handlers behind that menu. CommandExec is the entry point. It ignores a
 * null or empty selection and routes Delete, Copy and Export to ExecDelete, ExecCopy and
 * ExecExport, while any other command does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public static class StatementGrid
    {
        /// <summary>
        /// Each read builds a new list, so a caller may change what it gets back without affecting
        /// later reads. The columns come in the order listed.
        /// </summary>
        public static IEnumerable<ColumnID?> PossibleColumns
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                List<ColumnID?> ret = new() {
                    ColumnID.Statement_Period,
                    ColumnID.Statement_Type,
                    ColumnID.Statement_ContractID,
                    ColumnID.Statement_ContractName,
                    ColumnID.Statement_ItemCount,
                    ColumnID.Statement_Actual_GrossRoyalty,
                    ColumnID.Statement_Totals_NetPayment,
                    ColumnID.Statement_RoyaltyPayDate,
                    ColumnID.Statement_FileOrigName,
                    ColumnID.Statement_AddedAt
                };
                return ret;
            }
        }

        /// <summary>
        /// Every read returns a new command list.
        /// </summary>
        public static IEnumerable<GridCommand> ContextMenu {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return new List<GridCommand> {
                    new GridCommand(StatementGridCommand.Delete, 3),
                    new GridCommand(StatementGridCommand.Copy, 3),
                    new GridCommand(StatementGridCommand.Export, 3),
                };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CommandExec(StatementGridCommand command, IList<Statement> statements, string param = "", IDataGridVM<Statement> dataGridVM = null)
        {
            // When this returns early for an empty selection, no handler runs: nothing is deleted,
            // nothing is copied to the clipboard and no export starts.
            if (statements == null || statements.Count == 0)
                return;
            switch (command)
            {
                case StatementGridCommand.Delete: ExecDelete(statements); break;
                case StatementGridCommand.Copy: ExecCopy(statements, dataGridVM); break;
                case StatementGridCommand.Export: ExecExport(statements); break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecDelete(IList<Statement> statements)
        {
            // A statement goes with its sales.
            foreach (Statement statement in statements)
            {
                // Linked sales are deleted before the statement is taken out of
                // App.CUR.Statements, for each statement in turn.
                statement.DeleteLinkedSales();
                App.CUR.Statements.Remove(statement);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecCopy(IList<Statement> statements, IDataGridVM<Statement> dataGridVM = null)
        {
            // One row per statement: contract and period, item count and gross royalty.
            var sb = new System.Text.StringBuilder();
            foreach (Statement statement in statements)
                sb.Append($"{statement.ContractAndPeriod};{statement.ItemCount};{statement.Actual_GrossRoyalty.ToStringMonetaryAmount()}\r\n");
            Env.Platform.StoreToClipboard(sb.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecExport(IList<Statement> statements)
        {
            // The whole selection goes to the platform export in a single call.
            Env.Platform.DoExport(ExportType.Statement, statements);
        }
    }
}
