/*
 * Abstract panel that keeps its items in two collections: Items in display order, and Map from key
 * to item. Subclasses do the platform work through the Do* methods. Clear empties the platform
 * view and then both collections. RefreshItems passes an optional changed term ID to each item.
 * Text and Placeholder ignore any value set.
 */
using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// This is the base class for FlowPanelVMs, which are like collections of LabelVMs,
	/// used to display a list of things
	/// </summary>
	public abstract partial class FlowPanelVM<T>: VM, IFlowPanelVM<T>
	{
		public event EventHandler LostFocus;
		/// <summary>
		/// Clear empties this together with Items, so neither keeps entries the other has dropped.
		/// </summary>
		protected Dictionary<T, FlowPanelItemVM<T>> Map = new Dictionary<T, FlowPanelItemVM<T>>();
		/// <summary>
		/// Display order. AllItems returns the keys in this order.
		/// </summary>
		protected List<FlowPanelItemVM<T>> Items = new List<FlowPanelItemVM<T>>();

		protected abstract void DoClear();
		protected abstract void DoAdd(FlowPanelItemVM<T> item);
		protected abstract void DoInsert(int index, FlowPanelItemVM<T> item);
		protected abstract void DoRemove(FlowPanelItemVM<T> item);
		//--------------------------------------------------------------------------------------------------
		public string Text { set {} }
		//--------------------------------------------------------------------------------------------------
		public double Width { get; }
		//--------------------------------------------------------------------------------------------------
		public double Height { get; }
		//--------------------------------------------------------------------------------------------------
		public string Placeholder { set {} }
		//--------------------------------------------------------------------------------------------------
		public abstract bool Enabled { set; }
		public abstract bool Visible { set; }
		//--------------------------------------------------------------------------------------------------
		public abstract string BackgroundColor { set; }
		//--------------------------------------------------------------------------------------------------
		public virtual void Update(KeywordAction action, bool scrollToTop = false) {}
		//--------------------------------------------------------------------------------------------------
		/// <summary>
		/// The items' keys, in display order.
		/// </summary>
		public List<T> AllItems => Items.ConvertAll(i => i.Key);
		//--------------------------------------------------------------------------------------------------
		public void Clear()
		{
			// The subclass clears its view first, while Items and Map still hold the items.
			DoClear();
			Items.Clear();
			Map.Clear();
		}
		//--------------------------------------------------------------------------------------------------
		public void RefreshItems(int? changedTermID = null)
		{
			foreach (var item in Items)
			{
				// FlowPanelItemVM.Refresh does nothing by default, so only item types that
				// override it redraw. A null ID is passed through unchanged.
				item.Refresh(changedTermID);
			}
		}
	}
}
