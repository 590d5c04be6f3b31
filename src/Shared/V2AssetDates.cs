/*
 * Loads 2.x assets, then rebuilds a shared list of file-name-tab-MD5 lines sorted by file name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace EldaTro.Shared {
    public class V2AssetDates : V2Assets {
        public static List<string> AssetData = new List<string>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UnpersistFromFiles(CancellationToken cancellationToken) {
            base.UnpersistFromFiles(cancellationToken);
            HandleResults();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleResults() {
            // Only V2AssetDate items are listed; each call replaces the static list, which every
            // instance shares.
            AssetData = this.OfType<V2AssetDate>().OrderBy(a => a.FileName).Select(a => a.FileName + "\t" + a.MD5).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public V2AssetDates() { }
    }
}
