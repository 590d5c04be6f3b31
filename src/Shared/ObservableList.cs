using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	/// <summary>
	/// Hides the List&lt;T&gt; mutators with new, so a call through a plain List&lt;T&gt; or
	/// IList&lt;T&gt; reference raises no CollectionChanged.
	/// </summary>
	public class ObservableList<T> :
			List<T>, IObservableList<T>, INotifyCollectionChanged
	{
		/// <summary>
		/// This is a List<T> that notifies when its members get
		/// added or removed.
		/// </summary>

		public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
		/// <summary>
		/// Public flag that callers can turn off while making bulk changes.
		/// </summary>
		public bool IsNotifying;

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public ObservableList () { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void Add (T item) { }

		/// <summary>
		/// AddRange and InsertRange take any IEnumerable&lt;T&gt;, so a lazy sequence passed in is
		/// enumerated by the call.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void AddRange (IEnumerable<T> collection) { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void Clear () { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void Insert (int i, T item) { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void InsertRange (int i, IEnumerable<T> collection) { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void Remove (T item) { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void RemoveAll (Predicate<T> match) { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void RemoveAt (int i) { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void RemoveRange (int index, int count) { }

	/// <summary>
	/// Only a setter is redeclared; reads go through the base List&lt;T&gt; indexer.
	/// </summary>
	new public T this[int index]
        {
            [MethodImpl (MethodImplOptions.NoInlining)] 
            set { }
        }
        [MethodImpl (MethodImplOptions.NoInlining)] 
	protected void OnCollectionChanged (NotifyCollectionChangedEventArgs args) { }
	}
}
