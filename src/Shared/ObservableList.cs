/*
 * A List<T> that raises CollectionChanged after each change made through its own members, with the
 * positions and items a bound view needs to follow the change. Each changing member hides its
 * List<T> counterpart with new, so calls made through a List<T> reference run the base method and
 * raise nothing. Setting IsNotifying to false silences every notice, and no catch-up notice is
 * sent when it is set back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class ObservableList<T> :
			List<T>, IObservableList<T>, INotifyCollectionChanged
	{
		/// <summary>
		/// This is a List<T> that notifies when its members get
		/// added or removed.
		/// </summary>

		public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
		/// <summary>
		/// While this is false, OnCollectionChanged drops every notice, so listeners can fall out
		/// of step with the contents.
		/// </summary>
		public bool IsNotifying;

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public ObservableList () { IsNotifying = true; }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void Add (T item) { base.Add(item); OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, Count - 1)); }

		/// <summary>
		/// The source is copied first, so it is enumerated only once and the notice lists exactly
		/// the added items. start is the old Count: with 3 items and 2 added, start is 3.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void AddRange (IEnumerable<T> collection) { var items = new List<T>(collection); int start = Count; base.AddRange(items); OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items, start)); }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void Clear () { base.Clear(); OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)); }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void Insert (int i, T item) { base.Insert(i, item); OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, i)); }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void InsertRange (int i, IEnumerable<T> collection) { var items = new List<T>(collection); base.InsertRange(i, items); OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items, i)); }

		/// <summary>
		/// Only the first equal item is removed. An absent item changes nothing and raises no
		/// notice.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void Remove (T item) { int i = IndexOf(item); if (i < 0) return; base.RemoveAt(i); OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, i)); }

		/// <summary>
		/// The removed items are not collected, so a Reset is sent instead, and only when at least
		/// one item was removed.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void RemoveAll (Predicate<T> match) { if (base.RemoveAll(match) > 0) OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)); }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void RemoveAt (int i) { T item = base[i]; base.RemoveAt(i); OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, i)); }

		/// <summary>
		/// The items are copied out before removal so that the notice can list them.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
	public new void RemoveRange (int index, int count) { var items = GetRange(index, count); base.RemoveRange(index, count); OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items, index)); }

	/// <summary>
	/// A write raises a Replace notice; reads go through the base List&lt;T&gt; indexer.
	/// </summary>
	new public T this[int index]
        {
            [MethodImpl (MethodImplOptions.NoInlining)] 
            get { return base[index]; }
            set { T old = base[index]; base[index] = value; OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old, index)); }
        }
        [MethodImpl (MethodImplOptions.NoInlining)] 
	protected void OnCollectionChanged (NotifyCollectionChangedEventArgs args) { if (IsNotifying) CollectionChanged?.Invoke(this, args); }
	}
}
