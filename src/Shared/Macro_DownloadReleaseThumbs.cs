using System;
using EldaTro.UI;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EldaTro.Backend;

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
            if (!Release.IsStockReleaseID(release.StockID))
                return;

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

                    bool isNewRelease = false;
                    try {
                        isNewRelease = await App.Model.CreateStockReleaseFromID(queuedRelease.StockID, queuedRelease.ID, thumbnailSource: "Macro-DownloadReleaseThumbs").ConfigureAwait(false);
                    } catch (Exception ex) {
                        Log.WriteError("Stock Release", ex.ToString());
                        this.BeginDo(() => {
                            Popup.DisplayError("Failed To Found Stock Release", $"Creating release {queuedRelease.ID}->{queuedRelease.StockID} failed: {ex.ToString()}", suppressionKey: "MobileUploadFailed");
                        });
                        return;
                    }

                    IList<Guid> assetIDs = App.Model.GetAssetsInRelease(queuedRelease.ID);
                    
                    foreach (var assetID in assetIDs)
                        App.Model.SetAutomaticallyFetchAssetThumbnailIfNeeded(assetID, isReleaseThumb: false);

                    this.BeginDo(() =>
                    {
                        var disregard = this.WhenThumbsChanged;
                        if (disregard != null)
                            disregard();
                    });
                }
            });
        }
    }
}
