/*
 * Undo entries for asset edits: one compound step, and two entries that strip all keywords or all
 * terms from a set of assets. The strip entries snapshot each asset's list and UpdatedAt by ID
 * when built, clear them on Do and restore the snapshot on Undo. None of the three merges with
 * another entry, since IsEqual is always false and UpdateAndDo returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared {
	public class UndoAsset: UndoEntry {
		public int DoTextID;
		public int UndoTextID;
		protected List<UndoEntry> UndoEntries = null;

		/// <summary>
		/// One step made of several entries, done in order and undone in reverse.
		/// </summary>
		public UndoAsset(IEnumerable<UndoEntry> entries, int doTextID = 0, int undoTextID = 0)
		{
			// The list constructor copies the sequence, so later changes to the caller's
			// collection do not reach this step.
			UndoEntries = new List<UndoEntry>(entries);
			DoTextID = doTextID;
			UndoTextID = undoTextID;
		}

		public override string Do(Guid? token = null)
		{
			// Each child's Do runs with the same token and its returned text is dropped; the
			// step's Description comes from DoTextID alone.
			UndoEntries.ForEach(e => e.Do(token));
			Description = Rsc.GetString(DoTextID);
			return Description;
		}

		public override void Undo()
		{
			// Reverse order: with entries A then B, B is undone before A.
			for (int i = UndoEntries.Count - 1; i >= 0; i--)
				UndoEntries[i].Undo();
		}

		public override void Redo() { UndoEntries.ForEach(e => e.Redo()); }

		public override bool IsEqual(UndoEntry entry) => false;

		public override string UpdateAndDo(UndoEntry entry) => null;
	}

	public class UndoAssetTagDeleteAll: UndoEntry {
		protected Dictionary<Guid, string[]> OrigKeywords = null;
		protected Dictionary<Guid, DateTime?> OrigUpdatedAt = null;

		/// <summary>
		/// Takes every keyword off the assets.
		/// </summary>
		public UndoAssetTagDeleteAll(IEnumerable<Asset> records)
		{
			// ToDictionary throws ArgumentException if two records share an ID, so the records
			// must be distinct assets; records is enumerated once per map.
			OrigKeywords = records.ToDictionary(a => a.ID, a => a.KeywordList);
			OrigUpdatedAt = records.ToDictionary(a => a.ID, a => a.UpdatedAt);
		}

		public override string Do(Guid? token = null)
		{
			foreach (Asset asset in AssetsOf(OrigKeywords.Keys)) {
				asset.KeywordList = null;
				asset.UpdatedAt = DateTime.Now;
				Changed(asset, token);
			}
			Description = Rsc.GetString(7517);
			return Description;
		}

		public override void Undo()
		{
			foreach (Asset asset in AssetsOf(OrigKeywords.Keys)) {
				asset.KeywordList = OrigKeywords[asset.ID];
				asset.UpdatedAt = OrigUpdatedAt[asset.ID];
				Changed(asset);
			}
		}

		/// <summary>
		/// Redo repeats Do without a token, so the assets get a fresh UpdatedAt instead of the one
		/// from the first Do.
		/// </summary>
		public override void Redo() { Do(); }

		public override bool IsEqual(UndoEntry entry) => false;

		public override string UpdateAndDo(UndoEntry entry) => null;
	}

	public class UndoAssetTermDeleteAll: UndoEntry {
		public bool UpdateStatus = false;
		protected Dictionary<Guid, int[]> OrigTermIDs = null;
		protected Dictionary<Guid, DateTime?> OrigUpdatedAt = null;

		/// <summary>
		/// Takes every term off the assets.
		/// </summary>
		public UndoAssetTermDeleteAll(IEnumerable<Asset> records)
		{
			OrigTermIDs = records.ToDictionary(a => a.ID, a => a.TermIDs);
			OrigUpdatedAt = records.ToDictionary(a => a.ID, a => a.UpdatedAt);
		}

		public override string Do(Guid? token = null)
		{
			foreach (Asset asset in AssetsOf(OrigTermIDs.Keys)) {
				asset.TermIDs = null;
				asset.UpdatedAt = DateTime.Now;
				// With UpdateStatus set, assets not already ToUpload are moved to it; Undo
				// restores the terms and UpdatedAt but not the status.
				if (UpdateStatus && asset.Status != AssetStatus.ToUpload)
					asset.SetStatus(AssetStatus.ToUpload);
				Changed(asset, token);
			}
			Description = Rsc.GetString(7517);
			return Description;
		}

		public override void Undo()
		{
			foreach (Asset asset in AssetsOf(OrigTermIDs.Keys)) {
				asset.TermIDs = OrigTermIDs[asset.ID];
				asset.UpdatedAt = OrigUpdatedAt[asset.ID];
				Changed(asset);
			}
		}

		public override void Redo() { Do(); }

		public override bool IsEqual(UndoEntry entry) => false;

		public override string UpdateAndDo(UndoEntry entry) => null;
	}
}
