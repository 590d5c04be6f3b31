using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Undo entry for keyword and term changes on assets.
    /// </summary>
    public class UndoAssetTagTerms : UndoEntry
    {
        protected bool ClearFirst;
        public bool UpdateStatus;
        protected IEnumerable<String> RemovedKeywords;
        protected IEnumerable<String> AddedKeywords;
        protected IEnumerable<int> RemovedTermIDs;
        protected IEnumerable<int> AddedTermIDs;
        /// <summary>
        /// Keyed by asset ID; holds the term IDs and keywords before the change.
        /// </summary>
        protected Dictionary<Guid, TagTermState> OrigTagTerms;
        protected Dictionary<Guid, DateTime?> OrigUpdatedAt;

        /// <summary>
        /// Snapshot of one asset's terms and keywords.
        /// </summary>
        protected class TagTermState
        {
            public int[] TermIDs;
            public String[] Keywords;
        }
    }
}
