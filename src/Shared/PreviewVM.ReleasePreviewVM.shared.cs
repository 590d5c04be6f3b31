namespace EldaTro.Shared
{
	/// <summary>
	/// Preview pane for releases, tied to its view section.
	/// </summary>
	public class ReleasePreviewVM : PreviewVM<Release>
	{
		protected override ViewSectionID ViewSectionID { get; }
		
		protected override void ExecAction(string action, string param)
		{
		}

		private void Releases_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// OnActivate and OnDeactivate run in pairs, so any handler attached in one is expected to
		/// be removed in the other.
		/// </summary>
		public override void OnActivate()
		{
		}

		public override void OnDeactivate()
		{
		}
	}
}
