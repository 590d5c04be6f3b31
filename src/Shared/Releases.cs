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
    /// Root collection of all releases, stored in the file set "Releases".
    /// </summary>
    public class Releases : PersistableRootCollection<Release>  // Extended with Release importer
    {
        protected override int PersistID { [MethodImpl(MethodImplOptions.NoInlining)] get => PersistID_Releases; }  // Do NOT change. Warning: Used for serialization!
        protected override string NameForFile { [MethodImpl(MethodImplOptions.NoInlining)] get => "Releases"; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Add(Release release)
        {
            // Create the releases thumb folder under the data folder if necessary (only once the
            // data folder is known):
            if (!string.IsNullOrEmpty(Env.RootPath))
                Directory.CreateDirectory(Path.GetDirectoryName(release.LargeThumbFilePath));

            // Hash the release file so the same file can be recognised later:
            if (release.FileHash == null && File.Exists(release.FilePath))
                release.FileHash = HashFile(release.FilePath);

            // A release whose ID is already in the collection replaces the stored one.
            base.Add(release);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(Release release)
        {
            // The thumb file is deleted before the collection entry and the asset references
            // are removed.
            release.Delete();

            base.Remove(release);

            // Remove the release from all asset's release-lists:
            if (App.CUR?.Assets != null)
            {
                foreach (var asset in App.CUR.Assets)
                {
                    ReleaseRef releaseRef = asset.ReleaseRefs?[release.ID];
                    if (releaseRef != null)
                    {
                        asset.ReleaseRefs.Remove(releaseRef);
                        App.CUR.Assets.NotifyItemChanged(asset, true);
                    }
                }
            }
        }

        /// <summary>
        /// Hashes the file of every release that has none yet and whose file is still there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CalcMissingHashes()
        {
            var missings = this.Where(r => r.FileHash == null).ToList();
            for (int i = 0; i < missings.Count; i++)
            {
                if (!File.Exists(missings[i].FilePath))
                    continue;
                missings[i].FileHash = HashFile(missings[i].FilePath);
                NotifyItemChanged(missings[i], true);
            }
        }

        /// <summary>
        /// The MD5 hash of a file's contents, the checksum the legacy data keeps per file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] HashFile(string path)
        {
            using (var stream = File.OpenRead(path))
                return System.Security.Cryptography.MD5.HashData(stream);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public Releases() { }
    }
}
