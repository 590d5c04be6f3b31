/*
 * Keeps history items in a list and numbers each added item one past the last. NextSequence,
 * AsList and Add share the lock on the list itself.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using EldaTro.Shared;

namespace EldaTro.Shared
{
	public class History : ObservableList<HistoryItem>
	{
	    public int NextSequence
	    {
		    // An empty list gives 1, and a last item numbered 7 gives 8. The lock is re-entrant,
		    // so Add can read this inside its own lock.
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get { lock (this) return Count == 0 ? 1 : ((List<HistoryItem>)this)[Count - 1].SequenceNr + 1; }
	    }

	    public List<HistoryItem> AsList
	    {
		    // Returns a copy, so callers can iterate it while items are being added.
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get { lock (this) return new List<HistoryItem>(this); }
	    }

	    /// <summary>
	    /// Numbers the item with the next sequence and appends it.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void Add (HistoryItem item)
	    {
		    lock (this)
		    {
			    item.SequenceNr = NextSequence;
			    base.Add(item);
		    }
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void Add (HistoryItem item, string result)
	    {
		    item.Result = result;
		    Add(item);
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public History ()
	    {
	    }
	}
}
