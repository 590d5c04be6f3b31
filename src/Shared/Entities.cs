/*
 * Holds the change records for assets, batches and boards, each pairing earlier values with their
 * New counterparts, and the batch sort that ranks statuses for the status column.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Net.Http;

namespace EldaTro.Shared
{
	/// <summary>
	/// Whenever an asset is persisted, a change record is created. This record can be used to build operator messages with details.
	/// </summary>
	public class AssetChanges
	{
        /// <summary>
        /// The earlier status is nullable, so a record may have no earlier status, while NewStatus
        /// always holds one.
        /// </summary>
        public AssetStatus? Status;
        public string Title;
        public string Description;
        public int TermCount;
        public int KeywordCount;

        public AssetStatus NewStatus;
        public string NewTitle;
        public string NewDescription;
        public int NewTermCount;
        public int NewKeywordCount;
        public DateTime? NewESPUpdatedAt;

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public AssetChanges (Asset asset)
	    {
	    }

	    public string WhatHasChanged
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get;
	    }
    }




	/// <summary>
	/// Whenever a batch is persisted, a change record is created. This record can be used to build operator messages with details.
	/// </summary>
	public class BatchChanges
	{
		/// <summary>
		/// Fields without New in their name hold the earlier values; LocalAssetCount has no New
		/// counterpart.
		/// </summary>
		public BatchStatus? Status;
		public BatchType? Type;
		public BatchEventType? EventType;
		public int AssetCount;
		public int LocalAssetCount;
		public int PendingCount;
		public int ReviewedCount;
		public int RevisableCount;
		public DateTime? ESPUpdatedAt;

		public BatchStatus NewStatus;
		public BatchType NewType;
		public BatchEventType NewEventType;
		public int NewAssetCount;
		public int NewPendingCount;
		public int NewReviewedCount;
		public int NewRevisableCount;
		public DateTime? NewESPUpdatedAt;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BatchChanges (Batch batch)
		{
		}

		public bool HasChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string WhatHasChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
	}




	public class BatchSort : FastSort<Batch>
	{
		/// <summary>
		/// Status ranks shared by every BatchSort, filled once in the static constructor.
		/// </summary>
		protected static Dictionary<BatchStatus, int> StatusSortOrders;

	    /// <summary>
	    /// Only the Status column gets its own comparison here; for any other column this
	    /// constructor leaves sortColumnDelegate unset.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public BatchSort (int dir, string sortProperty)
	    {
		    // handling of special cases with sorting the data grid
		    if (sortProperty == ColumnID.Status.ToString())
		    {
				// Compares the two ranks and multiplies the result by dir, so a negative dir
				// reverses the order. A status missing from StatusSortOrders makes the indexer
				// throw KeyNotFoundException.
				sortColumnDelegate = (ageA, ageB) => StatusSortOrders[ageA.Status].Compare(StatusSortOrders[ageB.Status]) * dir;
		    }
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    static BatchSort()
	    {
		    // Draft 1, Validated 2, Committed 3, so an ascending sort lists drafts first.
		    StatusSortOrders = new Dictionary<BatchStatus, int>
		    {
			    { BatchStatus.Committed, 3 },
			    { BatchStatus.Validated, 2 },
			    { BatchStatus.Draft, 1 }
		    };
	    }
	}




	/// <summary>
	/// The board counterpart of the change records, covering name, description, asset count and the
	/// API dates.
	/// </summary>
	public class BoardChanges
	{
		public string Name;
		public string Description;
		public int AssetCount;
		public DateTime? APIDateCreated;
		public DateTime? APIDateLastUpdated;

		public string NewName;
		public string NewDescription;
		public int NewAssetCount;
		public DateTime? NewAPIDateCreated;
		public DateTime? NewAPIDateLastUpdated;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoardChanges (Board board)
		{
		}

		public string WhatHasChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
	}
}
