namespace EldaTro.Shared
{
	/// <summary>
	/// Preview pane for releases, tied to its view section.
	/// </summary>
	public class ReleasePreviewVM : PreviewVM<Release>
	{
		protected override ViewSectionID ViewSectionID { get; }

		/// <summary>
		/// The preview of the Releases section.
		/// </summary>
		public ReleasePreviewVM()
		{
			ViewSectionID = ViewSectionID.Releases;
		}

		/// <summary>
		/// Releases have no charts of their own.
		/// </summary>
		protected override string GetChartsString(System.Collections.Generic.IList<Release> items)
		{
			return "";
		}

		/// <summary>
		/// The info of one release, or the summary of several.
		/// </summary>
		protected override string GetInfoString(System.Collections.Generic.IList<Release> items)
		{
			var html = new System.Text.StringBuilder();
			if (items == null || items.Count == 0)
				return "";
			if (items.Count == 1)
				ReleasePreview.AppendSingleInfo(html, items[0]);
			else
				ReleasePreview.AppendMultiInfo(html, items);
			return html.ToString();
		}

		/// <summary>
		/// A grid command of the preview's buttons runs on the selection.
		/// </summary>
		protected override void ExecAction(string action, string param)
		{
			if (action == "ReleaseGridCommand" && int.TryParse(param, out int command) && SelectedItems != null)
				ReleaseGrid.CommandExec((ReleaseGridCommand)command, SelectedItems);
		}

		/// <summary>
		/// A changed release redraws the preview of the selection.
		/// </summary>
		private void Releases_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (SelectedItems != null)
				SelectionChanged(SelectedItems);
		}

		/// <summary>
		/// OnActivate and OnDeactivate run in pairs, so any handler attached in one is expected to
		/// be removed in the other.
		/// </summary>
		public override void OnActivate()
		{
			App.CUR.Releases.CollectionChangedUnthrottled += Releases_CollectionChanged;
			base.OnActivate();
		}

		public override void OnDeactivate()
		{
			App.CUR.Releases.CollectionChangedUnthrottled -= Releases_CollectionChanged;
			base.OnDeactivate();
		}
	}
}
