/*
 * Supplies the term grid's choosable columns and its three context commands, and runs those
 * commands on the selected terms. CommandExec ignores a null or empty selection, then dispatches
 * to the Exec method for the command. Any command not in its switch does nothing.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
    public static class TermGrid
    {
        public static System.Collections.Generic.IEnumerable<ColumnID?> PossibleColumns
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                List<ColumnID?> columns = new List<ColumnID?> {
                    ColumnID.Term_Text, ColumnID.Term_UseCount, ColumnID.Term_Downloads, ColumnID.Term_Royalty,
                    ColumnID.Term_RoyaltyUS, ColumnID.Term_RoyaltyNonUS, ColumnID.Term_LastDownloadedAt, ColumnID.Term_RPD,
                };
                return columns;
            }
        }

        public static System.Collections.Generic.IEnumerable<GridCommand> ContextMenu
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                List<GridCommand> commands = new List<GridCommand> {
                    new GridCommand(TermGridCommand.GoToBatch, 3),
                    new GridCommand(TermGridCommand.Copy, 3),
                    new GridCommand(TermGridCommand.Export, 3),
                };
                return commands;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CommandExec(TermGridCommand command, System.Collections.Generic.IList<Term> terms, string param = "", IDataGridVM<Term> dataGridVM = null)
        {
            // This check guards every handler, so each one may read terms[0].
            if (terms == null || terms.Count == 0)
                return;
            switch (command)
            {
                case TermGridCommand.GoToBatch: ExecGoToBatch(terms, param); break;
                case TermGridCommand.Copy: ExecCopy(terms, dataGridVM); break;
                case TermGridCommand.Export: ExecExport(terms); break;
            }
        }

        /// <summary>
        /// Only the first term is looked up, and assets with null term references are skipped.
        /// Batches follow asset order, one entry per matching asset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecGoToBatch(System.Collections.Generic.IList<Term> terms, string param)
        {
            // The batch of the first asset that carries the term; param names a batch to prefer.
            var batches = App.CUR.Assets.AsList.Where(a => a.TermRefs != null && a.TermRefs.Contains(terms[0].ID))
                .Select(a => App.CUR.Batches.AsList.FirstOrDefault(b => b.ID == a.BatchID)).Where(b => b != null).ToList();
            // An empty param takes the first batch found, and a param that names no batch falls
            // back to it as well.
            Batch batch = batches.FirstOrDefault(b => string.IsNullOrEmpty(param) || b.Name == param) ?? batches.FirstOrDefault();
            if (batch != null)
                Env.Platform.GotoUISection(UISection.Batches, batch);
        }

        /// <summary>
        /// Term texts are joined with CRLF, so two terms copy as two lines. string.Join turns a
        /// null text into an empty line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecCopy(System.Collections.Generic.IList<Term> terms, IDataGridVM<Term> dataGridVM = null)
        {
            // One term per line.
            Env.Platform.StoreToClipboard(string.Join("\r\n", terms.Select(t => t.Text)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecExport(System.Collections.Generic.IList<Term> terms)
        {
            // Hands the whole selection to the platform's export, tagged as a term export.
            Env.Platform.DoExport(ExportType.Term, terms);
        }
    }
}
