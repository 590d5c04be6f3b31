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
		public int Count { [MethodImpl (MethodImplOptions.NoInlining)] 
	get; }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public virtual void Clear () { }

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
