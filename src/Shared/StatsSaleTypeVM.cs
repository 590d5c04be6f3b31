/*
 * Holds the stats' choice of statement types in its own array instead of the options, so the base
 * class's indexes and the two setters write it directly; Includes reads it, and any statement type
 * other than Connect reads the regular entry.
 */
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class StatsSaleTypeVM : SaleTypeVM
    {
        bool[] Include;

        public bool IncludeRegular
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Include[idxRegular] = value;
            }
        }

        public bool IncludeConnect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Include[idxConnect] = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetValueForIndex(int idx, bool value)
        {
            Include[idx] = value;
        }

        protected override bool GetValueForIndex(int idx)
        {
            return Include[idx];
        }

        /// <summary>
        /// Whether sales of a statement of this type count in the stats.
        /// </summary>
        public bool Includes(StatementType statementType) => Include[statementType == StatementType.Connect ? idxConnect : idxRegular];

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsSaleTypeVM()
        {
            // Both entries start true, so every statement type counts until one is turned off.
            Include = new bool[] { true, true };
        }
    }
}
