using System;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Runtime item for a data file, overriding extension and whether it is wanted.
    /// </summary>
    public class RuntimeTdataItem : RuntimeItem
    {
        public override String Extension
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
        }

        public override bool IsWanted
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
        }
    }
}
