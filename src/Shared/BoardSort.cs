/*
 * Sorts boards in the given direction by the named property: the direction goes to FastSort and
 * the property name is stored in SortProperty.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class BoardSort : FastSort<Board>
    {
        protected static Dictionary<BoardSource, int> SourceSortOrders = new Dictionary<BoardSource, int>() { };
        protected static Dictionary<BoardType, int> TypeSortOrders = new Dictionary<BoardType, int>() { };
        protected static Dictionary<BoardStatus, int> StatusSortOrders = new Dictionary<BoardStatus, int>() { };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoardSort(int dir, string sortProperty) : base(dir)
        {
            SortProperty = sortProperty;
        }
    }
}
