/*
 * Drives the asset edit form. It shows how many assets of each type are selected, the thumbnail of
 * the active asset, and one of three edit panes chosen by the tab container. ModelToView takes an
 * AssetDigest of the selection, fills the count panels, hands the digest to the pane that matches
 * ActiveSection, and then stores it in Digest. Later tab clicks and thumbnail timecode changes
 * reuse that stored digest. A tab click redraws the form with it. A timecode change starts
 * ThumbSaveDelay, which later queues a save job for the digest's active asset and the thumbnail's
 * current thumb.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Xamarin.Mac;
using CoreGraphics;

namespace EldaTro.Shared
{
  public class AssetsFormVM : VM
  {
    /// <summary>
    /// Upper limit on the thumbnails UpdateMultiThumbnail puts in the panel; it is also the
    /// starting capacity of that list.
    /// </summary>
    protected const int MaxThumbs = 32;

    /// <summary>
    /// The values are distinct bits tested with HasFlag, but the shown code only ever stores one of
    /// them in ActiveSection, so at most one pane branch runs per call.
    /// </summary>
    [Flags]
    protected enum EditSection
    {
      General = 1,
      Keywords = 2,
      Releases = 4
    }

    new public event EventHandler CountsPanelChanged;
    protected SmartDelay ThumbSaveDelay;

    public SliderHandlerVM sliderHandler;
    public ITabContainerVM editFormOrEmptySelector;
    public IPanelVM selectedFileCount;
    public IPanelVM creativeImageCount;
    public IPanelVM editorialImageCount;
    public IPanelVM creativeVideoCount;
    public IPanelVM editorialVideoCount;
    public IPanelVM creativeIllustrationCount;
    public IPanelVM notShownCount;
    public ILabelVM _selectedFileCount;
    public ILabelVM _creativeImageCount;
    public ILabelVM _editorialImageCount;
    public ILabelVM _creativeVideoCount;
    public ILabelVM _editorialVideoCount;
    public ILabelVM _creativeIllustrationCount;
    public ILabelVM _notShownCount;
    public ILabelVM _noSelectHelpText;

    public ITabContainerVM tabContainer;
    public ILabelVM _generalTab;
    public ILabelVM _keywordsTab;
    public ILabelVM _releasesTab;

    public ITabContainerVM thumbSelector;
    public IListVM<Asset> thumbWrapPanel;
    public ThumbVM thumbnail;

    public AssetsGeneralPaneVM generalPaneVM;
    public AssetsKeywordPaneVM keywordPaneVM;
    public AssetsReleasePaneVM releasePaneVM;

    /// <summary>
    /// Set from the tab index, and General from the constructor until the first tab change.
    /// </summary>
    EditSection ActiveSection;
    /// <summary>
    /// The last digest given to ModelToView. It stays null until that first call, and the tab
    /// handler, the timecode handler and SaveThumbTimecode all read it.
    /// </summary>
    AssetDigest Digest;
    /// <summary>
    /// The set of assets last put in the thumb panel, kept so that an unchanged set skips the
    /// rebuild.
    /// </summary>
    HashSet<Asset> CurThumbAssets;

    /// <summary>
    /// OnUnload detaches the same two handlers, so the two lists must stay paired.
    /// </summary>
    protected override void OnLoad()
    {
      tabContainer.SelectionChanged += TabContainer_SelectionChanged;
      thumbnail.TimecodeChanged += Thumbnail_TimecodeChanged;
    }

    protected override void OnUnload()
    {
      tabContainer.SelectionChanged -= TabContainer_SelectionChanged;
      thumbnail.TimecodeChanged -= Thumbnail_TimecodeChanged;
    }

    /// <summary>
    /// Indexes 0, 1 and 2 map to General, Keywords and Releases in tab order, and any other index
    /// keeps the previous section. The redraw waits until AppSettings.IsLoaded is true.
    /// </summary>
    void TabContainer_SelectionChanged()
    {
      switch (tabContainer.SelectedIndex)
      {
        case 0:
          ActiveSection = EditSection.General;
          break;

        case 1:
          ActiveSection = EditSection.Keywords;
          break;

        case 2:
          ActiveSection = EditSection.Releases;
          break;
      }

      if (AppSettings.IsLoaded)
      {
        ModelToView(ThrottleReason.TabContainerClicked, Digest);
      }
    }

    public void Localize()
    {
      _selectedFileCount.Text = Phrases.Lookup("SelectedFiles");
      _creativeImageCount.Text = Phrases.Lookup("CreativeImages");
      _editorialImageCount.Text = Phrases.Lookup("EditorialImages");
      _creativeVideoCount.Text = Phrases.Lookup("CreativeVideos");
      _editorialVideoCount.Text = Phrases.Lookup("EditorialVideos");
      _creativeIllustrationCount.Text = Phrases.Lookup("CreativeIllustrations");
      _notShownCount.Text = Phrases.Lookup("NotShown");

      _noSelectHelpText.Text = Phrases.Lookup("NoSelectHelpExamine");

      _generalTab.Text = Phrases.Lookup("GeneralTab");
      _keywordsTab.Text = Phrases.Lookup("KeywordTab");
      _releasesTab.Text = Phrases.Lookup("ReleaseTab");

      generalPaneVM.Localize();
      keywordPaneVM.Localize();
      releasePaneVM.Localize();
    }

    public void ModelToView(ThrottleReason reason, AssetDigest digest, Guid? token = null)
    {
      thumbnail.Enabled = false;

      // Drops any pending timecode save first. SaveThumbTimecode reads Digest, which this call
      // replaces at its end, so a late save would otherwise go to the new active asset.
      ThumbSaveDelay.Cancel();

      if (digest.SelectedAssetsExaminable.Count > 0)
      {
          UpdateSingleThumbnail(digest.ActiveAsset, digest.ActiveAsset);

        selectedFileCount.Text = digest.SelectedAssetsExaminable.Count.ToString();
        // The type counts filter CreativeReadAssets, while the selected and not-shown counts come
        // from lists of their own.
        creativeImageCount.Text = digest.CreativeReadAssets.Where(a => a.AssetType == AssetType.CreativeImage).Count().ToString();
        editorialImageCount.Text = digest.CreativeReadAssets.Where(a => a.AssetType == AssetType.EditorialImage).Count().ToString();
        creativeVideoCount.Text = digest.CreativeReadAssets.Where(a => a.AssetType == AssetType.CreativeVideo).Count().ToString();
        editorialVideoCount.Text = digest.CreativeReadAssets.Where(a => a.AssetType == AssetType.EditorialVideo).Count().ToString();
        creativeIllustrationCount.Text = digest.CreativeReadAssets.Where(a => a.AssetType == AssetType.CreativeIllustration).Count().ToString();
        notShownCount.Text = digest.NotShownAssets.Count.ToString();

        // The thumbnail is enabled only when the active asset's extension matches
        // MediaExt.FlashVideo or MediaExt.QuickTimeFormat (ignoring case), its state is Thumbs or
        // ThumbsWithCatalog, and its source file exists. In every other case it stays disabled
        // from the top of the method.
        if ((digest.ActiveAsset.FileExt.Equals(MediaExt.FlashVideo, StringComparison.OrdinalIgnoreCase) ||
             digest.ActiveAsset.FileExt.Equals(MediaExt.QuickTimeFormat, StringComparison.OrdinalIgnoreCase)) &&
             (digest.ActiveAsset.State == AssetState.ThumbsWithCatalog || digest.ActiveAsset.State == AssetState.Thumbs) &&
             File.Exists(digest.ActiveAsset.SourceFilePath))
        {
          thumbnail.SourcePath = digest.ActiveAsset.SourceFilePath;
          // Showing the new file reports a timecode too; that is not the user's choice.
          ThumbSaveDelay.Cancel();
          thumbnail.Enabled = true;
        }

        // General shows thumb view 0, while Keywords and Releases share view 1.
        if (ActiveSection.HasFlag(EditSection.General))
        {
          thumbSelector.Select(0);
          generalPaneVM.ModelToView(reason, digest);
        }

        else if (ActiveSection.HasFlag(EditSection.Keywords))
        {
          thumbSelector.Select(1);
          keywordPaneVM.ModelToView(reason, digest);
        }

        else if (ActiveSection.HasFlag(EditSection.Releases))
        {
          thumbSelector.Select(1);
          releasePaneVM.ModelToView(reason, digest);
        }

        EnableFields(digest.SelectedAssetsExaminable.Count > 0);
        // Index 0 shows the edit form; the else branch selects 1 when nothing examinable is
        // selected.
        editFormOrEmptySelector.Select(0);
      }

      else
      {
        selectedFileCount.Text = "0";
        creativeImageCount.Text = "0";
        editorialImageCount.Text = "0";
        creativeVideoCount.Text = "0";
        editorialVideoCount.Text = "0";
        creativeIllustrationCount.Text = "0";
        notShownCount.Text = "0";

        // With no examinable asset every count reads zero and the active pane's fields are
        // disabled.
        EnableFields(false);
        editFormOrEmptySelector.Select(1);
      }

      // Stored after either branch, so the tab and timecode handlers always see the digest shown
      // last.
      Digest = digest;
    }

    /// <summary>
    /// Sets the first panel item's source. The path of ignoredAsset wins unless it is a catalog
    /// image; otherwise the path of editableAsset is used, and if both are null nothing changes.
    /// </summary>
    void UpdateSingleThumbnail(Asset editableAsset, Asset ignoredAsset)
    {
      if (ignoredAsset != null && ignoredAsset.IsCatalogImage == false)
      {
        thumbWrapPanel[0].Source = ignoredAsset.GetSourceFilePath();
      }

      else if (editableAsset != null)
      {
        thumbWrapPanel[0].Source = editableAsset.GetSourceFilePath();
      }
    }

    void UpdateMultiThumbnail(IList<Asset> editableAssets, IList<Asset> ignoredAssets)
    {
      var assets = new List<Asset>(MaxThumbs);

      foreach (var asset in ignoredAssets)
      {
        if (assets.Count < MaxThumbs)
        {
          assets.Add(asset);
        }
      }

      // Ignored assets fill the list first and editable ones take what is left: 30 ignored and 10
      // editable give 30 plus min(10, 2), so 32 thumbs.
      var length = Math.Min(editableAssets.Count, MaxThumbs - assets.Count);
      for (var i = 0; i < length; ++i)
      {
        assets.Add(editableAssets[i]);
      }

      var assetHash = new HashSet<Asset>(assets);
      // SetEquals ignores order, so a reordered selection of the same assets keeps the current
      // panel untouched.
      if (CurThumbAssets != null && CurThumbAssets.SetEquals(assetHash))
      {
        return;
      }

      CurThumbAssets = assetHash;

      if (assets.Count > 0)
      {
        thumbWrapPanel.Clear();
        thumbWrapPanel.Add(assets);
      }

      else
      {
        thumbWrapPanel.Clear();
      }
    }

    void Thumbnail_TimecodeChanged()
    {
      // Timecode changes are saved only while at least one examinable asset is selected.
      if (Digest.SelectedAssetsExaminable.Count > 0)
      {
        ThumbSaveDelay.Invoke();
      }
    }

    void SaveThumbTimecode()
    {
      var job = new SaveThumbJob() { Asset = Digest.ActiveAsset, Thumb = thumbnail.CurrentThumb };
      AppSettings.AssetLogic.AddSaveJob(job);
    }

    /// <summary>
    /// Passes the flag to the pane of the active section, for General or Keywords.
    /// </summary>
    void EnableFields(bool enable)
    {
      if (ActiveSection.HasFlag(EditSection.General))
      {
        generalPaneVM.EnableFields(enable);
      }

      else if (ActiveSection.HasFlag(EditSection.Keywords))
      {
        keywordPaneVM.EnableFields(enable);
      }
    }

    public AssetsFormVM()
    {
      ActiveSection = EditSection.General;

      // SaveThumbTimecode is the action that ThumbSaveDelay runs after each Invoke, set up with a
      // delay of 1000.
      ThumbSaveDelay = new SmartDelay(SaveThumbTimecode, 1000);
    }
  }
}
