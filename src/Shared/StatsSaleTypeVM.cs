using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Sale-type filter for statistics, holding one include flag per choice index.
    /// </summary>
    public class StatsSaleTypeVM : SaleTypeVM
    {
        /// <summary>
        /// Indexed by the same choice positions that SetValueForIndex receives.
        /// </summary>
        bool[] Include;

        public bool IncludeRegular
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public bool IncludeConnect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Called per index; idx must fall inside the Include array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetValueForIndex(int idx, bool value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsSaleTypeVM()
        {
        }
    }
}
