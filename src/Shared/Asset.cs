/*
 * Holds the record of one imported image or video file. All persisted state lives in a nested
 * AssetFields object, and Asset exposes chosen values through forwarding properties. Saving and
 * loading go through the PersistData and UnpersistData overrides, which hand the writer or reader
 * straight to AssetFields. AssetFields writes or reads every field by position between labels 90
 * and 91, so the two lists must stay in the same order. Many yes/no states are packed as bits of
 * one Flags integer. Values kept directly on Asset, such as LastUpdateTimestamp and the static
 * tables, are not part of this persistence.
 */
namespace EldaTro.Shared
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.CompilerServices;
  using System.Text.Json;
  using System.Timers;
  using ColorMine.ColorSpaces;
  using ColorMine.ColorSpaces.Conversions;
  using MetadataExtractor;
  using NReco.VideoInfo;
  using NReco.VideoConverter;
  using SkiaSharp;

  public partial class Asset : PersistableIndexedObject
  {
    /// <summary>
    /// Every persisted value of the asset sits in this one object, and the properties below read
    /// and write through it. Assigning a different AssetFields therefore swaps the whole state at
    /// once. It is set in the constructor and is protected, so subclasses can replace it.
    /// </summary>
    protected Asset.AssetFields _this;
    /// <summary>
    /// These defaults are const, so any code that references them compiles the value into itself.
    /// Changing one means rebuilding that code as well.
    /// </summary>
    public const AssetType DefaultType = AssetType.Undefined;
    public const AssetStatus DefaultStatus = AssetStatus.ToEdit;
    protected DateTime? CachedUploadedAt;
    public const AssetIstockCollection DefaultCollection = AssetIstockCollection.None;
    public const AssetViewsIndication DefaultViewsIndication = AssetViewsIndication.Undefined;
    /// <summary>
    /// This is a plain field on Asset, not on AssetFields, so PersistData never writes it. A
    /// freshly constructed instance that is then filled by UnpersistData still has 0 here.
    /// </summary>
    public long LastUpdateTimestamp;
    /// <summary>
    /// The table is static, so a single table is shared by every Asset instance. Because dictionary
    /// keys are unique, each FieldDef maps to at most one PropertyField.
    /// </summary>
    public static readonly Dictionary<FieldDef, PropertyField<Asset>> Fields;
    /// <summary>
    /// This is a static, per-FieldDef table shared by all assets. It is private, so only Asset's
    /// own code can reach it.
    /// </summary>
    private static readonly Dictionary<FieldDef, AssetError> AssetErrors;
    /// <summary>
    /// Like LastUpdateTimestamp, this lives outside AssetFields. It is not persisted and starts at
    /// 0 on each new instance.
    /// </summary>
    private int UploadPercentage;
    /// <summary>
    /// This is a single static counter for the whole process. It is separate from each asset's
    /// UploadOrder, which is persisted in AssetFields.
    /// </summary>
    public static int CurUploadOrder;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Asset()
    {
      // A new AssetFields starts with every field at its type default. Flags is 0, so all bits are
      // clear. Strings, lists, hashes and nullable dates are null, the Guids are Guid.Empty, and
      // ClipLength is zero.
      _this = new Asset.AssetFields();
    }

    /// <summary>
    /// The ID is stored in AssetFields, so it is written by PersistData and restored by
    /// UnpersistData along with everything else. Setting it changes what the next save writes.
    /// </summary>
    public override Guid ID
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => _this.ID;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set => _this.ID = value;
    }

    /// <summary>
    /// Where the imported original file lies on disk.
    /// </summary>
    public string FileOrigPath
    {
      get => _this.FileOrigPath;
      set => _this.FileOrigPath = value;
    }

    /// <summary>
    /// The releases this asset refers to.
    /// </summary>
    /// <summary>
    /// Read access to the persisted fields.
    /// </summary>
    public DateTime AddedAt => _this.AddedAt;
    /// <summary>
    /// There is no setter here. The public way to change the batch is SetBatchID below, which
    /// touches only the asset's side.
    /// </summary>
    public Guid BatchID => _this.BatchID;

    /// <summary>
    /// Puts the asset in the batch of the id (Batch.AddAsset keeps the batch's side).
    /// </summary>
    public void SetBatchID(Guid batchID) => _this.BatchID = batchID;
    /// <summary>
    /// This value drives GetFrameThumbCount. A still image keeps the default of zero.
    /// </summary>
    public TimeSpan ClipLength => _this.ClipLength;
    public DateTime? ExifDateTimeOriginal => _this.ExifDateTimeOriginal;
    /// <summary>
    /// The property returns the stored array itself, not a copy. A caller that changes its bytes
    /// changes the hash that will be persisted.
    /// </summary>
    public byte[] FileHash => _this.FileHash;
    public long FileSize => _this.FileSize;
    public string Format => _this.Format;
    public int ImageWidth => _this.ImageWidth;
    public int ImageHeight => _this.ImageHeight;
    public int ImageOrientation => _this.ImageOrientation;
    public Keywords Keywords => _this.Keywords;
    public TermRefs TermRefs => _this.TermRefs;

    /// <summary>
    /// The asset's type (creative or editorial still, illustration or video).
    /// </summary>
    public AssetType AssetType => _this.Type;

    /// <summary>
    /// The agency's number of the asset, as royalty statements name it ("Asset Number").
    /// </summary>
    public string MasterID
    {
      get => _this.MasterID;
      set => _this.MasterID = value;
    }

    /// <summary>
    /// How many frame thumbnails a video asset has: one per whole second of its clip, none for
    /// other assets. No frame is hidden, so includeHidden changes nothing.
    /// </summary>
    public int GetFrameThumbCount(bool includeHidden)
    {
      // Only the two video types have frames. Every other type returns 0 here, including Undefined
      // and both still types, whatever their ClipLength.
      if (_this.Type != AssetType.CreativeVideo && _this.Type != AssetType.EditorialVideo)
        return 0;
      // The cast truncates toward zero, and Max clamps a negative length to 0. For example, a clip
      // of 12.7 seconds gives 12, a clip of 0.4 seconds gives 0, and a clip of -3 seconds also
      // gives 0.
      return System.Math.Max(0, (int)_this.ClipLength.TotalSeconds);
    }

    /// <summary>
    /// The setter replaces the whole ReleaseRefs reference held in AssetFields. That new object is
    /// what the next PersistData writes.
    /// </summary>
    public ReleaseRefs ReleaseRefs
    {
      get => _this.ReleaseRefs;
      set => _this.ReleaseRefs = value;
    }

    /// <summary>
    /// The portal's public thumbnail address.
    /// </summary>
    public string ThumbnailUrl
    {
      get => _this.ThumbnailUrl;
      set => _this.ThumbnailUrl = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void PersistData(System.IO.BinaryWriter writer)
    {
      // All writing is done by AssetFields. Anything stored only on Asset is left out of the
      // stream.
      _this.PersistData(writer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool UnpersistData(System.IO.BinaryReader reader, int persistID)
    {
      // The result is AssetFields' label check. When it is false, any fields already read before
      // the mismatch stay overwritten, so the object may hold a mix of old and new values.
      return _this.UnpersistData(reader, persistID);
    }

    /// <summary>
    /// This is the signature for computing a yes/no value from one asset, for example a lambda like
    /// a =&gt; a.FileSize &gt; 0.
    /// </summary>
    public delegate bool BoolField(Asset asset);

    /// <summary>
    /// This is the string counterpart of BoolField: a getter that returns text for one asset.
    /// </summary>
    public delegate string StringField(Asset asset);

    /// <summary>
    /// This is a flat, mutable holder made of public fields. Being fields rather than properties
    /// lets PersistData and UnpersistData pass each one by ref.
    /// </summary>
    protected class AssetFields
    {
      /// <summary>
      /// Each Flag_ constant below is a distinct power of two, from 1 (bit 0) to 65536 (bit 16), so
      /// all seventeen fit in one int. For example, StockDirty plus PublishedIST gives 1 | 64 = 65.
      /// The whole int is persisted, so bits that have no property in this class are still saved
      /// and restored.
      /// </summary>
      private int Flags;
      private const int Flag_StockDirty = 1;
      private const int Flag_SPlusNominated = 2;
      private const int Flag_HasRelease = 4;
      private const int Flag_IsDeleted = 8;
      private const int Flag_ReImported = 16;
      private const int Flag_PublishedValid = 32;
      private const int Flag_PublishedIST = 64;
      private const int Flag_PublishedGTY = 128;
      private const int Flag_SPlusAccepted = 256;
      private const int Flag_EditorialUseOnly = 512;
      private const int Flag_ExclusiveToGetty = 1024;
      private const int Flag_ReadyForSale = 2048;
      private const int Flag_ReviewerNominatedForSPlus = 4096;
      private const int Flag_Audio = 8192;
      private const int Flag_ExclusiveCoverage = 16384;
      private const int Flag_HasThumbWithoutWatermark = 32768;
      private const int Flag_SubmittedWithDM = 65536;
      /// <summary>
      /// Whether the asset is deleted from the catalogue (kept, so it can be undeleted).
      /// </summary>
      public bool IsDeleted
      {
        get => (Flags & Flag_IsDeleted) != 0;
        // Setting true ORs the bit in, and setting false ANDs with its complement; other bits are
        // left untouched either way. For example, with Flags = 72 (8 | 64), setting false gives 72
        // & ~8 = 64.
        set => Flags = value ? Flags | Flag_IsDeleted : Flags & ~Flag_IsDeleted;
      }
      /// <summary>
      /// Whether the portfolio import found the asset published on the agency's sites
      /// (PublishedValid: the state is known; PublishedIST / PublishedGTY: on iStock / Getty).
      /// </summary>
      public bool PublishedValid
      {
        get => (Flags & Flag_PublishedValid) != 0;
        set => Flags = value ? Flags | Flag_PublishedValid : Flags & ~Flag_PublishedValid;
      }
      /// <summary>
      /// The three Published bits are independent. Nothing here stops PublishedIST or PublishedGTY
      /// from being set while PublishedValid is clear.
      /// </summary>
      public bool PublishedIST
      {
        get => (Flags & Flag_PublishedIST) != 0;
        set => Flags = value ? Flags | Flag_PublishedIST : Flags & ~Flag_PublishedIST;
      }
      public bool PublishedGTY
      {
        get => (Flags & Flag_PublishedGTY) != 0;
        set => Flags = value ? Flags | Flag_PublishedGTY : Flags & ~Flag_PublishedGTY;
      }
      /// <summary>
      /// Whether the asset has changes not yet sent to the contributor service.
      /// </summary>
      public bool StockDirty
      {
        get => (Flags & Flag_StockDirty) != 0;
        // Same masking as IsDeleted, but on bit 0.
        set => Flags = value ? Flags | Flag_StockDirty : Flags & ~Flag_StockDirty;
      }
      /// <summary>
      /// The status is held and persisted as a plain int, not as the AssetStatus type of
      /// DefaultStatus.
      /// </summary>
      public int _Status;
      /// <summary>
      /// This is the persisted per-asset order, as opposed to the static CurUploadOrder counter on
      /// Asset.
      /// </summary>
      public int UploadOrder;
      public string ESPID;
      public string MasterID;
      public long IStockID;
      public Guid ID;
      public Guid BatchID;
      /// <summary>
      /// The type decides GetFrameThumbCount: only CreativeVideo and EditorialVideo get a non-zero
      /// count.
      /// </summary>
      public AssetType Type;
      public string Title;
      public string Description;
      public string EventID;
      public string FileOrigPath;
      public string RasterOrigPath;
      public Country ShootCountry;
      public DateTime? ShootDate;
      public string PosterTimecode;
      public TermRefs TermRefs;
      public Keywords Keywords;
      public ReleaseRefs ReleaseRefs;
      public AssetIstockCollection RawIstockCollection;
      public string CollectionCode;
      public AssetContentWarnings ContentWarnings;
      public string ArtistName;
      public int NumberOfPeople;
      /// <summary>
      /// The list fields are null until something assigns them. They are still written and read at
      /// their fixed positions like every other field.
      /// </summary>
      public List<int> FacialExpressions;
      public List<int> AdditionalFacialExpressions;
      public List<int> PersonCompositions;
      public AssetViewsIndication ViewsIndication;
      public string BriefNotes;
      public DateTime AddedAt;
      public DateTime? UpdatedAt;
      public DateTime? RawUploadedAt;
      public DateTime? ESPUpdatedAt;
      public DateTime? ESPPublishedAt;
      public DateTime? InactiveDate;
      public DateTime? RecordedDate;
      /// <summary>
      /// This array is reachable from outside through Asset.FileHash, so changes made through that
      /// property show up here and get persisted.
      /// </summary>
      public byte[] FileHash;
      public byte[] RasterHash;
      public DateTime? ExifDateTimeOriginal;
      public string IptcObjectName;
      public string IptcCaption;
      public string IptcKeywords;
      public string IptcCountry;
      public int RecentViews;
      public int ViewChanges;
      public DateTime? LastViewDate;
      public int RecentInteractions;
      public int InteractionChanges;
      public DateTime? LastInteractionDate;
      public DateTime? V2LastDownloadAt;
      public decimal V2Royalty;
      public int V2Views;
      public int V2Downloads;
      public int ImageWidth;
      public int ImageHeight;
      public int ImageOrientation;
      public long FileSize;
      public long RasterFileSize;
      public string MasteredToCompression;
      public List<int> VisualSuggestions;
      /// <summary>
      /// For video types, whole seconds of this length give the frame thumbnail count, for example
      /// 90.5 s gives 90.
      /// </summary>
      public TimeSpan ClipLength;
      public string Format;
      public string VideoCodec;
      public double VideoFramerate;
      public string VideoPixelFormat;
      public string AudioCodec;
      public int FrameComposition;
      public int FrameRate;
      public string FrameSize;
      public int MediaFormat;
      public int OriginalFrameComposition;
      public int OriginalFrameRate;
      public string OriginalFrameSize;
      public int OriginalMediaFormat;
      public int Rank;
      public int ContentProviderTitle;
      public int ParentSource;
      public int PreferredLicenseModel;
      public int Era;
      public int ReleaseInformation;
      public int PulledReason;
      public int MediaType;
      public List<int> SiteDestination;
      public string SpecialInstructions;
      public int RiskCategory;
      public string CreditLine;
      public string Copyright;
      public string City;
      public string ProvinceState;
      public string ContentProviderName;
      public string AlternateId;
      public int ClipType;
      public int IptcCategory;
      public List<int> IptcSubjects;
      public string IptcCaptionWriter;
      public string Note;
      public int Priority;
      public int Source;
      public int SourceCode;
      public int ShotSpeed;
      public int VisualColor;
      public string TempKeywords;
      public string ThumbnailUrl;

      /// <summary>
      /// Writes every field, Flags first, in declaration order, between labels 90 and 91; a new
      /// field goes at the end of the list, before the closing label.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void PersistData(System.IO.BinaryWriter writer)
      {
        // The opening label is written before any field. UnpersistData checks for it first, so a
        // stream not positioned at an asset record is rejected before any field changes.
        PersistSimpleLabel(writer, 90);
        // Fields are written by position only. This order must match UnpersistData call for call,
        // and inserting, removing or reordering a line makes the reader assign values to the wrong
        // fields.
        PersistSimpleField(writer, ref Flags);
        PersistSimpleField(writer, ref _Status);
        PersistSimpleField(writer, ref UploadOrder);
        PersistSimpleField(writer, ref ESPID);
        PersistSimpleField(writer, ref MasterID);
        PersistSimpleField(writer, ref IStockID);
        PersistSimpleField(writer, ref ID);
        PersistSimpleField(writer, ref BatchID);
        // Type goes early in the stream, before Title.
        PersistSimpleField(writer, ref Type);
        PersistSimpleField(writer, ref Title);
        PersistSimpleField(writer, ref Description);
        PersistSimpleField(writer, ref EventID);
        PersistSimpleField(writer, ref FileOrigPath);
        PersistSimpleField(writer, ref RasterOrigPath);
        PersistSimpleField(writer, ref ShootCountry);
        PersistSimpleField(writer, ref ShootDate);
        PersistSimpleField(writer, ref PosterTimecode);
        // The overload of PersistSimpleField is picked at compile time from each field's type. So
        // TermRefs, Keywords and ReleaseRefs each go through their own type's overload.
        PersistSimpleField(writer, ref TermRefs);
        PersistSimpleField(writer, ref Keywords);
        PersistSimpleField(writer, ref ReleaseRefs);
        PersistSimpleField(writer, ref RawIstockCollection);
        PersistSimpleField(writer, ref CollectionCode);
        PersistSimpleField(writer, ref ContentWarnings);
        PersistSimpleField(writer, ref ArtistName);
        PersistSimpleField(writer, ref NumberOfPeople);
        PersistSimpleField(writer, ref FacialExpressions);
        PersistSimpleField(writer, ref AdditionalFacialExpressions);
        PersistSimpleField(writer, ref PersonCompositions);
        PersistSimpleField(writer, ref ViewsIndication);
        PersistSimpleField(writer, ref BriefNotes);
        PersistSimpleField(writer, ref AddedAt);
        PersistSimpleField(writer, ref UpdatedAt);
        PersistSimpleField(writer, ref RawUploadedAt);
        PersistSimpleField(writer, ref ESPUpdatedAt);
        PersistSimpleField(writer, ref ESPPublishedAt);
        PersistSimpleField(writer, ref InactiveDate);
        PersistSimpleField(writer, ref RecordedDate);
        // The two hash arrays are written with the byte-array overload. A null array goes through
        // it like any other value.
        PersistSimpleField(writer, ref FileHash);
        PersistSimpleField(writer, ref RasterHash);
        PersistSimpleField(writer, ref ExifDateTimeOriginal);
        PersistSimpleField(writer, ref IptcObjectName);
        PersistSimpleField(writer, ref IptcCaption);
        PersistSimpleField(writer, ref IptcKeywords);
        PersistSimpleField(writer, ref IptcCountry);
        PersistSimpleField(writer, ref RecentViews);
        PersistSimpleField(writer, ref ViewChanges);
        PersistSimpleField(writer, ref LastViewDate);
        PersistSimpleField(writer, ref RecentInteractions);
        PersistSimpleField(writer, ref InteractionChanges);
        PersistSimpleField(writer, ref LastInteractionDate);
        PersistSimpleField(writer, ref V2LastDownloadAt);
        PersistSimpleField(writer, ref V2Royalty);
        PersistSimpleField(writer, ref V2Views);
        PersistSimpleField(writer, ref V2Downloads);
        PersistSimpleField(writer, ref ImageWidth);
        PersistSimpleField(writer, ref ImageHeight);
        PersistSimpleField(writer, ref ImageOrientation);
        PersistSimpleField(writer, ref FileSize);
        PersistSimpleField(writer, ref RasterFileSize);
        PersistSimpleField(writer, ref MasteredToCompression);
        PersistSimpleField(writer, ref VisualSuggestions);
        PersistSimpleField(writer, ref ClipLength);
        PersistSimpleField(writer, ref Format);
        PersistSimpleField(writer, ref VideoCodec);
        PersistSimpleField(writer, ref VideoFramerate);
        PersistSimpleField(writer, ref VideoPixelFormat);
        PersistSimpleField(writer, ref AudioCodec);
        PersistSimpleField(writer, ref FrameComposition);
        PersistSimpleField(writer, ref FrameRate);
        PersistSimpleField(writer, ref FrameSize);
        PersistSimpleField(writer, ref MediaFormat);
        PersistSimpleField(writer, ref OriginalFrameComposition);
        PersistSimpleField(writer, ref OriginalFrameRate);
        PersistSimpleField(writer, ref OriginalFrameSize);
        PersistSimpleField(writer, ref OriginalMediaFormat);
        PersistSimpleField(writer, ref Rank);
        PersistSimpleField(writer, ref ContentProviderTitle);
        PersistSimpleField(writer, ref ParentSource);
        PersistSimpleField(writer, ref PreferredLicenseModel);
        PersistSimpleField(writer, ref Era);
        PersistSimpleField(writer, ref ReleaseInformation);
        PersistSimpleField(writer, ref PulledReason);
        PersistSimpleField(writer, ref MediaType);
        PersistSimpleField(writer, ref SiteDestination);
        PersistSimpleField(writer, ref SpecialInstructions);
        PersistSimpleField(writer, ref RiskCategory);
        PersistSimpleField(writer, ref CreditLine);
        PersistSimpleField(writer, ref Copyright);
        PersistSimpleField(writer, ref City);
        PersistSimpleField(writer, ref ProvinceState);
        PersistSimpleField(writer, ref ContentProviderName);
        PersistSimpleField(writer, ref AlternateId);
        PersistSimpleField(writer, ref ClipType);
        PersistSimpleField(writer, ref IptcCategory);
        PersistSimpleField(writer, ref IptcSubjects);
        PersistSimpleField(writer, ref IptcCaptionWriter);
        PersistSimpleField(writer, ref Note);
        PersistSimpleField(writer, ref Priority);
        PersistSimpleField(writer, ref Source);
        PersistSimpleField(writer, ref SourceCode);
        PersistSimpleField(writer, ref ShotSpeed);
        PersistSimpleField(writer, ref VisualColor);
        PersistSimpleField(writer, ref TempKeywords);
        // ThumbnailUrl is the last field. A new field goes after this line and before the closing
        // label, with a matching read in the same spot in UnpersistData.
        PersistSimpleField(writer, ref ThumbnailUrl);
        // The closing label lets the reader confirm it consumed exactly as many values as were
        // written.
        PersistSimpleLabel(writer, 91);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool UnpersistData(System.IO.BinaryReader reader, int persistID)
      {
        // The method returns before touching any field, so on this failure the object keeps all
        // its previous values.
        if (!UnpersistSimpleLabel(reader, 90))
          return false;
        // The same persistID is handed to every field read, so each read can take it into account
        // when decoding its value.
        UnpersistSimpleField(reader, ref Flags, persistID);
        UnpersistSimpleField(reader, ref _Status, persistID);
        UnpersistSimpleField(reader, ref UploadOrder, persistID);
        UnpersistSimpleField(reader, ref ESPID, persistID);
        UnpersistSimpleField(reader, ref MasterID, persistID);
        UnpersistSimpleField(reader, ref IStockID, persistID);
        UnpersistSimpleField(reader, ref ID, persistID);
        UnpersistSimpleField(reader, ref BatchID, persistID);
        UnpersistSimpleField(reader, ref Type, persistID);
        UnpersistSimpleField(reader, ref Title, persistID);
        UnpersistSimpleField(reader, ref Description, persistID);
        UnpersistSimpleField(reader, ref EventID, persistID);
        UnpersistSimpleField(reader, ref FileOrigPath, persistID);
        UnpersistSimpleField(reader, ref RasterOrigPath, persistID);
        UnpersistSimpleField(reader, ref ShootCountry, persistID);
        UnpersistSimpleField(reader, ref ShootDate, persistID);
        UnpersistSimpleField(reader, ref PosterTimecode, persistID);
        // The reads come in exactly the order of the writes in PersistData. This line and its
        // neighbours mirror the TermRefs, Keywords and ReleaseRefs writes.
        UnpersistSimpleField(reader, ref TermRefs, persistID);
        UnpersistSimpleField(reader, ref Keywords, persistID);
        UnpersistSimpleField(reader, ref ReleaseRefs, persistID);
        UnpersistSimpleField(reader, ref RawIstockCollection, persistID);
        UnpersistSimpleField(reader, ref CollectionCode, persistID);
        UnpersistSimpleField(reader, ref ContentWarnings, persistID);
        UnpersistSimpleField(reader, ref ArtistName, persistID);
        UnpersistSimpleField(reader, ref NumberOfPeople, persistID);
        UnpersistSimpleField(reader, ref FacialExpressions, persistID);
        UnpersistSimpleField(reader, ref AdditionalFacialExpressions, persistID);
        UnpersistSimpleField(reader, ref PersonCompositions, persistID);
        UnpersistSimpleField(reader, ref ViewsIndication, persistID);
        UnpersistSimpleField(reader, ref BriefNotes, persistID);
        UnpersistSimpleField(reader, ref AddedAt, persistID);
        UnpersistSimpleField(reader, ref UpdatedAt, persistID);
        UnpersistSimpleField(reader, ref RawUploadedAt, persistID);
        UnpersistSimpleField(reader, ref ESPUpdatedAt, persistID);
        UnpersistSimpleField(reader, ref ESPPublishedAt, persistID);
        UnpersistSimpleField(reader, ref InactiveDate, persistID);
        UnpersistSimpleField(reader, ref RecordedDate, persistID);
        UnpersistSimpleField(reader, ref FileHash, persistID);
        UnpersistSimpleField(reader, ref RasterHash, persistID);
        UnpersistSimpleField(reader, ref ExifDateTimeOriginal, persistID);
        UnpersistSimpleField(reader, ref IptcObjectName, persistID);
        UnpersistSimpleField(reader, ref IptcCaption, persistID);
        UnpersistSimpleField(reader, ref IptcKeywords, persistID);
        UnpersistSimpleField(reader, ref IptcCountry, persistID);
        UnpersistSimpleField(reader, ref RecentViews, persistID);
        UnpersistSimpleField(reader, ref ViewChanges, persistID);
        UnpersistSimpleField(reader, ref LastViewDate, persistID);
        UnpersistSimpleField(reader, ref RecentInteractions, persistID);
        UnpersistSimpleField(reader, ref InteractionChanges, persistID);
        UnpersistSimpleField(reader, ref LastInteractionDate, persistID);
        UnpersistSimpleField(reader, ref V2LastDownloadAt, persistID);
        // V2Royalty is a decimal, so the decimal overload reads it. Changing the field's type
        // would also change what is read from data already stored.
        UnpersistSimpleField(reader, ref V2Royalty, persistID);
        UnpersistSimpleField(reader, ref V2Views, persistID);
        UnpersistSimpleField(reader, ref V2Downloads, persistID);
        UnpersistSimpleField(reader, ref ImageWidth, persistID);
        UnpersistSimpleField(reader, ref ImageHeight, persistID);
        UnpersistSimpleField(reader, ref ImageOrientation, persistID);
        UnpersistSimpleField(reader, ref FileSize, persistID);
        UnpersistSimpleField(reader, ref RasterFileSize, persistID);
        UnpersistSimpleField(reader, ref MasteredToCompression, persistID);
        UnpersistSimpleField(reader, ref VisualSuggestions, persistID);
        UnpersistSimpleField(reader, ref ClipLength, persistID);
        UnpersistSimpleField(reader, ref Format, persistID);
        UnpersistSimpleField(reader, ref VideoCodec, persistID);
        UnpersistSimpleField(reader, ref VideoFramerate, persistID);
        UnpersistSimpleField(reader, ref VideoPixelFormat, persistID);
        UnpersistSimpleField(reader, ref AudioCodec, persistID);
        UnpersistSimpleField(reader, ref FrameComposition, persistID);
        UnpersistSimpleField(reader, ref FrameRate, persistID);
        UnpersistSimpleField(reader, ref FrameSize, persistID);
        UnpersistSimpleField(reader, ref MediaFormat, persistID);
        UnpersistSimpleField(reader, ref OriginalFrameComposition, persistID);
        UnpersistSimpleField(reader, ref OriginalFrameRate, persistID);
        UnpersistSimpleField(reader, ref OriginalFrameSize, persistID);
        UnpersistSimpleField(reader, ref OriginalMediaFormat, persistID);
        UnpersistSimpleField(reader, ref Rank, persistID);
        UnpersistSimpleField(reader, ref ContentProviderTitle, persistID);
        UnpersistSimpleField(reader, ref ParentSource, persistID);
        UnpersistSimpleField(reader, ref PreferredLicenseModel, persistID);
        UnpersistSimpleField(reader, ref Era, persistID);
        UnpersistSimpleField(reader, ref ReleaseInformation, persistID);
        UnpersistSimpleField(reader, ref PulledReason, persistID);
        UnpersistSimpleField(reader, ref MediaType, persistID);
        UnpersistSimpleField(reader, ref SiteDestination, persistID);
        UnpersistSimpleField(reader, ref SpecialInstructions, persistID);
        UnpersistSimpleField(reader, ref RiskCategory, persistID);
        UnpersistSimpleField(reader, ref CreditLine, persistID);
        UnpersistSimpleField(reader, ref Copyright, persistID);
        UnpersistSimpleField(reader, ref City, persistID);
        UnpersistSimpleField(reader, ref ProvinceState, persistID);
        UnpersistSimpleField(reader, ref ContentProviderName, persistID);
        UnpersistSimpleField(reader, ref AlternateId, persistID);
        UnpersistSimpleField(reader, ref ClipType, persistID);
        UnpersistSimpleField(reader, ref IptcCategory, persistID);
        UnpersistSimpleField(reader, ref IptcSubjects, persistID);
        UnpersistSimpleField(reader, ref IptcCaptionWriter, persistID);
        UnpersistSimpleField(reader, ref Note, persistID);
        UnpersistSimpleField(reader, ref Priority, persistID);
        UnpersistSimpleField(reader, ref Source, persistID);
        UnpersistSimpleField(reader, ref SourceCode, persistID);
        UnpersistSimpleField(reader, ref ShotSpeed, persistID);
        UnpersistSimpleField(reader, ref VisualColor, persistID);
        UnpersistSimpleField(reader, ref TempKeywords, persistID);
        // This is the last field read, matching the last write in PersistData.
        UnpersistSimpleField(reader, ref ThumbnailUrl, persistID);
        // Every field has already been overwritten by this point. A false result here means only
        // that the closing label did not match, not that the fields kept their old values.
        return UnpersistSimpleLabel(reader, 91);
      }
    }
  }
}
