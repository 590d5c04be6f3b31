/*
 * Polls the recent-activity service until it reports at least one view and one interaction,
 * copying each report into the catalogue. Gather resets the totals and reads a report; UpdateStats
 * keeps each asset by master ID and takes the totals, and UpdateAssets writes the counts to
 * matching assets and the totals to the admin record. Without both a view and an interaction, it
 * waits five minutes and reads again. Request runs Gather in the background with the macro's
 * cancellation token.
 */
using ICSharpCode.SharpZipLib.Zip;
using SkiaSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    public class Macro_GetRecentActivity : Macro
    {
        /// <summary>
        /// Stats and IStockToMasterID are never cleared, so assets from earlier reports stay and
        /// are applied again by UpdateAssets.
        /// </summary>
        protected Dictionary<string, ESPUI_asset> Stats = new Dictionary<string, ESPUI_asset>();
        protected Dictionary<long, string> IStockToMasterID = new Dictionary<long, string>();
        protected int DetectedViews = 0;
        protected int DetectedInteractions = 0;

        private void UpdateStats(ESPUI_RecentActivity recentActivity)
        {
            // Each reported asset is kept by its master ID, and its iStock number is mapped to it.
            foreach (var asset in recentActivity.assets ?? new List<ESPUI_asset>())
            {
                if (asset.master_id == null)
                    continue;
                this.Stats[asset.master_id] = asset;
                // An iStock file id that does not parse as a number is not mapped.
                if (long.TryParse(asset.istock_file_id, out long istockID))
                    this.IStockToMasterID[istockID] = asset.master_id;
            }

            this.DetectedViews = recentActivity.total_views;
            this.DetectedInteractions = recentActivity.total_interactions;
        }

        private void UpdateAssets(DateTime now)
        {
            // The totals go to the admin record, each reported asset's counts to the catalogue's asset of its master ID, which is saved.
            var admin = App.CUR?.Admin;
            // Without an admin record nothing is written, not even the asset counts.
            if (admin == null)
                return;
            foreach (Asset asset in App.CUR.Assets.AsList.Where(a => a.MasterID != null && this.Stats.ContainsKey(a.MasterID)))
            {
                asset.SetRecentActivity(this.Stats[asset.MasterID], now);
                App.CUR.Assets.NotifyItemChanged(asset, true);
            }
            admin.LastRecentActivityUpdate = now;
            admin.LastRecentActivityViews = this.DetectedViews;
            admin.LastRecentActivityInteractions = this.DetectedInteractions;
        }

        /// <summary>
        /// Gathers the recent activity in the background until views and interactions arrived.
        /// </summary>
        public void Request() => DoAsync(() => Gather(this, Cancellation.Token));

        public async Task Gather(IMacro macro, CancellationToken cancellationToken)
        {
            // Each gather reads the service again: what an earlier one found does not count.
            this.DetectedViews = this.DetectedInteractions = 0;
            while(this.DetectedViews < 1 || this.DetectedInteractions < 1)
            {
                // The recent-activity service (ESPUI).
                ESPUI_RecentActivity recentActivity = await ESPUI.Default.GetRecentActivity(cancellationToken);
                // A null report ends the gathering with nothing updated.
                if (recentActivity == null)
                    return;

                DateTime now = DateTime.Now.ToUniversalTime();
                this.UpdateStats(recentActivity);
                this.UpdateAssets(now);
                if (this.DetectedViews >= 1 && this.DetectedInteractions >= 1)
                    break;

                // 5 * 60 * 1000 is 300,000 ms; cancelling the token ends the wait with a
                // TaskCanceledException rather than a normal return.
                await Task.Delay(5 * 60 * 1000, cancellationToken); // Check again every 5 minutes (but are there updates after we check?)
            }
            return;
        }
    }
}
