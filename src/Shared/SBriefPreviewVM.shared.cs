/*
 * Keeps the brief preview current: while active, it redraws the selected briefs whenever the
 * briefs collection changes and listens for thumbnail changes, and it unsubscribes both on
 * deactivation.
 */
using System.Collections.Specialized;

using EldaTro.Shared;

namespace EldaTro.Shared
{
	public partial class BriefPreviewVM : PreviewVM< Brief>
	{
		protected override ViewSectionID ViewSectionID { get; }

		/// <summary>
		/// Briefs take no preview actions, so every action is ignored.
		/// </summary>
		protected override void ExecAction(string action, string param)
		{
		}

		private void Briefs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (SelectedItems != null)
				SelectionChanged(SelectedItems);
		}

		public override void OnActivate()
		{
			App.CUR.Briefs.CollectionChanged += Briefs_CollectionChanged;
			Macros.DownloadBriefThumbs.ThumbsChanged += Thumbs_Changed;
			base.OnActivate();
		}

		public override void OnDeactivate()
		{
			App.CUR.Briefs.CollectionChanged -= Briefs_CollectionChanged;
			Macros.DownloadBriefThumbs.ThumbsChanged -= Thumbs_Changed;
			base.OnDeactivate();
		}
	}
}
