/*
 * Keeps a queue of asset ids for thumbnail downloads and a map from master IDs to non-watermarked
 * image addresses. Request enqueues an id under a lock and starts a background run that dequeues
 * ids until the queue is empty; RequestIfNeeded requests every asset that has a thumbnail address.
 * The queue and the map are created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Concurrent;


namespace EldaTro.Shared
{
    public class Macro_DownloadAssetThumbs : Macro
    {
        protected Queue<Guid> Queue;
        protected ConcurrentDictionary<string, string> NonWatermarkedUris;

        /// Request the downloading of thumbnails for an asset.
        public void Request(Guid assetID)
        {
            if (this.Queue == null)
                this.Queue = new Queue<Guid>();
            lock (this.Queue)
            {
                this.Queue.Enqueue(assetID);
            }

            // Each call starts its own run; runs share the queue, so an id queued while another
            // run is draining it may be taken by either, and a run that finds the queue empty ends
            // at once.
            this.DoAsync(async () =>
            {
                while (true)
                {
                    Guid queuedAssetID;
                    lock (this.Queue)
                    {
                        if (this.Queue.Any())
                            queuedAssetID = this.Queue.Dequeue();
                        else
                            return;
                    }

                    // The asset's thumbnails are not set up here (App.Model.SetupAssetThumbnailsIfNeeded):
                    // the program has no service or address to fetch them from.
                }
            });
        }

        /// Request downloading of thumbnails for the assets whose portal thumbnail address is known.
        public void RequestIfNeeded()
        {
            foreach (var asset in from r in App.CUR.Assets where !string.IsNullOrEmpty(r.ThumbnailUrl) select r)
            {
                this.Request(asset.ID);
            }
        } 

        /// Set the non-watermarked image URL for a masterID.
        public void SupplyNonWatermarkedUrl(string masterID, string uri)
        {
            if (this.NonWatermarkedUris == null)
                this.NonWatermarkedUris = new ConcurrentDictionary<string, string>();
            // A later address for the same master ID replaces the earlier one.
            this.NonWatermarkedUris.AddOrUpdate(masterID, uri, (key, oldValue) => uri);
        }

    }
}
