using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    public class Macro_GetPortfolio : Macro
    {
        public GTY_AssetMasterIDToGTYMap ResultMap;
        public DateTime? LastPortfolioFetchDate;
        public List<Asset> DuplicatesInPortfolioSearch;
        public List<string> NotInSearchIndex;
        public List<string> NotInPortfolio;
        protected int ArtistMixups;

        /// <summary>
        /// True as soon as any of the three mismatch lists has been assigned, even when it is
        /// empty.
        /// </summary>
        public bool ImportNeeded
        { [MethodImpl(MethodImplOptions.NoInlining)] get => DuplicatesInPortfolioSearch != null || NotInSearchIndex != null || NotInPortfolio != null; }

        /// <summary>
        /// The site the portfolio was searched on (the account's domain).
        /// </summary>
        protected GTYKey SearchKey = GTYKey.ISTOCK;

        /// <summary>
        /// How many portfolio assets one request asks for.
        /// </summary>
        public const int PageSize = 100;

        public Macro_GetPortfolio() : base("GetPortfolio") { }

        /// <summary>
        /// Starts the portfolio import in the background (Preferences' Import Portfolio); nothing
        /// runs while one is running.
        /// </summary>
        public void Request() => DoAsync(() => RunAsync(Cancellation.Token));

        /// <summary>
        /// Reads the account's published images and videos from the agency (the artist of the
        /// domain's credentials), matches them to the catalogue's assets and fills their online
        /// fields; catalogue assets with an agency number the portfolio lacks are listed in
        /// NotInPortfolio. Without credentials nothing is asked.
        /// </summary>
        public async Task RunAsync(CancellationToken cancellationToken)
        {
            SearchKey = App.CUR.Admin.DomainIsGETTY ? GTYKey.GETTY : GTYKey.ISTOCK;
            Credentials credentials = GTYAuth.CredentialsFor(SearchKey);
            if (credentials == null || !credentials.ArePresent)
                return;
            ReportProgress(0);
            List<GTY_Image> images = (await SearchAll("images", credentials.Username, cancellationToken)).SelectMany(page => page.images ?? new List<GTY_Image>()).ToList();
            ReportProgress(40);
            List<GTY_Video> videos = (await SearchAll("videos", credentials.Username, cancellationToken)).SelectMany(page => page.videos ?? new List<GTY_Video>()).ToList();
            ReportProgress(80);
            ResultMap = new GTY_AssetMasterIDToGTYMap
            {
                Images = images.Where(a => a.id != null).GroupBy(a => a.id).ToDictionary(g => g.Key, g => ForKey(g.First())),
                Videos = videos.Where(a => a.id != null).GroupBy(a => a.id).ToDictionary(g => g.Key, g => ForKey(g.First())),
            };
            await OnMainThread(() =>
            {
                DuplicatesInPortfolioSearch = null;
                UpdateAllAssetPublishStates(ResultMap, ResultMap.Images.Keys.ToHashSet(), ResultMap.Videos.Keys.ToHashSet());
                NotInPortfolio = App.CUR.Assets.AsList.Where(a => !string.IsNullOrEmpty(a.MasterID) && !ResultMap.Images.ContainsKey(a.MasterID) && !ResultMap.Videos.ContainsKey(a.MasterID))
                    .Select(a => a.MasterID).ToList();
                LastPortfolioFetchDate = DateTime.Now;
                App.CUR.Admin.LastPortfolioFetch = LastPortfolioFetchDate;
                App.CUR.Admin.NotifyChanged();
                return true;
            });
            ReportProgress(100);
        }

        /// <summary>
        /// Every page of the artist's assets of the type ("images" or "videos").
        /// </summary>
        async Task<List<GTY_Assets>> SearchAll(string type, string artist, CancellationToken cancellationToken)
        {
            var pages = new List<GTY_Assets>();
            for (int page = 1; !cancellationToken.IsCancellationRequested; page++)
            {
                GTY_Assets reply = await GTYCmd.AssetsSearch(type, Uri.EscapeDataString(artist), "", page, PageSize, "newest", SearchKey, cancellationToken).ConfigureAwait(false);
                int count = (reply?.images?.Count ?? 0) + (reply?.videos?.Count ?? 0);
                if (count == 0)
                    break;
                pages.Add(reply);
                if (count < PageSize)
                    break;
            }
            return pages;
        }

        /// <summary>
        /// The asset's entry of the map: found by the artist search on the searched site.
        /// </summary>
        GTY_AssetForKey<T> ForKey<T>(T asset) where T : GTY_Asset => new GTY_AssetForKey<T>
        {
            ISTOCK = SearchKey == GTYKey.GETTY ? null : asset,
            GETTY = SearchKey == GTYKey.GETTY ? asset : null,
            DiscoveredByArtistSearch = true,
            IsValid = true,
        };

        /// <summary>
        /// The catalogue's asset of an agency asset: the one with its agency number; else the one
        /// whose original file is the agency asset's object name; else the one with its title.
        /// Null when none matches or, by file or title, more than one does (duplicates).
        /// </summary>
        public static Asset Match(GTY_Asset gtyAsset, IEnumerable<Asset> assets, out List<Asset> duplicates)
        {
            duplicates = null;
            var live = assets.Where(a => !a.IsDeleted).ToList();
            Asset byNumber = live.FirstOrDefault(a => a.MasterID == gtyAsset.id);
            if (byNumber != null)
                return byNumber;
            // Assets already known by another agency number are not taken for this one.
            var unnumbered = live.Where(a => string.IsNullOrEmpty(a.MasterID)).ToList();
            foreach (Func<Asset, bool> rule in new Func<Asset, bool>[]
            {
                a => !string.IsNullOrEmpty(gtyAsset.object_name) && string.Equals(System.IO.Path.GetFileName(a.FileOrigPath ?? ""), gtyAsset.object_name, StringComparison.OrdinalIgnoreCase),
                a => !string.IsNullOrEmpty(gtyAsset.title) && string.Equals((a.Title ?? "").Trim(), gtyAsset.title.Trim(), StringComparison.OrdinalIgnoreCase),
            })
            {
                var found = unnumbered.Where(rule).ToList();
                if (found.Count == 1)
                    return found[0];
                if (found.Count > 1)
                {
                    duplicates = found;
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Fills the online fields of the catalogue's asset that matches the agency asset (see
        /// Match): its agency and iStock numbers, artist, collection, publication date and where it
        /// is published. Assets that match more than one catalogue asset go to
        /// DuplicatesInPortfolioSearch; no catalogue asset is created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CreateOrUpdateAsset(GTY_Asset gtyAsset, string? gettyCollection)
        {
            Asset asset = Match(gtyAsset, App.CUR.Assets.AsList, out List<Asset> duplicates);
            if (duplicates != null)
                (DuplicatesInPortfolioSearch ??= new List<Asset>()).AddRange(duplicates);
            if (asset == null)
                return;
            asset.MasterID = gtyAsset.id;
            if (gtyAsset is GTY_Image image && long.TryParse(image.alternative_ids?.IStockPhoto, out long istockID))
                asset.IStockID = istockID;
            asset.ArtistName = gtyAsset.artist ?? asset.ArtistName;
            asset.CollectionCode = gtyAsset.collection_code ?? asset.CollectionCode;
            asset.ESPPublishedAt = gtyAsset.date_created ?? asset.ESPPublishedAt;
            asset.SetPublished(SearchKey != GTYKey.GETTY, SearchKey == GTYKey.GETTY);
            App.CUR.Assets.NotifyItemChanged(asset, true);

            // Every updated asset is then queued for a visual suggestion prefetch.
            Macros.PrefetchVisualSuggestions?.Request(asset.ID);
        }

        /// <summary>
        /// Goes through all publish states in the map in one pass: images first, then videos.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateAllAssetPublishStates(GTY_AssetMasterIDToGTYMap map, HashSet<string> gettyImageIDs, HashSet<string> gettyVideoIDs)
        {
            foreach (var kvp in map.Images ?? new Dictionary<string, GTY_AssetForKey<GTY_Image>>())
                if (gettyImageIDs.Contains(kvp.Key))
                    UpdateAssetPublishStates(kvp.Key, kvp.Value, true);

            foreach (var kvp in map.Videos ?? new Dictionary<string, GTY_AssetForKey<GTY_Video>>())
                if (gettyVideoIDs.Contains(kvp.Key))
                    UpdateAssetPublishStates(kvp.Key, kvp.Value, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateAssetPublishStates<T>(string assetMasterID, GTY_AssetForKey<T> gtyAssetForKey, bool isReportedOnGTY)
        where T : GTY_Asset
        {
            // The asset as the site that reported it names it; CreateOrUpdateAsset records where it
            // is published.
            GTY_Asset gtyAsset = isReportedOnGTY ? gtyAssetForKey.GETTY ?? gtyAssetForKey.ISTOCK : gtyAssetForKey.ISTOCK ?? gtyAssetForKey.GETTY;
            if (gtyAsset == null)
                return;

            CreateOrUpdateAsset(gtyAsset, null);
        }
    }
}
