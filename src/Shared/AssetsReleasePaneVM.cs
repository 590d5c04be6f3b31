using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	/// <summary>
	/// Release pane for the selected assets; subclasses supply RefreshList.
	/// </summary>
	public abstract class AssetsReleasePaneVM : VM,ISelectionHandler<Release>
	{
		#region VIEW MODELS

		public ViewSectionID ViewSectionID;

		// Controls

		public IButtonVM addModelReleases;
		public IButtonVM addPropertyReleases;
		public ICheckBoxVM showAll;
		public IFieldStatusVM status;
		public ITextBoxVM search;

		#endregion
		#region DATA

		protected bool ShowAll;
		protected AssetDigest Digest;
		protected FilterData FilterData;
		protected Guid DataChangeToken;

		#endregion
		#region OPERATIONS

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected abstract void RefreshList();

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateSearchInfo()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateStatusInfo()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Releases_PropertyChanged(object sender,PropertyChangedEventArgs e)
		{
			// Sender must be a Release, otherwise Release is null when it is used below.
			var Release=sender as Release;

			switch(e.PropertyName)
			{
				// Selecting a release marks it Selected on every selected asset; deselecting
				// passes null to SetRelease.
				case nameof(EldaTro.Shared.Release.IsSelected):
					foreach(var Asset in AssetSelection.Assets)
						Asset.SetRelease(Release.ID,Release.IsSelected?(ReleaseStatus?)ReleaseStatus.Selected:null);
					break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddModelReleases_Clicked()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddPropertyReleases_Clicked()
		{}

		// Public

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnLoad()
		{
			// Counts are refreshed when the pane loads.
			AssetSelection.UpdateCounts();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnUnload()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ModelToView(ThrottleReason reason,AssetDigest assetDigest)
		{
			Digest=assetDigest;
			AssetSelection.Digest=assetDigest;
			RefreshList();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ShowAll_Changed()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Releases_CollectionChanged(object sender,NotifyCollectionChangedEventArgs e)
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ToggleSelection(Release release)
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Search_Changed()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnableFields(bool enable)
		{}

		#endregion
	}
}
