using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Sale-type filter for statement lists, with a finalize step after per-index values.
    /// </summary>
    public class StatementListTypeVM : SaleTypeVM
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetValueForIndex(int idx, bool value)
        {
        }

        /// <summary>
        /// Runs once after all per-index values have been set.
        /// </summary>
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
