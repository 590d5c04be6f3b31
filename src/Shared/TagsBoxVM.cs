/*
 * A box of keyword tags that sits either directly under a FlowPanelVM or inside a MultiTagsBoxVM.
 * The parent's type decides where the term references and the message hub come from. A click
 * publishes a tag event, and Shift first empties the selected terms.
 */
using System;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public abstract class TagsBoxVM : FlowPanelItemVM<string>
	{
		#region DATA

		public TagsBoxStatus Status;
		protected int EnabledTermCount;

		public override FlowPanelItemType Type => FlowPanelItemType.TagsBox;

		#endregion

		#region OPERATIONS

		/// <summary>
		/// Only one of the two calls acts, because the cast that does not match the parent yields
		/// null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnRemoveClicked()
		{
			(Parent as FlowPanelVM)?.RemoveTagBoxForTags(this as VM_Asset_Editor.TagsBoxVM);
			(Parent as MultiTagsBoxVM)?.RemoveTagBoxForTags();
		}

		/// <summary>
		/// A direct FlowPanelVM parent supplies its own refs; otherwise the MultiTagsBoxVM flow
		/// panel found through ParentVM supplies them.
		/// </summary>
		protected TermRefs TermRefs => Parent is FlowPanelVM ? (Parent as VM_Asset_Editor.TagsBoxVM).TermRefs : (ParentVM as MultiTagsBoxVM.FlowPanelVM).TermRefs;
		protected bool HasServerError => Status.HasFlag(TagsBoxStatus.HasServerError);
		protected bool HasLoginError => Status.HasFlag(TagsBoxStatus.HasLoginError);
		public bool UIUpdateNeeded => false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnLabelClicked(bool shiftKeyPressed)
		{
			if(shiftKeyPressed)
				TermRefs.Terms.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnItemClicked(int termID,bool shiftKeyPressed,bool ctrlKeyPressed,bool altKeyPressed)
		{
			// The list is emptied before the event is published, so the handler sees it empty.
			if(shiftKeyPressed)
				TermRefs.Terms.Clear();

			var MessageHub=Parent is FlowPanelVM ?
				(Parent as VM_Asset_Editor.TagsBoxVM).MessageHub :
				(ParentVM as MultiTagsBoxVM.FlowPanelVM).MessageHub;

			var NTE=MessageHub.Publish(new NewTermEvent(termID,NewTermEvent.AttachedEventType.KeywordTag,Path,TermRefs.ID,ctrlKeyPressed));

			// When a handler asks for it, every item is refreshed through MultiCast.
			if(NTE.UIUpdateRequired) MultiCast(item => item.OnUpdateUI());
		}

		#endregion
	}
}
