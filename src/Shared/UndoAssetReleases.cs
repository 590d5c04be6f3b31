using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Undo entry for release changes on assets, keeping per-asset original releases and update
    /// times.
    /// </summary>
    public class UndoAssetReleases : UndoEntry
    {
        public bool UpdateStatus;

        protected bool ClearFirst;
        /// <summary>
        /// Keyed by asset ID; values are the release IDs held before the change.
        /// </summary>
        protected Dictionary<Guid, HashSet<Guid>> OrigReleaseIDs;
        protected Dictionary<Guid, DateTime?> OrigUpdatedAt;
        protected IEnumerable<Guid> ReleaseIDs;
        protected bool Value;
    }
}
