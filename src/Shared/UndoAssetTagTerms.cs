/*
 * An undo step that edits the keywords and term IDs of a set of assets. The constructor records
 * each asset's keyword and term arrays and update time by asset ID; Do rebuilds both lists per
 * asset, stamps the time and reports it changed, and Undo puts the recorded arrays back.
 * Successive steps on the same assets merge through UpdateAndDo, which keeps the first step's
 * recorded state for Undo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class UndoAssetTagTerms : UndoEntry
    {
        protected bool ClearFirst;
        public bool UpdateStatus;
        protected IEnumerable<String> RemovedKeywords;
        protected IEnumerable<String> AddedKeywords;
        protected IEnumerable<int> RemovedTermIDs;
        protected IEnumerable<int> AddedTermIDs;
        protected Dictionary<Guid, TagTermState> OrigTagTerms;
        protected Dictionary<Guid, DateTime?> OrigUpdatedAt;

        /// <summary>
        /// Adds and removes keywords and terms on the assets; clearFirst first takes every keyword
        /// and term off them.
        /// </summary>
        public UndoAssetTagTerms(IEnumerable<Asset> records, IEnumerable<string> addedKeywords, IEnumerable<string> removedKeywords,
            IEnumerable<int> addedTermIDs = null, IEnumerable<int> removedTermIDs = null, bool clearFirst = false)
        {
            // A null list counts as empty, and each list is copied so Redo replays the same
            // changes.
            AddedKeywords = (addedKeywords ?? Enumerable.Empty<string>()).ToList();
            RemovedKeywords = (removedKeywords ?? Enumerable.Empty<string>()).ToList();
            AddedTermIDs = (addedTermIDs ?? Enumerable.Empty<int>()).ToList();
            RemovedTermIDs = (removedTermIDs ?? Enumerable.Empty<int>()).ToList();
            ClearFirst = clearFirst;
            // ToDictionary throws when two records share an ID.
            OrigTagTerms = records.ToDictionary(a => a.ID, a => new TagTermState { TermIDs = a.TermIDs, Keywords = a.KeywordList });
            OrigUpdatedAt = records.ToDictionary(a => a.ID, a => a.UpdatedAt);
        }

        public override string Do(Guid? token = null)
        {
            foreach (Asset asset in AssetsOf(OrigTagTerms.Keys)) {
                List<string> keywords = ClearFirst ? new List<string>() : asset.KeywordList.ToList();
                // Keywords match ignoring case and are removed before the additions, so a keyword
                // in both lists ends up present. Example: {Sea, Sky}, removed {sky}, added {SKY,
                // Sun} gives {Sea, SKY, Sun}.
                keywords.RemoveAll(k => RemovedKeywords.Contains(k, StringComparer.OrdinalIgnoreCase));
                keywords.AddRange(AddedKeywords.Where(k => !keywords.Contains(k, StringComparer.OrdinalIgnoreCase)));
                List<int> terms = ClearFirst ? new List<int>() : asset.TermIDs.ToList();
                // Term IDs follow the same remove-then-add order, matched exactly.
                terms.RemoveAll(RemovedTermIDs.Contains);
                terms.AddRange(AddedTermIDs.Where(t => !terms.Contains(t)));
                asset.KeywordList = keywords.ToArray();
                asset.TermIDs = terms.ToArray();
                asset.UpdatedAt = DateTime.Now;
                asset.StockDirty = true;
                // With UpdateStatus, each changed asset is set to be uploaded unless it already
                // is.
                if (UpdateStatus && asset.Status != AssetStatus.ToUpload)
                    asset.SetStatus(AssetStatus.ToUpload);
                Changed(asset, token);
            }
            Description = Rsc.GetString(7517);
            return Description;
        }

        public override void Undo()
        {
            foreach (Asset asset in AssetsOf(OrigTagTerms.Keys)) {
                asset.KeywordList = OrigTagTerms[asset.ID].Keywords;
                asset.TermIDs = OrigTagTerms[asset.ID].TermIDs;
                asset.UpdatedAt = OrigUpdatedAt[asset.ID];
                Changed(asset);
            }
        }

        public override void Redo() { Do(); }

        /// <summary>
        /// Equal means the other is also a tag-term step and SameRecords judges both sets of asset
        /// IDs the same.
        /// </summary>
        public override bool IsEqual(UndoEntry entry) => entry is UndoAssetTagTerms other && SameRecords(other, OrigTagTerms.Keys, other.OrigTagTerms.Keys);

        /// <summary>
        /// Keyword changes of the same assets one after another join into one step: the changes
        /// of the later entry are added to this one's, which keeps the state from before the first.
        /// </summary>
        public override string UpdateAndDo(UndoEntry entry)
        {
            if (!IsEqual(entry))
                return null;
            var other = (UndoAssetTagTerms)entry;
            // A clear in the later step carries into the merged one, and a clear in this one
            // stays.
            if (other.ClearFirst)
                ClearFirst = true;
            // The later step's removals cancel this step's matching additions and its additions
            // cancel matching removals. Example: this adds {a}, the later removes {A} and adds
            // {b}: the merged step adds {b} and removes {A}.
            AddedKeywords = AddedKeywords.Except(other.RemovedKeywords, StringComparer.OrdinalIgnoreCase).Concat(other.AddedKeywords).ToList();
            RemovedKeywords = RemovedKeywords.Except(other.AddedKeywords, StringComparer.OrdinalIgnoreCase).Concat(other.RemovedKeywords).ToList();
            AddedTermIDs = AddedTermIDs.Except(other.RemovedTermIDs).Concat(other.AddedTermIDs).ToList();
            RemovedTermIDs = RemovedTermIDs.Except(other.AddedTermIDs).Concat(other.RemovedTermIDs).ToList();
            return Description;
        }

        /// <summary>
        /// The keyword and term arrays an asset held when the step was built.
        /// </summary>
        protected class TagTermState
        {
            public int[] TermIDs;
            public String[] Keywords;
        }
    }
}
