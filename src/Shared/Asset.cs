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

  public class Asset : PersistableIndexedObject
  {
    /// <summary>
    /// All persisted state lives in this nested field block rather than on Asset itself, so a new
    /// field belongs in AssetFields.
    /// </summary>
    protected Asset.AssetFields _this;
    /// <summary>
    /// These constants give the values a newly created asset starts with: an undefined type, the
    /// ToEdit status, no collection and an undefined views indication.
    /// </summary>
    public const AssetType DefaultType = AssetType.Undefined;
    public const AssetStatus DefaultStatus = AssetStatus.ToEdit;
    /// <summary>
    /// This is nullable, so "not yet cached" is distinct from any real timestamp. It sits beside
    /// the persisted RawUploadedAt field.
    /// </summary>
    protected DateTime? CachedUploadedAt;
    public const AssetIstockCollection DefaultCollection = AssetIstockCollection.None;
    public const AssetViewsIndication DefaultViewsIndication = AssetViewsIndication.Undefined;
    public long LastUpdateTimestamp;
    public static readonly Dictionary<FieldDef, PropertyField<Asset>> Fields;
    private static readonly Dictionary<FieldDef, AssetError> AssetErrors;
    private int UploadPercentage;
    /// <summary>
    /// This is static, so the counter is shared by every Asset in the process rather than kept per
    /// record.
    /// </summary>
    public static int CurUploadOrder;

    public delegate bool BoolField(Asset asset);

    public delegate string StringField(Asset asset);

    protected class AssetFields
    {
      /// <summary>
      /// Seventeen boolean states are packed into this one int. Each Flag_ constant below is a
      /// distinct power of two, so it owns exactly one bit and a set of states is a bitwise OR,
      /// e.g. HasRelease | IsDeleted = 4 | 8 = 12.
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
      /// <summary>
      /// The highest bit in use is 65536 (bit 16), so the int has room for more flags. A new flag
      /// must take the next unused power of two (131072) so it does not share a bit with an
      /// existing one.
      /// </summary>
      private const int Flag_SubmittedWithDM = 65536;
      /// <summary>
      /// The status is stored as a raw int, while DefaultStatus is typed as AssetStatus. Any value
      /// written here needs a cast to stay within that enum's range.
      /// </summary>
      public int _Status;
      public int UploadOrder;
      public string ESPID;
      public string MasterID;
      public long IStockID;
      public Guid ID;
      public Guid BatchID;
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
      /// The hashes are raw byte arrays. A null array is distinct from an empty one, and two equal
      /// hashes must be compared by content, not by reference.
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
    }
  }
}
