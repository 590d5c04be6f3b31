using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	/// <summary>
	/// The release pane's list: the releases it shows (by name, filtered by its search and its
	/// show-all box) and the release the user is on.
	/// </summary>
	public abstract partial class AssetsReleasePaneVM
	{
		IList<Release> _CurrentReleases = new List<Release>();

		/// <summary>
		/// The releases the pane lists from; setting them empties the shown rows.
		/// </summary>
		protected IList<Release> CurrentReleases
		{
			get => _CurrentReleases;
			set
			{
				_CurrentReleases = value ?? new List<Release>();
				Items.Clear();
			}
		}

		/// <summary>
		/// The release the user is on.
		/// </summary>
		protected Release CurrentAsset;

		/// <summary>
		/// The releases shown, in their rows' order.
		/// </summary>
		public List<Release> Items { get; } = new List<Release>();

		/// <summary>
		/// The row the list selects (-1 for none).
		/// </summary>
		public int SelectedRow { get; protected set; } = -1;

		/// <summary>
		/// Whether the pane's own undo and redo buttons show; the release pane has none.
		/// </summary>
		public bool ShowUndo { get; protected set; } = true;
		public bool ShowRedo { get; protected set; } = true;

		/// <summary>
		/// Whether the user can assign releases: there are edited assets.
		/// </summary>
		protected bool Enabled = true;

		/// <summary>
		/// Orders the releases by name.
		/// </summary>
		protected void Sort(IList<Release> releases)
		{
			var sorted = releases.OrderBy(r => r.Name ?? "", StringComparer.CurrentCultureIgnoreCase).ToList();
			releases.Clear();
			sorted.ForEach(releases.Add);
		}

		/// <summary>
		/// Shows the releases that pass the search, and unless show-all is on, only those an
		/// edited asset refers to.
		/// </summary>
		protected void Add(IEnumerable<Release> releases)
		{
			foreach (Release release in releases)
				if (!Items.Contains(release) && (FilterData == null || FilterData.Matches(release.Name, release.FileName))
					&& (ShowAll || AssetSelection.Assets.Any(a => a.ReleaseIDs.Contains(release.ID))))
					Items.Add(release);
		}

		/// <summary>
		/// Makes the release the current one and selects its row.
		/// </summary>
		protected void SelectItem(Release release)
		{
			CurrentAsset = release;
			SelectedRow = Items.IndexOf(release);
		}

		/// <summary>
		/// Selects the first release shown; a list that shows none shows the current releases first.
		/// </summary>
		protected void SelectFirstItem()
		{
			if (Items.Count == 0)
			{
				Sort(CurrentReleases);
				Add(CurrentReleases);
			}
			SelectItem(Items.FirstOrDefault());
		}

		/// <summary>
		/// Whether the edited assets all refer to the release (its box in the list is ticked).
		/// </summary>
		public bool Selected(Release item) => item.IsSelected;

		/// <summary>
		/// The pane shows no texts of its own to localize.
		/// </summary>
		public void Localize()
		{
		}
	}

	/// <summary>
	/// The selection of assets the release pane assigns releases to, and the releases it lists.
	/// </summary>
	public static class ReleasePaneExtensions
	{
		extension(AssetDigest digest)
		{
			/// <summary>
			/// The catalogue's releases.
			/// </summary>
			public IList<Release> Releases => (App.CUR?.Releases ?? Enumerable.Empty<Release>()).ToList();
		}
	}
}
