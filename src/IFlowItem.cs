using System;

namespace EldaTro
{
/// <summary>
/// Item shown in a scroll panel; SortValue orders items, so T must be comparable.
/// </summary>
public interface IFlowItem<T> where T : IComparable<T>
{
	int LogicalHeight{get;}
	int ViewHeight{get;}

	T SortValue{get;}

	ScrollPanelVM<T> Parent{get;set;}

	/// <summary>
	/// itemY is the vertical position where the new view is placed.
	/// </summary>
	AppKit.NSView CreateView(nfloat itemY);
	void UpdateView();
	
	object Control{get;}
	bool UIUpdateNeeded{get;}
	bool AllowPaging{get;}
} // interface
} // ns
