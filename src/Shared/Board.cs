/*
 * Holds a board: its API identity, name, type and the list of asset master IDs it contains, all
 * kept in one nested BoardFields record that every property reads and writes. ReadFromAPI fills a
 * board from an API record, PersistData saves it, and UnpersistData restores it by handing the
 * reading to BoardFields, so the writer here and the reader there must keep one byte layout. Sales
 * figures are not stored. Downloads, Royalty, RPD and the ratios are looked up on each read from
 * the aggregate the current app keeps for the board's ID, and fall back to 0 when there is none.
 * Grid commands change boards through Delete and RemoveAsset, which report to the app's Boards
 * collection.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class Board : PersistableObject
    {
        /// <summary>
        /// Holds every persisted value of a board in one record, so Board's properties only forward
        /// to it and a whole state can be copied at once with the copy constructor.
        /// </summary>
        protected class BoardFields
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public BoardFields()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BoardFields(BoardFields fields)
            {
                // Copies field by field. The ID list is copied into a new list, so adding or
                // removing IDs on one record leaves the other unchanged; a null list stays null.
                ID = fields.ID;
                APIID = fields.APIID;
                Source = fields.Source;
                Type = fields.Type;
                Status = fields.Status;
                Name = fields.Name;
                Description = fields.Description;
                AssetCount = fields.AssetCount;
                AddedAt = fields.AddedAt;
                UpdatedAt = fields.UpdatedAt;
                APIDateCreated = fields.APIDateCreated;
                APIDateLastUpdated = fields.APIDateLastUpdated;
                AssetMasterIDs = fields.AssetMasterIDs == null ? null : new List<string>(fields.AssetMasterIDs);
            }

            /// <summary>
            /// Same record layout as Board.PersistData writes.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void PersistData(BinaryWriter writer)
            {
                // The order of these writes is the record format. BoardFields.UnpersistData reads
                // the fields back in this order, so any field must be added or moved in both
                // methods together.
                PersistHelper.WriteGuid(writer, ID);
                // A presence byte of 0 or 1 tells the reader whether an APIID string follows,
                // which keeps a null ID apart from an empty one.
                writer.Write(APIID == null ? (byte)0 : (byte)1);
                if (APIID != null)
                    writer.Write(APIID);
                writer.Write((byte)Source);
                writer.Write((byte)Type);
                writer.Write((byte)Status);
                // BinaryWriter cannot write a null string, so null text is saved as empty and
                // reads back as "" rather than null.
                writer.Write(Name ?? "");
                writer.Write(Description ?? "");
                writer.Write(AssetCount);
                // The count is written even for a null list, so the reader always finds an int
                // here. A null list and an empty list both write 0.
                writer.Write(AssetMasterIDs == null ? 0 : AssetMasterIDs.Count);
                if (AssetMasterIDs != null)
                {
                    foreach (var current in AssetMasterIDs)
                    {
                        writer.Write(current);
                    }
                }
                writer.Write(AddedAt.ToBinary());
                // Unset dates are written as 0. A DateTime.MinValue of unspecified kind also gives
                // 0 from ToBinary, so it reads back as null as well.
                writer.Write(UpdatedAt.HasValue ? UpdatedAt.Value.ToBinary() : 0);
                writer.Write(APIDateCreated.HasValue ? APIDateCreated.Value.ToBinary() : 0);
                writer.Write(APIDateLastUpdated.HasValue ? APIDateLastUpdated.Value.ToBinary() : 0);
            }

            /// <summary>
            /// Reads the layout PersistData writes. A 0 date long is read back as null; an ID list
            /// written with count 0 comes back as an empty list.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool UnpersistData(BinaryReader reader, int persistID)
            {
                // Fields are assigned as they are read. On a false return, the fields read before
                // the failure already hold the new values.
                ID = PersistHelper.ReadGuid(reader);
                // Reads the presence byte first; only a nonzero byte is followed by a string.
                APIID = reader.ReadByte() != 0 ? reader.ReadString() : null;
                Source = (BoardSource)reader.ReadByte();
                Type = (BoardType)reader.ReadByte();
                Status = (BoardStatus)reader.ReadByte();
                Name = reader.ReadString();
                Description = reader.ReadString();
                AssetCount = reader.ReadInt32();
                int count = reader.ReadInt32();
                // The writer never writes a negative count, so one marks a damaged record.
                // Returning false stops before a list is allocated with that size.
                if (count < 0)
                    return false;
                AssetMasterIDs = new List<string>(count);
                for (int ii = 0; ii < count; ++ii)
                {
                    AssetMasterIDs.Add(reader.ReadString());
                }
                // AddedAt is not nullable, so its long goes straight through DateTime.FromBinary,
                // unlike the three dates after it.
                AddedAt = DateTime.FromBinary(reader.ReadInt64());
                UpdatedAt = reader.ReadZeroNullableDateTime();
                APIDateCreated = reader.ReadZeroNullableDateTime();
                APIDateLastUpdated = reader.ReadZeroNullableDateTime();
                return true;
            }

            /// <summary>
            /// These defaults are what a new Board starts with. Name and Description start empty
            /// rather than null, so both writers can save them.
            /// </summary>
            public Guid ID = Guid.Empty;
            public string APIID = null;
            public BoardSource Source = Board.DefaultSource;
            public BoardType Type = Board.DefaultType;
            public BoardStatus Status = Board.DefaultStatus;
            public string Name = "";
            public string Description = "";
            public int AssetCount = 0;
            public DateTime AddedAt = DateTime.MinValue;
            public DateTime? UpdatedAt = null;
            public DateTime? APIDateCreated = null;
            public DateTime? APIDateLastUpdated = null;
            /// <summary>
            /// Null until the board is read from an API record fetched by ID, or restored from
            /// storage. A restored board always has a list, possibly an empty one.
            /// </summary>
            public List<string> AssetMasterIDs = null;
        }

        /// <summary>
        /// Every Board property reads and writes this one instance, and each Board creates its own.
        /// </summary>
        protected BoardFields _this;

        /// <summary>
        /// These also seed BoardFields, so a new board is local until Source is set or a stored
        /// record is read. ReadFromAPI does not change Source.
        /// </summary>
        public const BoardSource DefaultSource = BoardSource.Local;
        public const BoardType DefaultType = BoardType.Undefined;
        public const BoardStatus DefaultStatus = BoardStatus.Undefined;

        protected override int SuggestedRecordBufferSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Only the name length varies here. The description and the asset ID list add to
                // the record size without being counted.
                return 54 + 37 + 36 + 36 + _this.Name.Length;
            }
        }

        /// <summary>
        /// The sales of the board's assets (Macros.AggregateBoardSales, from the imported sales).
        /// </summary>
        protected AssetsSaleAggregate Sales => App.CUR?.Sales?.BoardSaleAggregate(ID);

        /// <summary>
        /// Starts with default fields: an empty Guid, a local source and no asset ID list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Board()
        {
            _this = new BoardFields();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Board(Board srcBoard)
        {
            _this = new BoardFields();
        }

        public System.Guid ID
        {
            get => _this.ID;
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                _this.ID = value;
            }
        }

        public string APIID
        {
            get => _this.APIID;
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                _this.APIID = value;
            }
        }

        public BoardSource Source
        {
            get => _this.Source;
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                _this.Source = value;
            }
        }

        public BoardType Type
        {
            get => _this.Type;
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                _this.Type = value;
            }
        }

        public BoardStatus Status
        {
            get => _this.Status;
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                _this.Status = value;
            }
        }

        public string Name
        {
            get => _this.Name;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _this.Name = value; }
        }

        public string Description
        {
            get => _this.Description;
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                _this.Description = value;
            }
        }

        public int AssetCount
        {
            get => _this.AssetCount;
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                _this.AssetCount = value;
            }
        }

        public List<string> AssetMasterIDs
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return _this.AssetMasterIDs;
            }
        }

        public DateTime AddedAt
        {
            get => _this.AddedAt;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _this.AddedAt = value; }
        }

        public DateTime? UpdatedAt
        {
            get => _this.UpdatedAt;
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                _this.UpdatedAt = value;
            }
        }

        public DateTime? APIDateCreated
        {
            get => _this.APIDateCreated;
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                _this.APIDateCreated = value;
            }
        }

        public DateTime? APIDateLastUpdated
        {
            get => _this.APIDateLastUpdated;
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                _this.APIDateLastUpdated = value;
            }
        }

        public int UseCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Counts the stored asset IDs, not AssetCount. A board never given its IDs reports
                // 0 even when the API's AssetCount is higher.
                return AssetMasterIDs?.Count ?? 0;
            }
        }

        public bool IsHighlighted
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return false;
            }
        }

        public DateTime? LastDownloadedAt
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Each sales property looks the aggregate up again through Sales, so its value
                // follows the latest imported sales. Null here means there is no app, no sales or
                // no aggregate for this ID, or the aggregate has no download time.
                return Sales?.LastDownloadedAt;
            }
        }

        public int Downloads
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Falls back to 0 when no aggregate is found for the board.
                return Sales?.Downloads ?? 0;
            }
        }

        public int ConnectTransactions
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return Sales?.ConnectTransactions ?? 0;
            }
        }

        public int DownloadsUS
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public int DownloadsNonUS
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public int DownloadsPremium
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public int DownloadsSubscription
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public int DownloadsCredits
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public int DownloadsIStock
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public int DownloadsGetty
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public int DownloadsThinkStock
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public int DownloadsPhotosCom
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public int DownloadsPartnerPortal
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal Royalty
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // This is the aggregate's GrossRoyalty; RPI below divides this value.
                return Sales?.GrossRoyalty ?? 0;
            }
        }

        public decimal RoyaltyConnect
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal RoyaltyUS
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal RoyaltyNonUS
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal RoyaltyPremium
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal RoyaltySubscription
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal RoyaltyCredits
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal RoyaltyIStock
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal RoyaltyGetty
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal RoyaltyThinkStock
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal RoyaltyPhotosCom
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal RoyaltyPartnerPortal
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal RPD
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Taken from the aggregate as it stands, or 0 when there is none.
                return Sales?.RPD ?? 0;
            }
        }

        public decimal RPI
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Divides royalty by the number of stored asset IDs and returns 0 when there are
                // none. For example, 12.50 over 5 IDs gives 2.50.
                return UseCount == 0 ? 0 : Royalty / UseCount;
            }
        }

        public decimal STR
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // The cast to decimal comes before the division, so it is not integer division.
                // HasDownload 3 over 4 IDs gives 0.75, where int division would give 0.
                return UseCount == 0 ? 0 : (decimal)(Sales?.HasDownload ?? 0) / UseCount;
            }
        }

        public int RecentViews
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public int RecentInteractions
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal DownloadsPerMonth
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal RoyaltyPerMonth
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public int LocalAssetCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Counts the IDs that the app's asset catalogue resolves, and a duplicate ID
                // counts each time. With no current app or catalogue, every ID counts as missing,
                // giving 0.
                return AssetMasterIDs?.Count(id => App.CUR?.Assets?.ByMasterID(id) != null) ?? 0;
            }
        }

        public string RoyaltyStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Formats Royalty through the ToStringMonetaryAmount extension.
                return Royalty.ToStringMonetaryAmount();
            }
        }

        public string RoyaltyConnectStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RoyaltyUSStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RoyaltyNonUSStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RoyaltyPremiumStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RoyaltySubscriptionStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RoyaltyCreditsStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RoyaltyIStockStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RoyaltyGettyStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RoyaltyThinkStockStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RoyaltyPhotosComStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RoyaltyPartnerPortalStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RPDStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RPIStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string STRStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string DownloadsPerMonthStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RoyaltyPerMonthStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public bool IsLocal
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Only the Source value decides this. A board read from the API keeps whatever
                // Source it already had.
                return _this.Source == BoardSource.Local;
            }
        }

        public string SourceStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string TypeStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string StatusStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public bool AllowViewOnSite
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // A local board is never offered on the site; every other source is.
                if (IsLocal)
                    return false;

                return true;
            }
        }

        public string SiteBaseURL
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                if (!IsLocal)
                    return "";

                return "";
            }
        }

        public string SiteURL
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                if (!IsLocal)
                    return "";

                return "";
            }
        }

        public string RecentViewsStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public string RecentInteractionsStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "";
            }
        }

        public Asset FirstAsset
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                Asset asset = null;

                return asset;
            }
        }

        public object Thumb
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFromAPI(GTY_Board gtyBoard, bool fromBulkRequest)
        {
            // A board of the boards list carries no assets; one fetched by its id carries them all.
            _this.APIID = gtyBoard.id;
            // A null name or description becomes empty, so PersistData can write it.
            _this.Name = gtyBoard.name ?? "";
            _this.Description = gtyBoard.description ?? "";
            // AssetCount first takes the API's own figure, which a bulk read keeps.
            _this.Type = gtyBoard.Type;
            _this.AssetCount = gtyBoard.asset_count;
            _this.APIDateCreated = gtyBoard.date_created;
            _this.APIDateLastUpdated = gtyBoard.date_last_updated;
            // Records when the board was last read from the API, in local time.
            _this.UpdatedAt = DateTime.Now;
            // A bulk read leaves AssetMasterIDs as they were, so IDs from an earlier full read
            // survive it.
            if (!fromBulkRequest)
            {
                // Drops empty IDs and merges duplicates, keeping first-occurrence order:
                // "a","a","","b" gives "a","b". A null asset list gives an empty list, not null.
                _this.AssetMasterIDs = (gtyBoard.assets ?? new List<GTY_BoardAsset>()).Select(asset => asset.id).Where(id => !string.IsNullOrEmpty(id)).Distinct().ToList();
                // Resets the count from the cleaned list, so in the example above AssetCount
                // becomes 2 whatever asset_count said.
                _this.AssetCount = _this.AssetMasterIDs.Count;
            }
        }

        /// <summary>
        /// Needs a current app, because App.CUR is used without a null check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Delete()
        {
            // The board leaves the catalogue; its assets stay.
            App.CUR.Boards.Remove(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAsset(string masterID)
        {
            // Stops before any change notice when the board has no ID list or the ID is not in it.
            // List.Remove drops only the first match, so a duplicated ID leaves one copy.
            if (_this.AssetMasterIDs == null || !_this.AssetMasterIDs.Remove(masterID))
                return;
            // Keeps the count in step with the list after the removal.
            AssetCount = _this.AssetMasterIDs.Count;
            // Tells the app's Boards collection that this board changed; like Delete, this needs a
            // current app.
            App.CUR.Boards.NotifyItemChanged(this, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(BinaryWriter writer)
        {
            // Writes the same layout as BoardFields.PersistData and must stay in step with
            // BoardFields.UnpersistData, which reads it back.
            PersistHelper.WriteGuid(writer, _this.ID);
            writer.Write(_this.APIID == null ? (byte)0 : (byte)1);
            if (_this.APIID != null)
                writer.Write(_this.APIID);
            writer.Write((byte)_this.Source);
            writer.Write((byte)_this.Type);
            writer.Write((byte)_this.Status);
            // Unlike BoardFields.PersistData, Name and Description are written with no fallback,
            // so both must be non-null here. The defaults and ReadFromAPI keep them non-null.
            writer.Write(_this.Name);
            writer.Write(_this.Description);
            writer.Write(_this.AssetCount);
            // A 0 here stands for both a null list and an empty list; a restore always yields a
            // list.
            writer.Write(_this.AssetMasterIDs == null ? 0 : _this.AssetMasterIDs.Count);
            if (_this.AssetMasterIDs != null)
            {
                foreach (var current in _this.AssetMasterIDs)
                {
                    writer.Write(current);
                }
            }
            writer.Write(_this.AddedAt.ToBinary());
            writer.Write(_this.UpdatedAt.HasValue ? _this.UpdatedAt.Value.ToBinary() : 0);
            writer.Write(_this.APIDateCreated.HasValue ? _this.APIDateCreated.Value.ToBinary() : 0);
            writer.Write(_this.APIDateLastUpdated.HasValue ? _this.APIDateLastUpdated.Value.ToBinary() : 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            // Reading is delegated to the field record, so one reader serves both writers. A false
            // result for a damaged record is passed up unchanged.
            return _this.UnpersistData(reader, persistID);
        }
    }
}
