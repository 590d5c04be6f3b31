using EldaTro.Backend;
using ICSharpCode.SharpZipLib.Zip;
using SkiaSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using static EldaTro.Shared.ES_ImageData;

namespace EldaTro.Shared
{
    public class Macro_GetRecentActivity : Macro
    {
        protected Dictionary<string, ESPUI_asset> Stats = new Dictionary<string, ESPUI_asset>();
        protected Dictionary<long, string> IStockToMasterID = new Dictionary<long, string>();
        protected int DetectedViews = 0;
        protected int DetectedInteractions = 0;

        private void UpdateStats(ESPUI_RecentActivity recentActivity)
        {
            foreach (var item in recentActivity.RecentActivity)
            {
                var keywords = (from kw in item.Keywords select TermCache.GetTerm(kw)).Where(k => k != null).ToList();
                item.ParsedKeywords = TermRefs.FromTermList(0, keywords);
                item.ParsedViewType = GetViewTypeFromString(item.ViewType);
                item.ParsedInteractionType = GetInteractionTypeFromString(item.InteractionType);
                if(item.ParsedViewType == ViewType.Landing)
                {
                    ++this.DetectedViews;
                }
                if(item.ParsedInteractionType != ESP_RecentActivityItem.InteractionType.None)
                {
                    ++this.DetectedInteractions;
                }
            }

            this.Stats["mine"] = recentActivity.MyStats;
            this.Stats["eldatro"] = recentActivity.EldaTro;
            foreach(var kvp in recentActivity.Competitors)
            {
                this.Stats[kvp.Key] = kvp.Value;
            }

            foreach(var asset in recentActivity.MyAssets)
            {
                if(asset.DMG_ID != null)
                    this.IStockToMasterID[(long)asset.DMG_ID] = asset.ESP_ID; 
            }
        }

        private void UpdateAssets(DateTime now)
        {
            foreach(var kvp in this.Stats)
            {
                var asset = kvp.Value;
                if(asset.Releases == null)
                {
                    continue;
                }

                foreach(var release in asset.Releases)
                {
                    string assetType = release.Key;
                    foreach(var sale in release.Value.Sales)
                    {
                        switch(assetType)
                        {
                            case "images":
                                sale.ParsedDMGID = long.Parse(sale.ID);
                                if(this.IStockToMasterID.ContainsKey(sale.ParsedDMGID))
                                {
                                    sale.ParsedMasterID = App.Model.GetAssets().FirstOrDefault(a => a.MasterID == this.IStockToMasterID[sale.ParsedDMGID])?.ID;
                                }
                                else
                                {
                                    sale.ParsedMasterID = null;
                                }
                                break;
                            case "audioclips":
                                sale.ParsedMasterID = App.Model.GetAssets().FirstOrDefault(a => a.MasterID == sale.ID)?.ID;
                                break;
                        }
                        sale.ParsedDate = DateTime.Parse(sale.Date).ToUniversalTime();
                    }
                }
            }
        }

        public async Task Gather(IMacro macro, CancellationToken cancellationToken)
        {
            while(this.DetectedViews < 1 || this.DetectedInteractions < 1)
            {
                ESPUI_RecentActivity recentActivity;
                try
                {
                    recentActivity = await RemoteRequestPool.Instance.ReqRecentActivityGet<ESPUI_RecentActivity>().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Log.WriteError("Recent Activity", ex.ToString());
                    return;
                }

                DateTime now = DateTime.Now.ToUniversalTime();
                this.UpdateStats(recentActivity);
                this.UpdateAssets(now);

                try
                {
                    await Shared.YieldToMacroIfNeeded(macro, cancellationToken).ConfigureAwait(false);
                    bool hasEntryForHistoryToday = GetHistoryForDate(now) != null;
                    // don't overwrite the BEGIN_DAY_HISTORY maks if that history from today already exists
                    var mask = hasEntryForHistoryToday ? BlockMask.PUT_BLOCK : BlockMask.BEGIN_DAY_HISTORY;
                    HistoryItem historyItem = new HistoryItem()
                    {
                        Timestamp = now,
                        MetricsStats = Shared.Stats,
                        Stats = this.Stats
                    };
                    await Shared.YieldToMacroIfNeeded(macro, cancellationToken).ConfigureAwait(false);
                    StateServer.Request(StateServer.PutTreeBlock(BlockType.HISTORY, HistoryItem.GetKey(now), historyItem.GetData(true), blockMask: mask));
                    await Shared.YieldToMacroIfNeeded(macro, cancellationToken).ConfigureAwait(false);
                    break; // Don't really need to update later (yet?)
                }
                catch (Exception ex)
                {
                    Log.WriteError("Failed", $"Exception while processing ES data: {ex.ToString()}");
                }
                await Task.Delay(5 * 60 * 1000); // Check again every 5 minutes (but are there updates after we check?)
            }
            return;
        }
    }
}
