namespace EldaTro.Shared
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Collections.Generic;
	using System.Collections.Concurrent;
	using System.Runtime.CompilerServices;
	#if MAC
	#else
	#endif

	public class Batch : PersistableObject
	{
		#region Private

		protected BatchFields _this;
		#endregion

		#region Public

		public const BatchStatus DefaultStatus = BatchStatus.ToEdit;
		public const BatchType DefaultType = BatchType.CreativeStill;
		public const BatchEventType DefaultEventType = BatchEventType.NotApplicable;
		public const int MaxUpdateFailCount = 2;

		public Guid ID
		{
			get { return _this.ID; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.ID = value; }
		}

		public string ESPID
		{
			get { return _this.ESPID; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.ESPID = value; }
		}

		public BatchType Type
		{
			get { return _this.Type; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.Type = value; }
		}

		public BatchEventType EventType
		{
			get { return _this.EventType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.EventType = value; }
		}

		public BatchStatus Status
		{
			get { return _this.Status; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.Status = value; }
		}

		public string Name
		{
			get { return _this.Name; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.Name = value; }
		}

		public string Note
		{
			get { return _this.Note; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.Note = value; }
		}

		public string BriefID
		{
			get { return _this.BriefID; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.BriefID = value; }
		}

		public string EventID
		{
			get { return _this.EventID; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.EventID = value; }
		}

		/// <summary>
		/// The code of the brief the batch is for: its BriefID.
		/// </summary>
		public string BriefCode => BriefID;

		public bool StockDirty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set{}
		}

		public bool LockedToBrief
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set{}
		}

		public int AssetCount
		{
			get { return _this.AssetCount; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.AssetCount = value; }
		}

		public int PendingCount
		{
			get { return _this.PendingCount; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.PendingCount = value; }
		}

		public int ReviewedCount
		{
			get { return _this.ReviewedCount; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.ReviewedCount = value; }
		}

		public int RevisableCount
		{
			get { return _this.RevisableCount; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.RevisableCount = value; }
		}

		public int SubmittedCount
		{
			get { return _this.SubmittedCount; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.SubmittedCount = value; }
		}

		public int UpdateFailCount
		{
			get { return _this.UpdateFailCount; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.UpdateFailCount = value; }
		}

		public DateTime AddedAt
		{
			get => _this.AddedAt;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.AddedAt = value; }
		}

		public DateTime? UpdatedAt
		{
			get { return _this.UpdatedAt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.UpdatedAt = value; }
		}

		public DateTime? ESPCreatedAt
		{
			get { return _this.ESPCreatedAt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.ESPCreatedAt = value; }
		}

		public DateTime? ESPUpdatedAt
		{
			get { return _this.ESPUpdatedAt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.ESPUpdatedAt = value; }
		}

		public DateTime? ESPLastSubmittedAt
		{
			get { return _this.ESPLastSubmittedAt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.ESPLastSubmittedAt = value; }
		}

		public DateTime? ESPLastContributionSubmittedAt
		{
			get { return _this.ESPLastContributionSubmittedAt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _this.ESPLastContributionSubmittedAt = value; }
		}

		public DateTime? LastDownloadedAt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int Downloads
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int ConnectTransactions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int DownloadsUS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int DownloadsNonUS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int DownloadsPremium
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int DownloadsSubscription
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int DownloadsCredits
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int DownloadsIStock
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int DownloadsGetty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int DownloadsThinkStock
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int DownloadsPhotosCom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int DownloadsPartnerPortal
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal Royalty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RoyaltyConnect
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RoyaltyUS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RoyaltyNonUS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RoyaltyPremium
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RoyaltySubscription
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RoyaltyCredits
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RoyaltyIStock
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RoyaltyGetty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RoyaltyThinkStock
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RoyaltyPhotosCom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RoyaltyPartnerPortal
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int ActiveCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int DownloadedAssetCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal DownloadsPerMonth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RoyaltyPerMonth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RPD
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal RPI
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public decimal STR
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public ConcurrentDictionary<Guid, byte> AssetIDs
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _this.AssetIDs;
		}

		#endregion

		#region Constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Batch()
		{
			_this = new BatchFields();
			// A new batch starts with the defaults; a stored one is read over them.
			Type = DefaultType;
			Status = DefaultStatus;
			EventType = DefaultEventType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Batch(Batch srcBatch)
		{
			_this = new BatchFields(srcBatch._this);
		}

		#endregion

		#region Properties

		public IEnumerable<Asset> Assets
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => App.CUR?.Assets?.AsList.Where(asset => asset.BatchID == ID) ?? Enumerable.Empty<Asset>();
		}

		public bool IsHighlighted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public MediaType BatchMediaType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string TypeStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string EventTypeStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsOnESP
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsLocal
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string StatusStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int LocalAssetCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int VirtualAssetCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int ErrorCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsEditorial
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsPortfolio
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RoyaltyStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RoyaltyConnectStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RoyaltyUSStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RoyaltyNonUSStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RoyaltyPremiumStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RoyaltySubscriptionStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RoyaltyCreditsStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RoyaltyIStockStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RoyaltyGettyStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RoyaltyThinkStockStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RoyaltyPhotosComStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RoyaltyPartnerPortalStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RPDStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RPIStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string STRStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string DownloadsPerMonthStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RoyaltyPerMonthStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public Asset FirstAsset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => Assets.FirstOrDefault();
		}

		/// <summary>
		/// The batch's files are where its first asset's file is.
		/// </summary>
		public override string URL => FirstAsset?.FileOrigPath;

		public Brief Brief
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public DateTime? BriefExpiresAt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public DateTime? ClosesAt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool AllowViewBrief
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public object TypeImg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool AllowViewOnESPSite
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool AllowShowInList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool AllowEdit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool AllowBriefOrEventEdit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool AllowEventType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int RecentViews
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int ViewChanges
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public DateTime? LastViewDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int RecentInteractions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int InteractionChanges
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public DateTime? LastInteractionDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// When the batch was made: on the contributor service, else when it was added here.
		/// </summary>
		public DateTime CreatedAt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => ESPCreatedAt ?? AddedAt;
		}

		public string DefaultName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string NameWithCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string WarningInsufficientSlots
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string LargeThumbFilePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string PublicThumbURL
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RecentViewsStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string ViewChangesStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string RecentInteractionsStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string InteractionChangesStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void PersistData(BinaryWriter writer)
		{
			_this.PersistData(writer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool UnpersistData(BinaryReader reader, int persistID)
		{
			return _this.UnpersistData(reader, persistID);
		}

		public object Thumb
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// The ID the batch form shows: the event's for an event batch, else the brief's.
		/// </summary>
		public string BriefOrEventID
		{
			get => this.BatchType == BatchType.Event ? EventID : BriefID;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { if (this.BatchType == BatchType.Event) EventID = value; else BriefID = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetStockDirtyAndFailCount(bool value)
		{
		}

		public bool AllowDelete
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public List<Release> Releases
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected bool AllowShowStatusInList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected bool AllowShowTypeInList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReadFromESP(ESP_SubmissionBatch submissionBatch)
		{
			// The service's values: its id, name, status, kind and counts; the batch keeps its own
			// name, brief, event and type where the reply has none.
			ESPID = submissionBatch.id;
			if (!string.IsNullOrEmpty(submissionBatch.submission_name))
				Name = submissionBatch.submission_name;
			Note = submissionBatch.note;
			BriefID = string.IsNullOrEmpty(submissionBatch.brief_id) ? BriefID : submissionBatch.brief_id;
			EventID = string.IsNullOrEmpty(submissionBatch.event_id) ? EventID : submissionBatch.event_id;
			Status = submissionBatch.Status;
			Type = string.IsNullOrEmpty(submissionBatch.submission_type) ? Type : submissionBatch.Type;
			EventType = string.IsNullOrEmpty(submissionBatch.event_type) ? EventType : submissionBatch.EventType;
			PendingCount = submissionBatch.contributions_awaiting_review_count;
			ReviewedCount = submissionBatch.reviewed_contributions_count;
			RevisableCount = submissionBatch.revisable_contributions_count;
			SubmittedCount = submissionBatch.submitted_contributions_count;
			ESPCreatedAt = submissionBatch.CreatedAt;
			ESPUpdatedAt = submissionBatch.UpdatedAt;
			ESPLastSubmittedAt = submissionBatch.LastSubmittedAt;
			ESPLastContributionSubmittedAt = submissionBatch.LastContributionSubmittedAt;
			UpdateFailCount = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Delete()
		{
			// The batch leaves the catalogue with its assets; the files on disk stay.
			foreach (Asset asset in Assets.ToList())
				App.CUR.Assets.Remove(asset);
			if (App.CUR.Admin.ActiveBatchID == ID)
				App.CUR.Admin.SetActiveBatch(null);
			App.CUR.Batches.Remove(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddAsset(Guid assetID, bool skipNotification = false)
		{
			// The asset's batch id and the batch's asset ids.
			Asset asset = App.CUR.Assets.AsList.FirstOrDefault(a => a.ID == assetID);
			asset?.SetBatchID(ID);
			_this.AssetIDs ??= new ConcurrentDictionary<Guid, byte>();
			_this.AssetIDs[assetID] = 0;
			AssetCount = _this.AssetIDs.Count;
			if (!skipNotification)
				App.CUR.Batches.NotifyItemChanged(this, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveAsset(Guid assetID)
		{
			_this.AssetIDs?.TryRemove(assetID, out _);
			AssetCount = _this.AssetIDs?.Count ?? 0;
			App.CUR.Batches.NotifyItemChanged(this, true);
		}

		/// <summary>
		/// What the batch window last changed on the batch; kept while the program runs.
		/// </summary>
		public BatchLastChangeType LastChangeType { get; set; }

		/// <summary>
		/// The type the batch had before the batch window last changed it.
		/// </summary>
		public BatchType PreviousBatchType { get; set; }

		/// <summary>
		/// The text the last change replaced (the former name, or the batch briefs moved from).
		/// </summary>
		public string DescriptionOld { get; set; }

		/// <summary>
		/// What the last change made (for a move, the briefs moved in).
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// When the batch window last changed the batch.
		/// </summary>
		public DateTime? LastChangeDate { get; set; }

		/// <summary>
		/// Marks the batch changed in its collection, so the collection is saved and its lists update.
		/// </summary>
		public void Persist(Batches batches) => batches?.NotifyItemChanged(this, true);
		#endregion

		protected class BatchFields
		{
			#region Private
			protected int Flags;

			protected const int Flag_StockDirty = 0x00000001;
			protected const int Flag_LockedToBrief = 0x00000002;
			#endregion

			#region Public

			public Guid ID;
			public string ESPID;
			public BatchType Type;
			public BatchStatus Status;
			public BatchEventType EventType;
			public string Name;
			public string Note;
			public string BriefID;
			public string EventID;
			public int AssetCount;
			public int PendingCount;
			public int ReviewedCount;
			public int RevisableCount;
			public int SubmittedCount;
			public int UpdateFailCount;
			public DateTime AddedAt;
			public DateTime? UpdatedAt;
			public DateTime? ESPCreatedAt;
			public DateTime? ESPUpdatedAt;
			public DateTime? ESPLastSubmittedAt;
			public DateTime? ESPLastContributionSubmittedAt;
			public ConcurrentDictionary<Guid, byte> AssetIDs;
			public bool StockDirty
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set{ Flags = value ? (Flags | Flag_StockDirty) : (Flags & ~Flag_StockDirty); }
			}

			public bool LockedToBrief
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set{ Flags = value ? (Flags | Flag_LockedToBrief) : (Flags & ~Flag_LockedToBrief); }
			}

			#endregion

			#region Constructor

			[MethodImpl(MethodImplOptions.NoInlining)]
			public BatchFields()
			{
				ID = Guid.NewGuid();
				AddedAt = DateTime.Now;
				AssetIDs = new ConcurrentDictionary<Guid, byte>();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public BatchFields(BatchFields fields)
			{
				Flags = fields.Flags;
				ID = fields.ID;
				ESPID = fields.ESPID;
				Type = fields.Type;
				Status = fields.Status;
				EventType = fields.EventType;
				Name = fields.Name;
				Note = fields.Note;
				BriefID = fields.BriefID;
				EventID = fields.EventID;
				AssetCount = fields.AssetCount;
				PendingCount = fields.PendingCount;
				ReviewedCount = fields.ReviewedCount;
				RevisableCount = fields.RevisableCount;
				SubmittedCount = fields.SubmittedCount;
				UpdateFailCount = fields.UpdateFailCount;
				AddedAt = fields.AddedAt;
				UpdatedAt = fields.UpdatedAt;
				ESPCreatedAt = fields.ESPCreatedAt;
				ESPUpdatedAt = fields.ESPUpdatedAt;
				ESPLastSubmittedAt = fields.ESPLastSubmittedAt;
				ESPLastContributionSubmittedAt = fields.ESPLastContributionSubmittedAt;
				AssetIDs = new ConcurrentDictionary<Guid, byte>(fields.AssetIDs);
			}

			#endregion

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void PersistData(BinaryWriter writer)
			{
				// Field order is the record layout; UnpersistData reads it back in this order.
				writer.Write(Flags);
				writer.Write(ID.ToByteArray());
				writer.WriteString(ESPID);
				writer.Write((int)Type);
				writer.Write((int)Status);
				writer.Write((int)EventType);
				writer.WriteString(Name);
				writer.WriteString(Note);
				writer.WriteString(BriefID);
				writer.WriteString(EventID);
				writer.Write(AssetCount);
				writer.Write(PendingCount);
				writer.Write(ReviewedCount);
				writer.Write(RevisableCount);
				writer.Write(SubmittedCount);
				writer.Write(UpdateFailCount);
				writer.Write(AddedAt.ToBinary());
				WriteNullableDateTime(writer, UpdatedAt);
				WriteNullableDateTime(writer, ESPCreatedAt);
				WriteNullableDateTime(writer, ESPUpdatedAt);
				WriteNullableDateTime(writer, ESPLastSubmittedAt);
				WriteNullableDateTime(writer, ESPLastContributionSubmittedAt);
				// A snapshot of the keys, so the count matches the IDs that follow.
				var assetIDs = AssetIDs == null ? new Guid[0] : AssetIDs.Keys.ToArray();
				writer.Write(assetIDs.Length);
				foreach (var assetID in assetIDs)
					writer.Write(assetID.ToByteArray());
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool UnpersistData(BinaryReader reader, int persistID)
			{
				Flags = reader.ReadInt32();
				ID = new Guid(reader.ReadBytes(16));
				ESPID = reader.ReadNullableString();
				Type = (BatchType)reader.ReadInt32();
				Status = (BatchStatus)reader.ReadInt32();
				EventType = (BatchEventType)reader.ReadInt32();
				Name = reader.ReadNullableString();
				Note = reader.ReadNullableString();
				BriefID = reader.ReadNullableString();
				EventID = reader.ReadNullableString();
				AssetCount = reader.ReadInt32();
				PendingCount = reader.ReadInt32();
				ReviewedCount = reader.ReadInt32();
				RevisableCount = reader.ReadInt32();
				SubmittedCount = reader.ReadInt32();
				UpdateFailCount = reader.ReadInt32();
				AddedAt = DateTime.FromBinary(reader.ReadInt64());
				UpdatedAt = ReadNullableDateTime(reader);
				ESPCreatedAt = ReadNullableDateTime(reader);
				ESPUpdatedAt = ReadNullableDateTime(reader);
				ESPLastSubmittedAt = ReadNullableDateTime(reader);
				ESPLastContributionSubmittedAt = ReadNullableDateTime(reader);
				int count = reader.ReadInt32();
				if (count < 0)
					return false;
				AssetIDs = new ConcurrentDictionary<Guid, byte>();
				for (int ii = 0; ii < count; ++ii)
					AssetIDs[new Guid(reader.ReadBytes(16))] = 0;
				return true;
			}
		}
	}
}
