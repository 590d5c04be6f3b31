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
            var existingAsset = DB.Value<Asset?>("SELECT * FROM assets WHERE id = @id", new { id = gtyAsset.id });

            var status = gtyAsset.GetStatus(DateTime.Now);
            // Collections are lowercased so they compare against the excluded and included
            // settings without regard to case.
            var gettyCollections = gettyCollection == null ? gtyAsset.collections?.Select(collection => collection.ToLower())?.ToArray() : null;
            // One explicit collection counts as 1; otherwise the count comes from the asset's
            // list, or 0 when it has none.
            var gettyCollectionCount = (gettyCollection != null ? 1 : gettyCollections?.Length ?? 0);

            var excluded = Setting<List<string>>("SearchOptions_ExcludedGettyCollections").Value;
            var included = Setting<List<string>>("SearchOptions_IncludedGettyCollections").Value;
            bool belongsToExcludedCollection = gettyCollection != null ? excluded.Contains(gettyCollection) : gettyCollections != null && gettyCollections.Any(collection => excluded.Contains(collection));
            bool belongsToIncludedCollection = gettyCollection != null ? included.Contains(gettyCollection) : gettyCollections != null && gettyCollections.Any(collection => included.Contains(collection));
            // True only when the asset matches neither list, including when it has no collections
            // at all.
            bool hasNoCollection = belongsToExcludedCollection == false && belongsToIncludedCollection == false;

            if (existingAsset != null)
            {
                if (existingAsset.gettyArtistUsername == null)
                {
                    if (gtyAsset.created_entity?.username != null)
                        DB.Execute("UPDATE assets SET gettyArtistUsername = @username WHERE id = @id", new { id = gtyAsset.id, username = gtyAsset.created_entity.username });
                }
                else if (existingAsset.gettyArtistUsername != gtyAsset.created_entity?.username && gtyAsset.created_entity?.username != null)
                {
                    // The branch above already handled a null username, so here only
                    // "sample_artist" matches and doRequest is always false.
                    if (existingAsset.gettyArtistUsername == null || existingAsset.gettyArtistUsername == "sample_artist")
                    {
                        bool doRequest = existingAsset.gettyArtistUsername == null;
                        var asset = existingAsset with { gettyArtistUsername = gtyAsset.created_entity.username };
                        if (doRequest)
                            MainThread.Queues["UpdateGettyArtistUsernames"].AddOperation(asset.id + "+" + asset.gettyArtistUsername);
                        DB.Execute("UPDATE assets SET gettyArtistUsername = @username WHERE id = @id", new { id = gtyAsset.id, username = gtyAsset.created_entity.username });
                    }
                    else
                    {
                        // Any other artist change needs the user's confirmation; the database is
                        // written only after "Yes", so declining leaves the old artist in place.
                        MainThread.On(() =>
                        {
                            TaskException.Check(Solrifen.ConfirmBox("Changing a Getty image's artist requires updating the entire portfolio. Do it?", "Not now", "Yes, change artist").ContinueWith(task => TaskException.CheckForExceptionsThenMain(task, () =>
                            {
                                MainThread.WorkerIO.Enqueue(() =>
                                {
                                    // Every running portfolio macro with this name restarts,
                                    // because the change affects the whole portfolio.
                                    MainThread.On(() => Solrifen.InvokeOnEachMacroMainThread((macro, ignored, ignored2) =>
                                    {
                                        if (macro.Name == Name)
                                            ((Macro_GetPortfolio)macro).Restart();
                                        return true;
                                    }));

                                    DB.Execute("UPDATE assets SET gettyArtistUsername = @username WHERE id = @id", new { id = gtyAsset.id, username = gtyAsset.created_entity.username });
                                });
                            })));
                        });
                    }
                }
            }

            // Any video asset prompts this question while an excluded entry with that prefix
            // exists, so it can come up once per video.
            if (gtyAsset.is_video == true && excluded.Any(item => item.StartsWith("https://gvi.mad")))
            {
                string[] items = ["Yes, include " + Solrifen.GetPluralized(Solrifen.NoDevCount, "Deep asset"), "No, only the Portfolio media"];

                MainThread.On(() =>
                Solrifen.AskOptionsBox("The Portfolio contains Getty-chosen videos." + (Solrifen.NoDevCount == 0 ? "" : " Continue searching for possibly missing Deep assets?"), items).ContinueWith(task => TaskException.CheckForExceptionsThenMain(task, () =>
                {
                    if (Solrifen.GetOption(task.InferResultType(), items) == "No, only the Portfolio media")
                    {
                        var temp = Setting<List<string>>("SearchOptions_ExcludedGettyCollections").Value;

                        // Excludes "Mad" from now on; the list is reassigned so the setting
                        // records the change.
                        temp.Add("Mad");
                        Setting<List<string>>("SearchOptions_ExcludedGettyCollections").Value = temp;
                        Solrifen.ReloadUI();
                    }
                    else
                    {
                        // Clearing the date makes the following "simvid" run start afresh.
                        Setting<string?>("SimilarVideosDate").Value = null;
                        Settings.Save();

                        Solrifen.Deep.Start("simvid");
                    }
                })));
            }

            // The row is rebuilt from the agency data on every call. Of the existing row, only
            // last_video_portfolio_save is carried over.
            Asset newAsset =
                new Asset()
                {
                    id = gtyAsset.id,
                    masterid = gtyAsset.masterid,
                    filename = gtyAsset.filename!,
                    gettyArtistUsername = gtyAsset.created_entity?.username,
                    is_video = gtyAsset.is_video == true,
                    invalid = gtyAsset.deleted == true || gtyAsset.@public == false,
                    title = gtyAsset.title,
                    description_caption = gtyAsset.description_caption,
                    description_editorial = gtyAsset.description_editorial == true,
                    description_copyright = gtyAsset.description_copyright,
                    import = true,
                    included = (belongsToExcludedCollection == false && belongsToIncludedCollection == false) || (hasNoCollection == false && (Setting<bool>("OnlyMyCol_Options").Value ? belongsToExcludedCollection == false : belongsToExcludedCollection == true)) || (hasNoCollection == true && Setting<bool?>("NoCollection_Include").Value == true),
                    status = status,
                    gettyCollection = gettyCollection,
                    gettyCollections = gettyCollections == null ? gettyCollection == null ? null : [gettyCollection] : gettyCollections,
                    gettyCollectionCount = gettyCollectionCount,
                    lastSearchHitDate = Solrifen.Now.Date,
                    last_video_portfolio_save = existingAsset?.last_video_portfolio_save,
                    m3u8 = gtyAsset.assets?.EnumerateObject()?.Where(prop => prop.Name.EndsWith(".m3u8"))?.Select(prop => prop.Name[..^5])?.ToArray(),
                    mp4 = gtyAsset.assets?.EnumerateObject()?.Where(prop => prop.Name.EndsWith(".mp4"))?.Select(prop => prop.Name[..^4])?.ToArray(),
                    portfolio_count = 1,
                    last_type = "N",
                    visual_style_category0 = gtyAsset.GetVisualStyleCategory(0),
                    visual_style_category1 = gtyAsset.GetVisualStyleCategory(1),
                    visual_style_category2 = gtyAsset.GetVisualStyleCategory(2),
                };

            if (existingAsset != null)
                newAsset = newAsset with { last_video_portfolio_save = existingAsset.last_video_portfolio_save };

            if (newAsset.lastSearchHitDate == null)
                BreakpointAI.BreakOnce();

            // Every upserted asset is then queued for a visual suggestion prefetch.
            Upsert(newAsset);

            MainThread.Queues["Macro_PrefetchVisualSuggestions.Queue"].AddOperation(newAsset.id);
        }

        /// <summary>
        /// Runs inside one transaction so all publish states in the map are written together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateAllAssetPublishStates(GTY_AssetMasterIDToGTYMap map, HashSet<string> gettyImageIDs, HashSet<string> gettyVideoIDs)
        {
            DB.Transaction(() =>
            {
                foreach (var kvp in map)
                {
                    // An ID present in both sets is processed twice, first as an image and then as
                    // a video.
                    if (gettyImageIDs.Contains(kvp.Key))
                        UpdateAssetPublishStates(kvp.Key, kvp.Value, true);

                    if (gettyVideoIDs.Contains(kvp.Key))
                        UpdateAssetPublishStates(kvp.Key, kvp.Value, false);
                }
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateAssetPublishStates<T>(string assetMasterID, GTY_AssetForKey<T> gtyAssetForKey, bool isReportedOnGTY)
        where T : GTY_Asset
        {
            // Requires ascat to be set; a null value throws here.
            var ad = gtyAssetForKey.ascat!.Value;

            // Unpublished means the reason is neither null nor empty.
            bool? unpublished = ad.unpub_reason != null && ad.unpub_reason != "";

            // When the asset is not reported on the agency side, the state becomes unknown (null)
            // rather than false.
            unpublished = isReportedOnGTY ? unpublished : null;

            // Only the string-keyed and int-keyed standard forms are handled; any other T makes
            // the cast throw.
            GTY_Asset gtyAsset = gtyAssetForKey is GTY_AssetForKey<GTY_Asset_ByString_Standard> ags ? ags.asset : ((GTY_AssetForKey<GTY_Asset_ByInt_Standard>)(object)gtyAssetForKey).asset;

            CreateOrUpdateAsset(gtyAsset, null);

            _ = Asset.masterid(assetMasterID)[new { partner_unpublished = unpublished }];
        }
    }
}
