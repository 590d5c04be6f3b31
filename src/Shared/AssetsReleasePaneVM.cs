/*
 * Lets the user tie releases to the edited assets and shows the release rule errors of those
 * assets. OnLoad subscribes to the buttons, the show-all checkbox, the search box and the app's
 * release collection, and OnUnload removes the same handlers. ModelToView stores the new digest,
 * then calls the abstract RefreshList to rebuild the list and UpdateStatusInfo to refresh the
 * errors. The show-all flag and filter text live in protected fields that RefreshList can read,
 * and a change to either of them reruns RefreshList.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public abstract partial class AssetsReleasePaneVM : VM,ISelectionHandler<Release>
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

		/// <summary>
		/// Mirrors showAll.Checked and is set before each RefreshList that follows a checkbox
		/// change.
		/// </summary>
		protected bool ShowAll;
		/// <summary>
		/// Null until the first ModelToView, and Releases_CollectionChanged ignores collection
		/// changes until then.
		/// </summary>
		protected AssetDigest Digest;
		/// <summary>
		/// Rebuilt from the search text on every search change.
		/// </summary>
		protected FilterData FilterData;
		protected Guid DataChangeToken;

		#endregion
		#region OPERATIONS

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected abstract void RefreshList();

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateSearchInfo()
		{
			// A missing search box or null text gives an empty RawText rather than null.
			FilterData = new FilterData { RawText = search?.Text ?? "" };
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateStatusInfo()
		{
			// The status shows the release errors of the edited assets.
			if (status == null)
				return;
			// Merges the release-field errors of every edited asset and drops duplicates. Two
			// assets reporting the same message produce one line.
			string[] errors = AssetSelection.Assets.SelectMany(a => a.RuleErrors(FieldDef.releases)).Distinct().ToArray();
			status.Error = string.Join("\n", errors);
			// With no errors, Error becomes an empty string and stays hidden.
			status.RevealError = errors.Length > 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Releases_PropertyChanged(object sender,PropertyChangedEventArgs e)
		{
			var Release=sender as Release;

			switch(e.PropertyName)
			{
				// Writes the release's new state to every edited asset: Selected when it is
				// ticked, a null status when it is not.
				case nameof(EldaTro.Shared.Release.IsSelected):
					foreach(var Asset in AssetSelection.Assets)
						Asset.SetRelease(Release.ID,Release.IsSelected?(ReleaseStatus?)ReleaseStatus.Selected:null);
					break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddModelReleases_Clicked()
		{
			Env.Platform.DoAddReleases(ReleaseType.Model);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddPropertyReleases_Clicked()
		{
			Env.Platform.DoAddReleases(ReleaseType.Property);
		}

		// Public

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnLoad()
		{
			// Counts are updated before any handler is attached.
			AssetSelection.UpdateCounts();
			if (addModelReleases != null) addModelReleases.Clicked += AddModelReleases_Clicked;
			if (addPropertyReleases != null) addPropertyReleases.Clicked += AddPropertyReleases_Clicked;
			if (showAll != null) showAll.Changed += ShowAll_Changed;
			if (search != null) search.Changed += Search_Changed;
			// This app-wide subscription must be removed in OnUnload, or the collection keeps the
			// pane alive and keeps refreshing it.
			App.CUR.Releases.CollectionChanged += Releases_CollectionChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnUnload()
		{
			// Uses the same null checks as OnLoad, so each handler that was added is removed.
			if (addModelReleases != null) addModelReleases.Clicked -= AddModelReleases_Clicked;
			if (addPropertyReleases != null) addPropertyReleases.Clicked -= AddPropertyReleases_Clicked;
			if (showAll != null) showAll.Changed -= ShowAll_Changed;
			if (search != null) search.Changed -= Search_Changed;
			App.CUR.Releases.CollectionChanged -= Releases_CollectionChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ModelToView(ThrottleReason reason,AssetDigest assetDigest)
		{
			// The digest goes to both the pane and AssetSelection before RefreshList runs, so the
			// list is built from the new one.
			Digest=assetDigest;
			AssetSelection.Digest=assetDigest;
			RefreshList();
			UpdateStatusInfo();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ShowAll_Changed()
		{
			ShowAll = showAll.Checked;
			RefreshList();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Releases_CollectionChanged(object sender,NotifyCollectionChangedEventArgs e)
		{
			// The change can arrive off the main thread, so the refresh is posted to it.
			if (Digest != null)
				Env.Platform.InvokeOnMainThread(RefreshList);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ToggleSelection(Release release)
		{
			// Refers every edited asset to the release, or none when all of them were, as one undo
			// step.
			if (release == null || AssetSelection.Assets.Count == 0 || !Enabled)
				return;
			// The flag is the inverse of the release's current IsSelected, so a selected release
			// is cleared and an unselected one is set.
			UndoHandler.Default.PushAndDo(new UndoAssetReleases(AssetSelection.Assets, new[] { release.ID }, !release.IsSelected) { UpdateStatus = true });
			RefreshList();
			UpdateStatusInfo();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Search_Changed()
		{
			// The filter is rebuilt before the refresh reads it.
			UpdateSearchInfo();
			RefreshList();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnableFields(bool enable)
		{
			// ToggleSelection does nothing while this is false.
			Enabled = enable;
		}

		#endregion
	}
}
