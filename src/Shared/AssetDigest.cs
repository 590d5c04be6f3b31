using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.CompilerServices;
#if !__MAC__
using System.Windows;
#endif

namespace EldaTro.Shared;

public class AssetDigest
{
  public List<Asset> EditableAssets;
  public List<Asset> IgnoredAssets;

  public DigestMulti<string> Title;
  public DigestMulti<string> Description;
  public DigestMulti<DateTime> ShootDate;
  public DigestMulti<Country> ShootCountry;
  public DigestMulti<string> EventID;
  public DigestBool Nominated;
  public DigestMulti<string> ProvinceState;
  public DigestMulti<string> City;
  public DigestMulti<int> PreferredLicense;
  public DigestMulti<string> Copyright;
  public DigestMulti<int> VisualColor;

  // ISTOCK
  public DigestMulti<string> AlternateID;
  public DigestMulti<int> ShotSpeed;
  public DigestMulti<int> SiteDestination;

  // GETTY:
  public DigestMulti<int> ProviderTitle;
  public DigestMulti<string> ProviderName;
  public DigestMulti<int> ParentSource;
  public DigestMulti<string> CreditLine;
  public DigestMulti<int> Rank;
  public DigestMulti<int> PulledReason;
  public DigestMulti<int> Collection;
  public DigestMulti<int> RiskCategory;
  public DigestMulti<int> IptcCategory;
  public DigestMulti<int> Source;
  public DigestBool EditorialUseOnly;
  public DigestBool ExclusiveToGetty;
  public DigestBool ReadyForSale;

  // KEYWORDS
  public DigestMulti<Term> Terms;
  public DigestMulti<string> Keywords;

  public int EditableAssetCount
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get => EditableAssets?.Count ?? 0;
  }

  public int IgnoredAssetCount
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get => IgnoredAssets?.Count ?? 0;
  }

  public int TotalAssetCount
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get => EditableAssetCount + IgnoredAssetCount;
  }


  // RELEASES

  private HashSet<Release> ReleasesInBatch = null;
  private Dictionary<Release, int> ReleaseCounts = null;

  public Dictionary<AssetType, int> EditableAssetCounts = new();

  // FOR PREVIEW CONTROL:

  public bool IsMulti
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get => TotalAssetCount > 1;
  }

  // for when preview needs to show data for just one asset (in case of single selection) 
  // this should only be used for display and not to modify the asset, use assets in such cases.
  public Asset EditableAsset
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get => EditableAssets?.FirstOrDefault();
  }

  public Asset IgnoredAsset
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get => IgnoredAssets?.FirstOrDefault();
  }

 
  // the information the user typed in that can be hoded when processing textual suggestions
  public string TitleForTextualSuggestions
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get => Title?.Value;
  }

  public string IDForVisualSuggestions
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get => EditableAsset?.ESPID;
  }

  public bool AssetsChanged; // has the assets changed since last time we processed

  public static readonly Dictionary<FieldDef, PropertyGetter<AssetDigest>> Fields;


  private bool GeneralFieldsValid;
  private bool KeywordFieldsValid;
  private bool ReleaseFieldsValid;

  // needed when the assets are changed to update the title/description/keywords on the suggestions.
  public IList<Asset> Assets
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      EditableAssets = new List<Asset>();
      IgnoredAssets = new List<Asset>();
      foreach (Asset asset in value ?? new List<Asset>())
        (IsEditable(asset) ? EditableAssets : IgnoredAssets).Add(asset);
      AssetsChanged = true;
      GeneralFieldsValid = KeywordFieldsValid = ReleaseFieldsValid = false;
      EditableAssetCounts = EditableAssets.GroupBy(a => a.AssetType).ToDictionary(g => g.Key, g => g.Count());
    }
  }

  // Called when the assets selection has changed to recalculate and re-process the items that
  // are multi-sensitive
  [MethodImpl(MethodImplOptions.NoInlining)]
  public void ProcessGeneralIfNeeded()
  {
    if (GeneralFieldsValid)
      return;
    Title = new(); Description = new(); ShootDate = new(); ShootCountry = new(); EventID = new();
    Nominated = new(); ProvinceState = new(); City = new(); PreferredLicense = new(); Copyright = new();
    VisualColor = new(); AlternateID = new(); ShotSpeed = new(); SiteDestination = new(); ProviderTitle = new();
    ProviderName = new(); ParentSource = new(); CreditLine = new(); Rank = new(); PulledReason = new();
    Collection = new(); RiskCategory = new(); IptcCategory = new(); Source = new();
    EditorialUseOnly = new(); ExclusiveToGetty = new(); ReadyForSale = new();
    foreach (Asset asset in EditableAssets)
      ProcessGeneral(asset);
    GeneralFieldsValid = true;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void ProcessGeneral(Asset asset)
  {
    Title.Add(asset.Title ?? "");
    Description.Add(asset.Description ?? "");
    if (asset.ShootDate.HasValue)
      ShootDate.Add(asset.ShootDate.Value);
    if (asset.ShootCountry != null)
      ShootCountry.Add(asset.ShootCountry);
    EventID.Add(asset.EventID ?? "");
    ProvinceState.Add(asset.ProvinceState ?? "");
    City.Add(asset.City ?? "");
    Copyright.Add(asset.Copyright ?? "");
    CreditLine.Add(asset.CreditLine ?? "");
    IptcCategory.Add(asset.IptcCategory);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void ProcessKeywordsIfNeeded()
  {
    if (KeywordFieldsValid)
      return;
    Terms = new();
    Keywords = new();
    foreach (Asset asset in EditableAssets)
      ProcessKeywords(asset);
    KeywordFieldsValid = true;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  protected void ProcessKeywords(Asset asset)
  {
    foreach (string keyword in asset.KeywordList)
      Keywords.Add(keyword);
    foreach (int termID in asset.TermIDs)
      if (App.CUR.Terms?[termID] is Term term)
        Terms.Add(term);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void ProcessReleasesIfNeeded()
  {
    if (ReleaseFieldsValid)
      return;
    ReleasesInBatch = new HashSet<Release>();
    ReleaseCounts = new Dictionary<Release, int>();
    var batches = EditableAssets.Select(a => App.CUR.Batches.AsList.FirstOrDefault(b => b.ID == a.BatchID)).Where(b => b != null).ToHashSet();
    foreach (Asset asset in EditableAssets)
      ProcessReleases(asset, batches);
    ReleaseFieldsValid = true;
  }

  /// <summary>
  /// How many of the editable assets refer to the release: all of them, some (a mixed state) or
  /// none.
  /// </summary>
  public int ReleaseCount(Release release)
  {
    ProcessReleasesIfNeeded();
    return ReleaseCounts.TryGetValue(release, out int count) ? count : 0;
  }

  /// <summary>
  /// The releases the assets of the selection's batches refer to.
  /// </summary>
  public IEnumerable<Release> BatchReleases
  {
    get
    {
      ProcessReleasesIfNeeded();
      return ReleasesInBatch;
    }
  }

  /// <summary>
  /// Whether the asset can be edited: not deleted and not on its way to or under review at the
  /// contributor service.
  /// </summary>
  public static bool IsEditable(Asset asset)
  {
    return !asset.IsDeleted && asset.Status != AssetStatus.QueuedForUpload && asset.Status != AssetStatus.QueuedForReleaseUpload
      && asset.Status != AssetStatus.Submitted && asset.Status != AssetStatus.QueuedForSubmit && asset.Status != AssetStatus.QueuedForResubmit;
  }

  /// <summary>
  /// The digest of these assets (editable and ignored), with all its fields worked out.
  /// </summary>
  public AssetDigest(IList<Asset> assets)
  {
    Assets = assets;
    ProcessGeneralIfNeeded();
    ProcessKeywordsIfNeeded();
    ProcessReleasesIfNeeded();
  }


  [MethodImpl(MethodImplOptions.NoInlining)]
  protected void ProcessReleases(Asset asset, HashSet<Batch> batches)
  {
    foreach (Release release in asset.ReleaseRefs?.Releases ?? Enumerable.Empty<Release>()) {
      if (release == null)
        continue;
      ReleaseCounts[release] = ReleaseCounts.TryGetValue(release, out int count) ? count + 1 : 1;
    }
    foreach (Asset other in App.CUR.Assets.AsList.Where(a => batches.Any(b => b.ID == a.BatchID)))
      foreach (Release release in other.ReleaseRefs?.Releases ?? Enumerable.Empty<Release>())
        if (release != null)
          ReleasesInBatch.Add(release);
  }
}
