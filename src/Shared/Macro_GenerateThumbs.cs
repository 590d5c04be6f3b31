/*
 * Queues asset ids and, in background runs that drain the queue, has the platform create
 * scaled-down thumbnails for each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    public class Macro_GenerateThumbs : Macro
    {
        protected Queue<Guid> Queue;

        /// Queue thumbnail generation for an asset.
        public void Request(Asset asset)
        {
            if (this.Queue == null)
                this.Queue = new Queue<Guid>();
            lock (this.Queue)
            {
                // Only the id is queued; the asset is looked up again when dequeued, so an asset
                // that is no longer in the catalogue by then is skipped.
                this.Queue.Enqueue(asset.ID);
            }

            // Each call starts a run, and a run ends as soon as it finds the queue empty.
            this.DoAsync(async () =>
            {
                while (true)
                {
                    Guid assetID;
                    lock (this.Queue)
                    {
                        if (this.Queue.Any())
                            assetID = this.Queue.Dequeue();
                        else
                            return;
                    }
                    // The platform makes the thumbnails from the asset's local file.
                    if (App.CUR.Assets.AsList.Find(a => a.ID == assetID) is Asset queued)
                        Env.Platform.CreateScaledDownThumbs(assetID, queued.ImgType);
                }
            });
        }
    }
}
