/*
 * Orders history items by Sequence for any sort property, multiplying the comparison by dir so a
 * negative dir reverses the order.
 */
using System.Runtime.CompilerServices;
using EldaTro.Shared;

namespace EldaTro.Shared
{
	public class HistorySort : FastSort<HistoryItem>
	{
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public HistorySort (int dir, string sortProperty)
	    {
		    sortColumnDelegate = (ageA, ageB) => ageA.Sequence.Compare(ageB.Sequence) * dir;
	    }
	}
}
