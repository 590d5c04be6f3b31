using VM;
using System;
using System.Collections.Generic;

namespace EldaTro.Shared {
	/// <summary>
	/// Groups several undo entries under one pair of do and undo text identifiers.
	/// </summary>
	public class UndoAsset: UndoEntry {
		public int DoTextID;
		public int UndoTextID;
		protected List<UndoEntry> UndoEntries = null;
	}

	/// <summary>
	/// Keeps each asset's keywords and update time, keyed by asset Guid, so a delete-all can be
	/// reversed.
	/// </summary>
	public class UndoAssetTagDeleteAll: UndoEntry {
		protected Dictionary<Guid, string[]> OrigKeywords = null;
		protected Dictionary<Guid, DateTime?> OrigUpdatedAt = null;
	}

	/// <summary>
	/// Keeps term IDs and update times per asset Guid so a delete-all of terms can be restored.
	/// </summary>
	public class UndoAssetTermDeleteAll: UndoEntry {
		public bool UpdateStatus = false;
		protected Dictionary<Guid, int[]> OrigTermIDs = null;
		protected Dictionary<Guid, DateTime?> OrigUpdatedAt = null;
	}
}
