using System.Collections.Generic;
using System.Runtime.CompilerServices;
using EldaTro.Shared;

namespace EldaTro.Shared
{
	/// <summary>
	/// Observable list of history items, each numbered by a sequence that drives its sort order.
	/// </summary>
	public class History : ObservableList<HistoryItem>
	{
	    public int NextSequence
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get;
	    }

	    public List<HistoryItem> AsList
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get;
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void Add (HistoryItem item)
	    {
	    }

	    /// <summary>
	    /// Overload that also attaches a result text to the item.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void Add (HistoryItem item, string result)
	    {
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public History ()
	    {
	    }
	}
}
