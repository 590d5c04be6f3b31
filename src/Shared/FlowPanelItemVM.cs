using System;

namespace EldaTro.Shared
{
	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// This is the base class for items in a FlowPanelVM
	/// </summary>
	public abstract class FlowPanelItemVM<T>: VM
	{
		public T Key;
		public abstract FlowPanelItemType Type { get; }
		//--------------------------------------------------------------------------------------------------
		public abstract void Init();
		//--------------------------------------------------------------------------------------------------
		private IKeywordsController Controller_;

		/// <summary>
		/// The controller can only be set here and is read only inside this class.
		/// </summary>
		public IKeywordsController Controller { set => Controller_ = value; }

		public virtual object Control { get; }

		/// <summary>
		/// The user chose the item: its controller takes its keyword.
		/// </summary>
		public void Choose() => Controller_?.KeywordChosen(Key?.ToString());

		/// <summary>
		/// The view model of the panel that holds the item.
		/// </summary>
		public object ParentVM { get; set; }

		/// <summary>
		/// The path of the object the item's panel shows.
		/// </summary>
		public string Path => DM.Path(DM.LastObject);

		/// <summary>
		/// Shows the item again.
		/// </summary>
		public void OnUpdateUI() => Refresh();

		/// <summary>
		/// Runs the action on every item of the item's panel.
		/// </summary>
		protected void MultiCast(Action<FlowPanelItemVM<T>> action)
		{
			foreach (var item in (ScrollPanel as FlowPanelVM<T>)?.ItemVMs ?? new System.Collections.Generic.List<FlowPanelItemVM<T>> { this })
				action(item);
		}
		//--------------------------------------------------------------------------------------------------
		private readonly object Lock_ = new object();
		//--------------------------------------------------------------------------------------------------
		public virtual void Refresh(int? changedTermID = null) {}
		//--------------------------------------------------------------------------------------------------
		/// <summary>
		/// The panel showing this item; null when it shows in none.
		/// </summary>
		public IFlowPanelVM<T> ScrollPanel { get; set; }
		/// <summary>
		/// Where the panel placed this item's box, and where it took it from when removed.
		/// </summary>
		public IMultiPanelItemVM.Place BringPosition { get; set; }
		public IMultiPanelItemVM.Place TerminatePosition { get; set; }
		/// <summary>
		/// The view or panel this item's box sits in.
		/// </summary>
		public object Parent { get; set; }
		/// <summary>
		/// Length of the item's text (its key's, unless a subclass says otherwise); 0 for an empty item.
		/// </summary>
		public virtual int Length => Key?.ToString()?.Length ?? 0;
	}
}
