using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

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

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CreateOrUpdateAsset(GTY_Asset gtyAsset, string? gettyCollection)
        {
            // The portfolio rows this wrote (an SQL assets table with Getty artist, collection,
            // video and visual-style columns), the Getty collection settings and the confirmation
            // dialogs belong to another program. The core Asset has no public master ID, title or
            // Getty fields to set from the agency data, so no asset is created or updated here.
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
            // When the asset is not reported on the agency side, its publish state is unknown.
            // Asset has no public publish flags (PublishedGTY, PublishedIST), so the state itself
            // is not stored.
            GTY_Asset gtyAsset = isReportedOnGTY ? gtyAssetForKey.GETTY ?? gtyAssetForKey.ISTOCK : gtyAssetForKey.ISTOCK ?? gtyAssetForKey.GETTY;
            if (gtyAsset == null)
                return;

            CreateOrUpdateAsset(gtyAsset, null);
        }
    }
}
