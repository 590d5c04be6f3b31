/*
 * Sorts terms in the given direction through FastSort.
 */
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class TermSort : FastSort<Term>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TermSort(int dir, string sortProperty) : base(dir)
        {
        }
    }
}
