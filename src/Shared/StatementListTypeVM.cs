/*
 * Keeps the statement list's type choice in the options: the base class's indexes read and write
 * either the Connect flag or the regular flag there, and nothing follows a write.
 */
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class StatementListTypeVM : SaleTypeVM
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetValueForIndex(int idx, bool value)
        {
            // Every index other than idxConnect stands for the regular flag, both here and when
            // reading.
            App.CUR.Options.SetStatementListTypeFlag(value, idx == idxConnect ? Options.StatementListTypeFlag_Connect : Options.StatementListTypeFlag_Regular);
        }

        protected override bool GetValueForIndex(int idx)
        {
            return (App.CUR.Options.StatementListTypeFlags & (idx == idxConnect ? Options.StatementListTypeFlag_Connect : Options.StatementListTypeFlag_Regular)) != 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetValueFinalize()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatementListTypeVM()
        {
        }
    }
}
