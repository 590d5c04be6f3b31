/*
 * Queues releases and, for each one dequeued in the background, requests thumbnail downloads for
 * every asset that refers to it, then raises ThumbsChanged through BeginDo. Subscribers are kept
 * in a private delegate behind the event's add and remove accessors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    public class Macro_DownloadReleaseThumbs : Macro
    {
        protected Queue<Release> Queue;

        public delegate void ThumbsChangedHandler();
        private ThumbsChangedHandler WhenThumbsChanged;
        public event ThumbsChangedHandler ThumbsChanged
        {
            add { this.WhenThumbsChanged += value; }
            remove { this.WhenThumbsChanged -= value; }
        }

        /// Request thumbnails for a Release.
        public void Request(Release release)
        {
            if (this.Queue == null)
                this.Queue = new Queue<Release>();
            lock (this.Queue)
            {
                this.Queue.Enqueue(release);
            }

            this.DoAsync(async () =>
            {
                while (true) {
                    Release queuedRelease;
                    lock (this.Queue) {
                        if (this.Queue.Any())
                            queuedRelease = this.Queue.Dequeue ();
                        else
                            return;
                    }

                    // The assets that refer to this release.
                    IList<Guid> assetIDs = App.CUR.Assets.AsList.Where(asset => asset.ReleaseRefs?[queuedRelease.ID] != null).Select(asset => asset.ID).ToList();
                    
                    // The null-conditional call skips the requests when Macros.DownloadAssetThumbs
                    // is null, but ThumbsChanged is still raised afterwards.
                    foreach (var assetID in assetIDs)
                        Macros.DownloadAssetThumbs?.Request(assetID);

                    this.BeginDo(() =>
                    {
                        // The delegate is copied before the null check, so a handler removed in
                        // between cannot leave a null to be called.
                        var disregard = this.WhenThumbsChanged;
                        if (disregard != null)
                            disregard();
                    });
                }
            });
        }
    }
}
