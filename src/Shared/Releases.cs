using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Foundation;
using AppKit;
using static EldaTro.AppConsts;
using static EldaTro.MiscUtils;

namespace EldaTro.Shared
{
    /// <summary>
    /// Root collection of all releases, stored in ReleasesFileName.
    /// </summary>
    public class Releases : PersistableRootCollection<Release>  // Extended with Release importer
    {
        protected override int PersistID { [MethodImpl(MethodImplOptions.NoInlining)] get => 1035768327; }  // Do NOT change. Warning: Used for serialization!
        protected override string NameForFile { [MethodImpl(MethodImplOptions.NoInlining)] get => ReleasesFileName; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Add(Release release)
        {
            // Create the thumb sub-folder of the release for our 2 thumb sizes (first create a parent dir (App.ThumbsPath) if necessary):
            if (!Directory.Exists(App.ThumbsDict.BaseFolderPath))
                Directory.CreateDirectory(App.ThumbsDict.BaseFolderPath);
            string releaseBasePath = $"{App.ThumbsDict.BaseFolderPath}{release.ID}/";
            Directory.CreateDirectory(releaseBasePath);
            Directory.CreateDirectory($"{releaseBasePath}{LargeThumbsSubFolder}");
            Directory.CreateDirectory($"{releaseBasePath}{SmallThumbsSubFolder}");

            // Secondarily create a ThumbsDict entry for the framework to access the new release's dirs:
            App.ThumbsDict.AddSubDict(release.ID, dict => {
                dict[LargeThumbsSubFolder] = $"{releaseBasePath}{LargeThumbsSubFolder}";
                dict[SmallThumbsSubFolder] = $"{releaseBasePath}{SmallThumbsSubFolder}";
            }, doPersist: true);

            // Generate image thumbs before starting to enable thumbnailed list display in list UI (and generate small thumbs because we want to show small versions of what we import):
            IEnumerable<string> tooSmalls = null;
            AppDelegate.MainThreadInvoke(() => {
                var imageResult = FlurryImageRep.ImageRepsWithContentsOfFile(release.FilePath);
                bool isTooSmall = !imageResult.Item1;
                if (isTooSmall)
                {
                    FileInfo fileInfo = new(release.FilePath);
                    tooSmalls = new string[] { fileInfo.FullName };
                    Error($"This release image (size {imageResult.Item2.Width}x{imageResult.Item2.Height}) is smaller than the minimum size {MinAssetWidth}x{MinAssetHeight}, so can't be used:\n\n{fileInfo.FullName}\n\n" +
                       ImportBroadcastErrorStrExtraLine, "Import Model/Property Error");
                }
                else
                {
                    byte[] hash = RenderTask.GenerateHashFromNSData(imageResult.Item2 as NSData);
                    release.FileHash = hash;
                }
            });
            // A too-small image leaves the thumb folders and the ThumbsDict entry in place, but
            // the release is not added to the collection.
            if (tooSmalls != null && tooSmalls.Any())
                return; // We now bail if input file is smaller than FlurryImageRep.MinImageWidth and FlurryImageRep.MinImageHeight

            // Throws on a duplicate ID after the folders and the dictionary entry have already
            // been created.
            _Dict.Add(release.ID, release);

            // Update UI & persist it:
            OnChanged(NotificationType.AddRelease, new AggrItemEventArgs(release));
            DeeplyPersist(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(Release release)
        {
            // The thumb folders are deleted before the dictionary entry and the asset references
            // are removed.
            release.Delete();

            _Dict.Remove(release.ID);

            // Remove the release from all asset's release-lists:
            foreach (var assetUse in App.AssetUseCoordinator.Assets)
            {
                ReleaseRef releaseRef = assetUse.ReleaseRefs[release.ID];
                if (releaseRef != null)
                    assetUse.ReleaseRefs.Remove(releaseRef);
            }

            // Update UI & persist it:
            OnChanged(NotificationType.RemoveRelease, new AggrItemEventArgs(release));
            DeeplyPersist(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CalcMissingHashes()
        {
            var missings = _Dict.Values.Where(r => r.FileHash == null).ToList();
            for (int i = 0; i < missings.Count; i++)
            {
                // The lambda captures the loop variable i. If MainThreadInvoke runs it later
                // instead of right away, i may already equal Count when it runs.
                AppDelegate.MainThreadInvoke(() =>
                {
                    var imageResult = FlurryImageRep.ImageRepsWithContentsOfFile(missings[i].FilePath);
                    byte[] hash = RenderTask.GenerateHashFromNSData(imageResult.Item2 as NSData);
                    missings[i].FileHash = hash;
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public Releases() { }
    }
}
