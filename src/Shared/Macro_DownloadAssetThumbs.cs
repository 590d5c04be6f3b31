using System;
using EldaTro.UI;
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

                    await App.Model.SetupAssetThumbnailsIfNeeded(queuedAssetID).ConfigureAwait(false);
                    Release release = App.Model.GetReleaseContainingAsset(queuedAssetID);
                    this.BeginDo(() =>
                    {
                        if (this.Shared.AppModel.Show == ViewType.ProfileUpload && this.Shared.AppModel.SelectedAssets.Any(asset => asset.ID == queuedAssetID))
                        {
                            this.Shared.OnAssetThumbChanged(new List<Guid>() { queuedAssetID });
                        }
                        if (this.Shared.AppModel.Show == ViewType.Profile && release?.ID == this.Shared.AppModel.SelectedRelease?.ID)
                        {
                            if (release == null)
                            {
                                this.Shared.OnAssetThumbChanged(new List<Guid>() { queuedAssetID });
                            }
                            else
                            {
                                this.Shared.OnAssetThumbChanged(App.Model.GetAssetsInRelease(release.ID));
                            }
                        }
                    });
                }
            });
        }

        /// Request downloading of thumbnails for an asset whose needsDownload flag has been set.
        public void RequestIfNeeded()
        {
            var release = this.Shared.AppModel.SelectedRelease;
            if(release == null)
            {
                if (this.Shared.AppModel.SelectedAsset != null)
                {
                    release = App.Model.GetReleaseContainingAsset(this.Shared.AppModel.SelectedAsset.ID);
                }
            }
            if (release == null)
                return;

            if (release != null)
            {
                var assetIDs = App.Model.GetAssetsInRelease(release.ID);
                foreach (var asset in from r in App.Model.GetAssetsForIDs(assetIDs) where r.Status == AssetStatus.ST_Published || r.Status == AssetStatus.ST_None where r.NeedsDownload select r)
                {
                    this.Request(asset.ID);
                }
            }                    
        } 

        /// Set the non-watermarked image URL for a masterID.
        public void SupplyNonWatermarkedUrl(string masterID, string uri)
        {
            if (this.NonWatermarkedUris == null)
                this.NonWatermarkedUris = new ConcurrentDictionary<string, string>();
            this.NonWatermarkedUris.AddOrUpdate(masterID, uri, (key, oldValue) => uri);
        }

    }
}
