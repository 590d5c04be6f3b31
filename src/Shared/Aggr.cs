using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace EldaTro.Shared
{
	/// <summary>
	/// Base for counters that raise PropertyChanged so that bound UI updates.
	/// </summary>
	public abstract class Aggr : INotifyPropertyChanged
	{
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Backing value for Count; AddItem and RemoveItem are the subclass hooks that change it.
		/// </summary>
		protected int _Count;

		/// <summary>
		/// Guards the aggregation's totals; one thread may take it again while it holds it.
		/// </summary>
		protected readonly System.Threading.ReaderWriterLockSlim TTLock = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);

		/// <summary>
		/// The IDs of the items in the aggregation.
		/// </summary>
		protected readonly System.Collections.Generic.HashSet<System.Guid> _Dict = new System.Collections.Generic.HashSet<System.Guid>();

		/// <summary>
		/// Raised when items are added or removed.
		/// </summary>
		public event System.Action<NotificationType, System.EventArgs> Changed;

		protected void OnChanged (NotificationType type, System.EventArgs args) => Changed?.Invoke(type, args);
		public int Count { [MethodImpl (MethodImplOptions.NoInlining)] 
	get; }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public virtual void Clear () { _Dict.Clear(); }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	protected void AddItem () { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	protected void RemoveItem () { }

		/// <summary>
		/// Virtual so a subclass can raise further properties alongside Count.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
	public virtual void NotifyPropertyChanged () { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	protected Aggr () { }
	}
}
