/*
 * Two-item choice between this selector's own section (item 0) and the other one (item 1), for the
 * batch and asset sections. Activate runs on each Studio.SectionChanged and selects the item that
 * matches the sections Studio currently holds. Choosing an item raises WillChange, updates
 * Studio's sections, and then raises Changed.
 */
using System;
using Settings = EldaTro.Properties.Settings;

namespace EldaTro.Shared
{
	//--------------------------------------------------------------------------------------------------
	public abstract class ViewSelectorVM : VM
	{
		public ChoiceVM<object> Choice;
		public event EventHandler WillChange;
		public event EventHandler Changed;
		//--------------------------------------------------------------------------------------------------
		protected abstract ViewSectionID ViewSectionID { get; }
		//--------------------------------------------------------------------------------------------------
		protected override void OnLoad()
		{
			Studio.SectionChanged += Activate;
			Choice.SelectionChanged += Choice_SelectionChanged;
		}
		//--------------------------------------------------------------------------------------------------
		protected override void OnUnload()
		{
			Studio.SectionChanged -= Activate;
		}
		//--------------------------------------------------------------------------------------------------
		public void Activate()
		{
			// With the nav panel setting off, the selection is left as it is.
			if (!Settings.Default.UI_NavPanel) return;

			bool visible;

			// When no preferred section is set, the match is made against the primary section.
			if (Studio.PreferredSection is ViewSectionID selectedSection)
				visible = selectedSection == ViewSectionID;
			else
				visible = Studio.PrimarySection == ViewSectionID;

			// 0 when this section is the one in view, 1 otherwise, set through
			// SilentSelectedIndex.
			Choice.SilentSelectedIndex = visible ? 0 : 1;
		}
		//--------------------------------------------------------------------------------------------------
		public virtual void Localize()
		{
			// The prompt shows while nothing is chosen.
			if (Choice != null && SelectText != null)
				Choice.Placeholder = SelectText;
		}
		//--------------------------------------------------------------------------------------------------
		/// <summary>
		/// The prompt a subclass sets before Localize.
		/// </summary>
		protected string SelectText;
		//--------------------------------------------------------------------------------------------------
		private void Choice_SelectionChanged()
		{
			// Item 0 makes this selector's section primary.
			if (Choice.SelectedIndex == 0)
			{
				WillChange?.Invoke();
				var primary = ViewSectionID;
				Studio.PrimarySection = primary;
				if (Studio.PreferredSection != null) // if in Terms view, leave it in Terms view
					Studio.PreferredSection = primary;
			}
			else
			{
				WillChange?.Invoke();
				// Only Batch and Asset have an opposite; a Batch selector choosing item 1 moves to
				// Asset, and any other ID throws.
				var secondary = ViewSectionID switch
				{
					ViewSectionID.Batch => ViewSectionID.Asset,
					ViewSectionID.Asset => ViewSectionID.Batch,
					_ => throw new ArgumentOutOfRangeException(nameof(ViewSectionID)),
				};
				Studio.PreferredSection = secondary;
				Studio.PrimarySection = secondary; // if in asset view, leave it in asset view
			}

			// Raised after both branches, once Studio's sections are set.
			Changed?.Invoke();
		}
	}
}
