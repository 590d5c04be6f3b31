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
		//--------------------------------------------------------------------------------------------------
		private readonly object Lock_ = new object();
		//--------------------------------------------------------------------------------------------------
		public virtual void Refresh(int? changedTermID = null) {}
	}
}
