using System;
using System.Collections.Generic;
using System.Collections;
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
    get;
  }

  public int IgnoredAssetCount
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get;
  }

  public int TotalAssetCount
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get;
  }


  // RELEASES

  private HashSet<Release> ReleasesInBatch = null;
  private Dictionary<Release, int> ReleaseCounts = null;

  public Dictionary<AssetType, int> EditableAssetCounts = new();

  // FOR PREVIEW CONTROL:

  public bool IsMulti
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get;
  }

  // for when preview needs to show data for just one asset (in case of single selection) 
  // this should only be used for display and not to modify the asset, use assets in such cases.
  public Asset EditableAsset
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get;
  }

  public Asset IgnoredAsset
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get;
  }

 
  // the information the user typed in that can be hoded when processing textual suggestions
  public string TitleForTextualSuggestions
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get;
  }

  public string IDForVisualSuggestions
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get;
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
      
    }
  }

  // Called when the assets selection has changed to recalculate and re-process the items that
  // are multi-sensitive
  [MethodImpl(MethodImplOptions.NoInlining)]
  public void ProcessGeneralIfNeeded()
  {
    
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void ProcessGeneral(Asset asset)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void ProcessKeywordsIfNeeded()
  {
    
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  protected void ProcessKeywords(Asset asset)
  {
    
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void ProcessReleasesIfNeeded()
  {

  }


  [MethodImpl(MethodImplOptions.NoInlining)]
  protected void ProcessReleases(Asset asset, HashSet<Batch> batches)
  {
    
  }
}
