/*
 * An undo step that adds or removes release IDs on a set of assets. The constructor records each
 * asset's release IDs and update time by asset ID; Do applies the change to the assets AssetsOf
 * finds for those IDs, stamps the time and reports each as changed, and Undo writes the recorded
 * values back. Redo runs Do again, and the step never merges with another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class UndoAssetReleases : UndoEntry
    {
        public bool UpdateStatus;

        protected bool ClearFirst;
        protected Dictionary<Guid, HashSet<Guid>> OrigReleaseIDs;
        protected Dictionary<Guid, DateTime?> OrigUpdatedAt;
        protected IEnumerable<Guid> ReleaseIDs;
        protected bool Value;

        /// <summary>
        /// Adds (value true) or removes the releases on the assets; clearFirst first takes every
        /// release off the assets.
        /// </summary>
        public UndoAssetReleases(IEnumerable<Asset> records, IEnumerable<Guid> releaseIDs, bool value, bool clearFirst = false)
        {
            // The IDs are copied to a list so Redo replays the same IDs.
            ReleaseIDs = releaseIDs.ToList();
            Value = value;
            ClearFirst = clearFirst;
            // ToDictionary throws when two records share an ID, so each asset may appear once.
            OrigReleaseIDs = records.ToDictionary(a => a.ID, a => a.ReleaseIDs.ToHashSet());
            OrigUpdatedAt = records.ToDictionary(a => a.ID, a => a.UpdatedAt);
        }

        public override string Do(Guid? token = null)
        {
            foreach (Asset asset in AssetsOf(OrigReleaseIDs.Keys)) {
                // With clearFirst the set starts empty, so adding leaves only ReleaseIDs and
                // removing leaves none. Example: releases {A,B} and ReleaseIDs {B,C}: adding gives
                // {A,B,C}, removing gives {A}.
                HashSet<Guid> ids = ClearFirst ? new HashSet<Guid>() : asset.ReleaseIDs.ToHashSet();
                foreach (Guid id in ReleaseIDs)
                    if (Value) ids.Add(id); else ids.Remove(id);
                asset.ReleaseIDs = ids.ToArray();
                asset.UpdatedAt = DateTime.Now;
                asset.StockDirty = true;
                // With UpdateStatus, each changed asset is set to be uploaded unless it already
                // is.
                if (UpdateStatus && asset.Status != AssetStatus.ToUpload)
                    asset.SetStatus(AssetStatus.ToUpload);
                Changed(asset, token);
            }
            Description = Rsc.GetString(7521);
            return Description;
        }

        public override void Undo()
        {
            foreach (Asset asset in AssetsOf(OrigReleaseIDs.Keys)) {
                asset.ReleaseIDs = OrigReleaseIDs[asset.ID].ToArray();
                asset.UpdatedAt = OrigUpdatedAt[asset.ID];
                Changed(asset);
            }
        }

        public override void Redo() { Do(); }

        public override bool IsEqual(UndoEntry entry) => false;

        /// <summary>
        /// Release changes are not merged: each one is its own undo step.
        /// </summary>
        public override string UpdateAndDo(UndoEntry entry) => null;
    }
}
