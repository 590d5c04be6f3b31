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

	bool Enabled{set;}
	/// <summary>
	/// Height of one line of the box's label.
	/// </summary>
	float LabelHeight{get;}
	/// <summary>
	/// Position and width the panel gives the box, and the gap above it.
	/// </summary>
	nfloat X{get;set;}
	nfloat Y{get;set;}
	float Width{get;set;}
	float PreGap{set;}
	EldaTro.Shared.IMultiPanelItemVM.Place BringPosition{get;}
} // interface
} // ns
