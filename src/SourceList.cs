using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using EldaTro.Shared;

namespace EldaTro
{
	/// <summary>
	/// The main window's source list: one row per section of the program. Selecting a row raises
	/// ItemSelected.
	/// </summary>
	[Register("SourceListView")]
	public class SourceListView : NSOutlineView
	{
		public readonly List<SourceListItem> Items = new List<SourceListItem>();

		public event Action<SourceListItem> ItemSelected;

		public SourceListView()
		{
		}

		public SourceListView(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Hooks up the data source and the delegate; called once the items are known.
		/// </summary>
		public void Initialize()
		{
			DataSource = new SourceListDataSource(this);
			Delegate = new SourceListDelegate(this);
			ReloadData();
		}

		public void AddItem(SourceListItem item)
		{
			Items.Add(item);
		}

		public void RaiseItemSelected(SourceListItem item)
		{
			if (item != null)
				ItemSelected?.Invoke(item);
		}
	}

	/// <summary>
	/// One row of the source list.
	/// </summary>
	public class SourceListItem : NSObject
	{
		public string Title;
		public UISection Section;
		public bool IsGroupItem;

		public SourceListItem(string title, UISection section, bool isGroupItem = false)
		{
			Title = title;
			Section = section;
			IsGroupItem = isGroupItem;
		}
	}

	/// <summary>
	/// A source list row with rows of its own under it.
	/// </summary>
	public class ReloadableSourceListItem : SourceListItem
	{
		public readonly List<SourceListItem> Children = new List<SourceListItem>();

		public ReloadableSourceListItem(string title, UISection section) : base(title, section, true)
		{
		}
	}
}
