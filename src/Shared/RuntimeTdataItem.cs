using System;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Runtime item for a data file, overriding extension and whether it is wanted.
    /// </summary>
    public class RuntimeTdataItem : RuntimeItem
    {
        public override string Extension { [MethodImpl(MethodImplOptions.NoInlining)] get => ".tdata"; }

        public override bool IsWanted { [MethodImpl(MethodImplOptions.NoInlining)] get => true; }

        /// <summary>
        /// A term data file of the runtime folder.
        /// </summary>
        public RuntimeTdataItem(string filename) : base(filename)
        {
        }

        /// <summary>
        /// An item whose file name the caller sets.
        /// </summary>
        public RuntimeTdataItem()
        {
        }
    }
}
