using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;

namespace EldaTro.Shared
{
    /// <summary>
    /// Builds delimited export files from catalogue objects. Each object kind has its own column
    /// list, and every column carries a group bit, so a column list can be narrowed to the groups
    /// set in Groups.
    /// </summary>
    public class Export
    {
        //Fields
        protected List<ExportField<Asset>> _AssetFields;
        /// <summary>
        /// Each list starts null and is built on its first read through the matching property. The
        /// same instance is then returned on every later call.
        /// </summary>
        protected List<ExportField<Release>> _ReleaseFields;
        protected List<ExportField<Batch>> _BatchFields;
        protected List<ExportField<Term>> _TermFields;
        protected List<ExportField<Board>> _BoardFields;
        protected List<ExportField<Statement>> _StatementFields;
        protected List<ExportField<Sale>> _SaleFields;
        protected List<ExportField<Review>> _ReviewFields;
        protected List<ExportField<HistoryItem>> _HistoryFields;
        protected List<ExportField<Activity>> _ActivityFields;

    //Export Groups
    public const long Group_Asset_General       =                             (1L << 0); //uint32
        /// <summary>
        /// Each group is a distinct single bit, so groups can be OR'ed together into Groups and
        /// tested with a mask. Adding a group means taking an unused bit; reusing a bit would merge
        /// two groups.
        /// </summary>
        public const long Group_Asset_Collections   =                             (1L << 1); //uint32

        public const long Group_Asset_Paths         =                             (1L << 2); //uint32
        public const long Group_Asset_Metrics       =                             (1L << 3); //uint32

        public const long Group_Asset_Video         =                             (1L << 4); //uint32
        public const long Group_Asset_Iptc          =                             (1L << 5); //uint32
        public const long Group_Asset_Stats         =                             (1L << 6); //uint32
        public const long Group_Asset_MoreStats     =                             (1L << 7); //uint32

        public const long Group_Asset_Releases      =                             (1L << 8); //uint32
        public const long Group_Asset_Keywords      =                             (1L << 9); //uint32

        public const long Group_Release_General     =                             (1L << 10); //uint32
        public const long Group_Release_Paths       =                             (1L << 11); //uint32

        public const long Group_Batch_General       =                           (1L << 12); //uint32
        public const long Group_Batch_Paths         =                             (1L << 13); //uint32
        public const long Group_Batch_Stats         =                             (1L << 14); //uint32
        public const long Group_Batch_MoreStats     =                             (1L << 15); //uint32

        public const long Group_Term_General        =                             (1L << 16); //uint32
        public const long Group_Term_Stats          =                             (1L << 17); //uint32
        public const long Group_Term_MoreStats      =                             (1L << 18); //uint32

        public const long Group_Board_General       =                           (1L << 19); //uint32
        public const long Group_Board_Stats         =                             (1L << 20); //uint32
        public const long Group_Board_MoreStats     =                             (1L << 21); //uint32

        public const long Group_Statement_General   =                           (1L << 22); //uint32
        public const long Group_Statement_Stats     =                             (1L << 23); //uint32
        public const long Group_Statement_MoreStats =                             (1L << 24); //uint32

        public const long Group_Sale_General        =                           (1L << 25); //uint32
        public const long Group_Sale_Paths          =                             (1L << 26); //uint32

        public const long Group_Review_General      =                           (1L << 27); //uint32
        public const long Group_Review_Paths        =                             (1L << 28); //uint32

        public const long Group_History_General     =                           (1L << 29); //uint32

        /// <summary>
        /// Bits 30 to 38 are unused, so the per-kind export switches stay apart from the column
        /// groups. These values need the full 64-bit long; they would not fit in an int.
        /// </summary>
        public const long Group_Asset_Export        =                 (1L << 39); //uint64
        public const long Group_Release_Export      =                 (1L << 40); //uint64
        public const long Group_Batch_Export        =                 (1L << 41); //uint64
        public const long Group_Term_Export         =                 (1L << 42); //uint64
        public const long Group_Board_Export        =                 (1L << 43); //uint64
        public const long Group_Statement_Export    =                 (1L << 44); //uint64
        public const long Group_Sale_Export         =                 (1L << 45); //uint64
        public const long Group_Review_Export       =                 (1L << 46); //uint64
        public const long Group_History_Export      =                 (1L << 47); //uint64
        public const long Group_Activity_Export     =                 (1L << 48); //uint64

        //Export Format
        public ExportFormat ExportFormat;

        //Groups
        public long         Groups; //uint64
        /// <summary>
        /// Sets bits 0 through 39, which turns on every column group (bits 0 to 29) by default. The
        /// per-kind export bits start at 39, so only Group_Asset_Export falls inside this mask; the
        /// release through activity export bits (40 to 48) start off.
        /// </summary>
        public const long   Groups_default = (1L << 40) - 1;

        //Properties
        protected List<ExportField<Asset>> AssetFields
        {
            // The column list is built once and cached. Columns appear in the export in the order
            // listed here, so reordering entries reorders the file's columns.
            get
            {
                // This null check is not locked. Two threads reading at the same moment may each
                // build a list, and the last write is kept.
                if (_AssetFields == null)
                {

                    // Several headers repeat across groups, such as Path, Width, Height and
                    // FileFormat. A file that enables more than one of those groups gets duplicate
                    // column names. The final number in each entry is the field's size hint.
                    _AssetFields = new()
                    {
                        //GENERAL
                        new ExportField<Asset>(Group_Asset_General, asset => asset.AssetID,                                "AssetID"              , 36),
                        new ExportField<Asset>(Group_Asset_General, asset => Path.GetFileName(asset.GetCurrentPath()),    "BaseName"             , 124),

                        new ExportField<Asset>(Group_Asset_General, asset => asset.Rating,                                "Rating"               , 11),
                        new ExportField<Asset>(Group_Asset_General, asset => asset.Flag,                                  "Flag"                 , 1),
                        new ExportField<Asset>(Group_Asset_General, asset => asset.Misc_FileFormatID,                     "FileFormat"           , 20),
                        new ExportField<Asset>(Group_Asset_General, asset => FileSystem.Size_CastToString(asset.Size),    "FileSize"             , 20),
                       
                            new ExportField<Asset>(Group_Asset_General, asset => ExifDate(asset.CreatedDate),                 "CreatedDate"          , 19),
                            new ExportField<Asset>(Group_Asset_General, asset => ExifDate(asset.CreatedDate) != null ? FileSystem.Local_Time_CastToString(TimeZoneInfo.ConvertTimeFromUtc(ExifDate(asset.CreatedDate).Value, TimeZoneInfo.Utc), "yyyy:MM:dd HH:mm:ssK") : null, "CreatedDateString"  , 25),


                        new ExportField<Asset>(Group_Asset_General, asset => asset.Misc_FileTypeID,                       "FileType"             , 4)     ,

                        new ExportField<Asset>(Group_Asset_General, asset => Path.GetFileNameWithoutExtension(asset.GetCurrentPath()), "OnlyName"    , 120),
                        new ExportField<Asset>(Group_Asset_General, asset => Path.GetExtension(asset.GetCurrentPath()),               "FileExtension", 4),
                        
                            new ExportField<Asset>(Group_Asset_General, asset => asset.Width.HasValue && asset.Height.HasValue ? asset.Width.ToString() + "x" + asset.Height.ToString() : "0x0", "HxW", 9),

                        new ExportField<Asset>(Group_Asset_General, asset => FileSystem.Local_Time_CastToString(File.GetLastWriteTimeUtc(asset.GetCurrentPath()), "yyyy:MM:dd HH:mm:ssK") , "FileModifyDate", 25),

                            new ExportField<Asset>(Group_Asset_General, asset => asset.Length,                            "Length"               , 20)    ,
                            new ExportField<Asset>(Group_Asset_General, asset => asset.Width,                             "Width"                , 20)    ,
                            new ExportField<Asset>(Group_Asset_General, asset => asset.Height,                            "Height"               , 20)    ,

                        new ExportField<Asset>(Group_Asset_General, asset => asset.Keywords != null && asset.Keywords.Count > 0 ? asset.Keywords.First().TermID.ToString() : null,          "TermID"               , 36),
                        new ExportField<Asset>(Group_Asset_General, asset => asset.Keywords != null && asset.Keywords.Count > 0 ? asset.Keywords.First().GetDisplayString() : null,          "Term"                 , 60),
                        new ExportField<Asset>(Group_Asset_General, asset => asset.Keywords != null ? string.Join(", ", asset.Keywords.Take(7).Select(k => k.GetDisplayString())) : null, "FirstKeywords"        , 400),
                        new ExportField<Asset>(Group_Asset_General, asset => FormatDate(asset.CatalogDate),                                                                               "CatalogDate"          , 28),
                        
                            //ALIAS OF ORIGINAL VALUE
                            new ExportField<Asset>(Group_Asset_General, asset => asset.Misc_FileFormatID,                                                                                     "AssetFormat"          , 20),

                        new ExportField<Asset>(Group_Asset_General, asset => asset.IsInCatalog ? Vocabulary.Export_OnlineDiskFile_Online : Vocabulary.Export_OnlineDiskFile_Offline,      "Online"               , 1),
                        new ExportField<Asset>(Group_Asset_General, asset => asset.HasChecksum ? Vocabulary.Global_Yes : Vocabulary.Global_No,                                            "Checksum"             , 1),
                       
                            new ExportField<Asset>(Group_Asset_General, asset => asset.GetCurrentPath(),                                                                                                   "Path"                     , 2048),

                            new ExportField<Asset>(Group_Asset_General, asset => FormatDate(asset.StoreDate),                                                                               "StoreDate"          , 28),

                        //COLLECTIONS
                        new ExportField<Asset>(Group_Asset_Collections, asset => FileSystem.Local_Time_CastToString(asset.ReceivedDate, "yyyy:MM:dd HH:mm:ssK"), "ReceivedDate", 25),
                        new ExportField<Asset>(Group_Asset_Collections, asset => asset.Snapshot?.SaleID,                "SaleID"                , 50),
                        new ExportField<Asset>(Group_Asset_Collections, asset => asset.Snapshot?.LocalCollectionID,                 "CollectionID"          , 50),
                        new ExportField<Asset>(Group_Asset_Collections, asset => asset.Snapshot?.LocalCollection?.Name,             "CollectionName"          , 50),
                        new ExportField<Asset>(Group_Asset_Collections, asset => asset.Snapshot?.PhotographerCollectionID,             "PhotographerCollectionID"          , 50),
                    new ExportField<Asset>(Group_Asset_Collections, asset => asset.Snapshot?.BatchID,       "BatchID"               , 50),
                    new ExportField<Asset>(Group_Asset_Collections, asset => asset.Snapshot?.BatchName,     "BatchName"               , 50),
                    new ExportField<Asset>(Group_Asset_Collections, asset => asset.Snapshot?.ReviewID,     "ReviewID"              , 50),
                    new ExportField<Asset>(Group_Asset_Collections, asset => asset.Snapshot?.BoardID,       "BoardID"               , 50),
                    new ExportField<Asset>(Group_Asset_Collections, asset => asset.Snapshot?.StatementID,   "StatementID"           , 50),
                        
                            new ExportField<Asset>(Group_Asset_Collections, asset => asset.Snapshot?.LibraryCollectionID,              "LibraryCollectionID"          , 50),
                            new ExportField<Asset>(Group_Asset_Collections, asset => asset.Snapshot?.LibraryCollection?.Name,          "LibraryCollectionName"          , 50),
                        new ExportField<Asset>(Group_Asset_Collections, asset => asset.Snapshot?.AccumulationID,"AccumulationID"        , 50),
                        new ExportField<Asset>(Group_Asset_Collections, asset => asset.Snapshot?.AccumulationName,                  "AccumulationName"      , 50),

                        //Ancestor Labels
                        new ExportField<Asset>(Group_Asset_Collections, asset => asset.Batch?.Name,             "Batch".ToLower()       , 36),
                        new ExportField<Asset>(Group_Asset_Collections, asset => asset.Review?.Name,            "Review".ToLower()      , 36),
                        new ExportField<Asset>(Group_Asset_Collections, asset => asset.Board?.Name,             "Board".ToLower()       , 36),
                        new ExportField<Asset>(Group_Asset_Collections, asset => asset.Sale?.Name,              "Sale".ToLower()        , 36),
                        new ExportField<Asset>(Group_Asset_Collections, asset => asset.Statement?.GetDropdownLabel()
                                ?? Vocabulary.Export_PseudoStatement_Null.Replace("<id>",
                                        asset.Snapshot?.StatementID.HasValue != true
                                            || asset.Snapshot?.StatementID.Value.Equals(Guid.Empty) == true
                                            ? Vocabulary.Global_Null
                                            : DB.LocalStatementNumber.GetID(asset.Snapshot.StatementID.Value)
                                                .LocalNumber.ToString()),                                     "Statement".ToLower()   , 36),

                            new ExportField<Asset>(Group_Asset_Collections, asset => asset.Library?.Name,           "Library".ToLower()     , 36),

                            new ExportField<Asset>(Group_Asset_Collections, asset => asset.Accumulator?.Name,        "Accumulator".ToLower() , 36),

                        new ExportField<Asset>(Group_Asset_Collections, asset => asset.Collection?.Name,        "Collection".ToLower()     , 36),

                       
                        //PATHS
                        new ExportField<Asset>(Group_Asset_Paths, asset => asset.GetCurrentPath(),                                "Path"                 , 2048),

                        //METRICS
                        new ExportField<Asset>(Group_Asset_Metrics, asset => asset.Width,                             "Width"                , 11),
                        new ExportField<Asset>(Group_Asset_Metrics, asset => asset.Height,                            "Height"               , 11),

                            //DERIVATIVES
                            new ExportField<Asset>(Group_Asset_Metrics, asset => asset.Misc_Pixels,                                                                                           "Pixels"               , 11),
                            new ExportField<Asset>(Group_Asset_Metrics, asset => Math.Round((double)((double?)asset.Misc_Pixels / 1_000_000), 1),                                             "MPixels"              , 5),

                       
                    new ExportField<Asset>(Group_Asset_Metrics, asset => Math.Round(PhotoUtility.GetAspect((int)asset.Width, (int)asset.Height), 8),                                   "Ratio"                , 11),
                    
                            new ExportField<Asset>(Group_Asset_Metrics, asset => asset.Misc_AspectLabel,                                                                                      "Ratio.Label"          , 11),
                            new ExportField<Asset>(Group_Asset_Metrics, asset => Math.Round(PhotoUtility.GetOrientation((int)asset.Width, (int)asset.Height), 8),                              "Ratio.Orientation"    , 11),
                        

                        //VIDEO
                        new ExportField<Asset>(Group_Asset_Video, asset => asset.Misc_FileFormatID,                       "FileFormat"           , 20),

                        //STATS
                        new ExportField<Asset>(Group_Asset_Stats, asset => asset.UsedByProjects == true ? Vocabulary.Export_Used_Yes : Vocabulary.Export_Used_No, "UsedByProjects"   , 1),

                        new ExportField<Asset>(Group_Asset_Stats, asset => asset.GetEstimate(false)?.ToExportString(),    "CalculatedValue"      , 11),
                        new ExportField<Asset>(Group_Asset_Stats, asset => asset.GetEstimate(false) is long ? Vocabulary.ReverseEstimate_FixedUp : Vocabulary.ReverseEstimate_Required,    "CalculatedValueConfidence", 12),
                        new ExportField<Asset>(Group_Asset_Stats, asset => asset.GetDerivative("ReverseImage")?.GetTypedValue<float?>(),    "ReverseImage"     , 11),
                        new ExportField<Asset>(Group_Asset_Stats, asset => asset.GetDerivative("ReverseVideo")?.GetTypedValue<float?>(),    "ReverseVideo"     , 11),
                    new ExportField<Asset>(Group_Asset_Stats, asset => asset.GetDerivative<float?>("ReverseTag"),     "ReverseTag"           , 11),
                        new ExportField<Asset>(Group_Asset_Stats, asset => asset.GetDerivative<float?>("Popularity"),     "Popularity"           , 11),
                        new ExportField<Asset>(Group_Asset_Stats, asset => asset.GetDerivative<float?>("LinkSales"),      "LinkSales"            , 11),
                        new ExportField<Asset>(Group_Asset_Stats, asset => asset.GetDerivative<float?>("LinkEmbeds"),     "LinkEmbeds"           , 11),
                        new ExportField<Asset>(Group_Asset_Stats, asset => asset.GetDerivative<float?>("TrendRelevance"), "TrendRelevance"      , 11),
                        new ExportField<Asset>(Group_Asset_Stats, asset => asset.GetDerivative<float?>("Impressions"),   "Impressions"        , 11),

                        //STATS 2
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.Group_Asset_MoreStats_ProjectCount(),                                                                  "ProjectCount"         , 11),
                    new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.GetDerivative<Guid?>("FirstProjectID"),                                                                   "FirstProjectID"       , 11),
                    new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.GetDerivative<Guid?>("FirstSaleID"),                                                                      "FirstSaleID"          , 11),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => (bool?)asset.ImageQuality?.Color.Black() == true,                                                           "BlackAndWhite"        , 1),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.ImageQuality?.Sharpness,                                                                               "Sharpness"            , 11),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.ImageQuality?.Color.PrimaryHex,                                                                        "HexColor"             , 7),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => (int?)(PhotoUtility.GetColorGroup(asset.ImageQuality?.Color.PrimaryRgb)*PhotoUtility.GetColorSaturationFactor(asset.ImageQuality?.Color.PrimaryHsl)).Round(),           "AbgColor:Index"            , 7),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.ImageQuality?.Color.SecondaryHex,                                                                      "SecondaryHexColor"    , 7),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.ImageQuality?.Color.Saturation,                                                                        "Saturation"           , 2),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.ImageQuality?.Color.Red,                                                                               "Red"                  , 3),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.ImageQuality?.Color.Green,                                                                             "Green"                , 3),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.ImageQuality?.Color.Blue,                                                                              "Blue"                 , 3),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.ImageQuality?.Color.PrimaryInk,                                                                          "Ink"                  , 2),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.ImageQuality?.Color.PrimaryBlack,                                                                       "Black"                , 2),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.ImageQuality?.Color.PrimaryCyan,                                                                       "Cyan"                 , 2),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.ImageQuality?.Color.PrimaryMagenta,                                                                    "Magenta"              , 2),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.ImageQuality?.Color.PrimaryYellow,                                                                     "Yellow"               , 2),
                        new ExportField<Asset>(Group_Asset_MoreStats, asset => asset.ImageQuality?.Color.PrimaryName,                                                                       "ColorName"            , 7),

                        //RELEASES
                        new ExportField<Asset>(Group_Asset_Releases, asset => Vocabulary.Export_Released_None.Replace("<count>", asset.Group_Asset_Releases_Count().ToString()),                                                                                                                             "UnReleased"           , 7),
                           new ExportField<Asset>(Group_Asset_Releases, asset => asset.Group_Asset_Releases_Count().ToString(),                                                                                                                                                                             "NumOfReleases"     , 4),
                            new ExportField<Asset>(Group_Asset_Releases, asset => (asset.GetRelease(DB.Release)?.Property == Property.Contract) ? Vocabulary.Export_Released_Yes : Vocabulary.Export_Released_No,                                                                                        "ModelStatus"          , 7),
                            new ExportField<Asset>(Group_Asset_Releases, asset => (asset.GetRelease(DB.Release)?.Property == Property.Personal) ? Vocabulary.Export_Released_Yes : Vocabulary.Export_Released_No,                                                                                        "PropertyStatus"          , 7),
                            new ExportField<Asset>(Group_Asset_Releases, asset => (asset.GetRelease(DB.Release)?.Property == Property.Inferred) ? Vocabulary.Export_Released_Yes : Vocabulary.Export_Released_No,                                                                                        "InferredStatus"          , 7),

                            

                    //KEYWORDS
                    new ExportField<Asset>(Group_Asset_Keywords, asset => term_stringify(asset, asset.Keywords),                   "Keywords"               , 500)
                    };

                }

                return _AssetFields;
            }
        }

        /// <summary>
        /// Release columns, built lazily. The Path and FolderPath entries pass the header text as
        /// the value and a null header, unlike every other entry.
        /// </summary>
        protected List<ExportField<Release>> ReleaseFields
        {
            get
            {
                // Built on the first read only; later reads return the cached list.
                if (_ReleaseFields == null)
                {

                    _ReleaseFields = new()
                    {
                        //GENERAL
                        new ExportField<Release>(Group_Release_General, release => release.CreatedDate,                  "CreatedDate"          , 23),
                           new ExportField<Release>(Group_Release_General, release => FormatDate(release.CreatedDate),                  "CreatedDateString"          , 24),

                        new ExportField<Release>(Group_Release_General, release => release.ModelName,                    "ModelName"            , 50),
                        
                        new ExportField<Release>(Group_Release_General, release => release.CastResidence?.GetName(),    "CityOfResidence"      , 50),
                        new ExportField<Release>(Group_Release_General, release => release.CastResidence?.GetCountry().GetName(),    "CountryOfResidence"      , 50),
                        
                        new ExportField<Release>(Group_Release_General, release => release.CastTrace?.GetName(),        "CityOfBirth"          , 50),
                        new ExportField<Release>(Group_Release_General, release => release.CastTrace?.GetCountry().GetName(),        "CountryOfBirth"          , 50),
                        
                        new ExportField<Release>(Group_Release_General, release => release.CastGender,                   "Gender"               , 6),

                        new ExportField<Release>(Group_Release_General, release => Release_ComputeBirthDate(release),   "YearOfBirth"          , 10),


                        //PATHS
                        new ExportField<Release>(Group_Release_Paths, release => "Path"                                 , null),
                        new ExportField<Release>(Group_Release_Paths, release => "FolderPath"                           , null),

                    };

                }

                return _ReleaseFields;
            }
        }

        /// <summary>
        /// Batch columns, built lazily. The billing columns are tagged Group_Batch_General, so they
        /// cannot be switched off apart from the general columns. NumberOfAssets and
        /// GlobalPopularity always produce null.
        /// </summary>
        protected List<ExportField<Batch>> BatchFields
        {
            get
            {
                // Built on the first read only; later reads return the cached list.
                if (_BatchFields == null)
                {

                    _BatchFields = new()
                    {
                        //GENERAL
                        new ExportField<Batch>(Group_Batch_General, batch => batch.ID.ToString(), "BatchID", 36),
                        new ExportField<Batch>(Group_Batch_General, batch => batch.Name, "BatchName", 64),
                        new ExportField<Batch>(Group_Batch_General, batch => FormatDate(batch.CreatedDate),"CreateDate", 28),

                        new ExportField<Batch>(Group_Batch_General, batch => batch.OwnerID.ToString(),                  "OwnerID"              , 36),
                            new ExportField<Batch>(Group_Batch_General, batch => batch.Owner,           "OwnerName"            , 36),

                        //BILLING
                        new ExportField<Batch>(Group_Batch_General, batch => FormatDate(batch.TermsStartDate)                                     , "SubscriptionStartDate"      , 28),
                        new ExportField<Batch>(Group_Batch_General, batch => FormatDate(batch.TermsEndDate    )                                     , "SubscriptionEndDate"        , 28),
                        new ExportField<Batch>(Group_Batch_General, batch => batch.TermsName                                                           , "SubscriptionName"           , 48),
                        new ExportField<Batch>(Group_Batch_General, batch => batch.StatementCostFree?.ToString()                                       , "SubscriptionCostFree"       , 6),
                        new ExportField<Batch>(Group_Batch_General, batch => batch.StatementCostUses?.ToString()                                       , "SubscriptionCostUses"        , 6),
                        new ExportField<Batch>(Group_Batch_General, batch => batch.StatementCostOutliers?.ToString()                                   , "SubscriptionCostOutliers" , 6),
                        new ExportField<Batch>(Group_Batch_General, batch => FormatDollars(batch.StatementAmount)                                      , "Balance"                    , 6),

                        //PATHS
                        new ExportField<Batch>(Group_Batch_Paths, batch => "Path"                                       , null),
                        new ExportField<Batch>(Group_Batch_Paths, batch => "FolderPath"                                 , null),

                        //STATS
                        new ExportField<Batch>(Group_Batch_Stats, batch => null                              , "NumberOfAssets"     , 6),
                        
                        new ExportField<Batch>(Group_Batch_Stats, batch => FormatPercent(batch.GetPercentageSold()) , "PercentageSold"      , 7),

                        //STATS 2
                        new ExportField<Batch>(Group_Batch_MoreStats, batch => null,                        "GlobalPopularity"     , 8)

                    };

                }

                return _BatchFields;
            }
        }

        /// <summary>
        /// Term columns, built lazily. FirstAncestors skips blank names and joins at most 7 of
        /// them, and a null Ancestors list gives an empty string. FreeOfSynonyms divides by one
        /// plus the synonym count; for example, a ratio of 0.5 with 3 synonyms gives 50 / 4 = 12.5.
        /// </summary>
        protected List<ExportField<Term>> TermFields
        {
            get
            {
                // Built on the first read only; later reads return the cached list.
                if (_TermFields == null)
                {

                    _TermFields = new()
                    {
                        //GENERAL
                        new ExportField<Term>(Group_Term_General, term => term.ID.ToString(), "TermID", 36),
                        new ExportField<Term>(Group_Term_General, term => term.Name, "Term", 40),
                        new ExportField<Term>(Group_Term_General, term => FormatDate(term.CreatedDate),"CreatedOn", 28),

                        new ExportField<Term>(Group_Term_General, term => term.OwnerID.ToString(),                  "OwnerID"              , 36),
                            new ExportField<Term>(Group_Term_General, term => term.Owner,                               "OwnerName"            , 36),

                        new ExportField<Term>(Group_Term_General, term => string.Join(", ", (term.Ancestors ?? new List<string>()).Where(s => !string.IsNullOrWhiteSpace(s)).Take(7)),                       "FirstAncestors"       , 500),

                        new ExportField<Term>(Group_Term_General, term => term.SeedID.ToString(),                      "SeedID"               , 36),
                            new ExportField<Term>(Group_Term_General, term => term.Seed,                                          "Seed"                 , 64),

                        new ExportField<Term>(Group_Term_General, term => term.Option.ToString(),                                    "Option"              , 6),
                        

                        //STATS
                        new ExportField<Term>(Group_Term_Stats, term => null,                               "AssetCount_Narrow"    , 6),
                        new ExportField<Term>(Group_Term_Stats, term => null,                               "AssetCount_Wide"      , 6),

                        //STATS 2
                        new ExportField<Term>(Group_Term_MoreStats, term => null,                           "GlobalPopularity"     , 8),
                        new ExportField<Term>(Group_Term_MoreStats, term => term.GetRatio(WhichSynonyms.WithAndWithoutAliases, SearchLanguage.Account)*100,  "RatioOfPhotographers"      , 7),
                        new ExportField<Term>(Group_Term_MoreStats, term => term.GetDerivative<int?>("ProjectCount"),       "ProjectCount"         , 6),
                        new ExportField<Term>(Group_Term_MoreStats, term => term.GetDerivative<Guid?>("FirstProjectID"),    "FirstProjectID"       , 6),
                        new ExportField<Term>(Group_Term_MoreStats, term => term.GetConsensus(true, out _).ToString(), "StockStatusForCueCards"    , 9),
                        new ExportField<Term>(Group_Term_MoreStats, term => term.GetRatio(WhichSynonyms.WithAndWithoutAliases, SearchLanguage.Account)*100,  "FreeOfAliases"    , 6),
                        new ExportField<Term>(Group_Term_MoreStats, term => term.GetRatio(WhichSynonyms.WithAndWithoutAliases, Model.SearchLanguage())*100/(1+(term.OtherSynonyms?.Count??0)),  "FreeOfSynonyms"    , 6),
                    };

                }

                return _TermFields;
            }
        }

        /// <summary>
        /// Board columns, built lazily. The owner columns are exported under the Manager headers.
        /// </summary>
        protected List<ExportField<Board>> BoardFields
        {
            get
            {
                // Built on the first read only; later reads return the cached list.
                if (_BoardFields == null)
                {

                    _BoardFields = new()
                    {
                        //GENERAL
                        new ExportField<Board>(Group_Board_General, board => board.ID.ToString(), "BoardID", 36),
                        new ExportField<Board>(Group_Board_General, board => board.Name, "BoardName", 64),
                        new ExportField<Board>(Group_Board_General, board => FormatDate(board.CreatedDate),"CreateDate", 28),

                        new ExportField<Board>(Group_Board_General, board => board.OwnerID.ToString(),                  "ManagerID"              , 36),
                            new ExportField<Board>(Group_Board_General, board => board.Owner,                               "ManagerName"            , 36),

                        //STATS
                        new ExportField<Board>(Group_Board_Stats, board => null                              , "NumberOfAssets"     , 6),
                        new ExportField<Board>(Group_Board_Stats, board => null                              , "NumberOfSold"     , 6),
                        new ExportField<Board>(Group_Board_Stats, board => FormatPercent(board.GetPercentageSold()) , "PercentageSold"      , 7),

                        //STATS 2
                        new ExportField<Board>(Group_Board_MoreStats, board => null,                        "GlobalPopularity"     , 8)

                    };

                }

                return _BoardFields;
            }
        }

        /// <summary>
        /// Statement columns, built lazily. The count columns always produce null.
        /// </summary>
        protected List<ExportField<Statement>> StatementFields
        {
            get
            {
                // Built on the first read only; later reads return the cached list.
                if (_StatementFields == null)
                {

                    _StatementFields = new()
                    {
                        //GENERAL
                        new ExportField<Statement>(Group_Statement_General, statement => statement.ID.ToString(), "StatementID", 36),
                        new ExportField<Statement>(Group_Statement_General, statement => FormatDate(statement.CreatedDate),"CreateDate", 28),

                        new ExportField<Statement>(Group_Statement_General, statement => statement.OwnerID.ToString(),                  "OwnerID"              , 36),
                            new ExportField<Statement>(Group_Statement_General, statement => statement.Owner,                               "OwnerName"            , 36),

                        //STATS
                        new ExportField<Statement>(Group_Statement_Stats, statement => null                              , "NumberOfAssets"     , 6),
                        new ExportField<Statement>(Group_Statement_Stats, statement => null                              , "NumberOfSold"     , 6),
                        new ExportField<Statement>(Group_Statement_Stats, statement => FormatPercent(statement.GetPercentageSold()) , "PercentageSold"      , 7),

                        //STATS 2
                        new ExportField<Statement>(Group_Statement_MoreStats, statement => null,                        "GlobalPopularity"     , 8)

                    };

                }

                return _StatementFields;
            }
        }

        /// <summary>
        /// Sale columns, built lazily. Sale.Name is exported under the ProjectName header.
        /// </summary>
        protected List<ExportField<Sale>> SaleFields
        {
            get
            {
                // Built on the first read only; later reads return the cached list.
                if (_SaleFields == null)
                {

                    _SaleFields = new()
                    {
                        //GENERAL
                        new ExportField<Sale>(Group_Sale_General, sale => sale.ID.ToString(), "SaleID", 36),
                        new ExportField<Sale>(Group_Sale_General, sale => sale.Name, "ProjectName", 64),
                        new ExportField<Sale>(Group_Sale_General, sale => FormatDate(sale.CreatedDate),"CreateDate", 28),

                        new ExportField<Sale>(Group_Sale_General, sale => sale.OwnerID.ToString(),                  "OwnerID"              , 36),
                            new ExportField<Sale>(Group_Sale_General, sale => sale.Owner,                               "OwnerName"            , 36),

                        //PATHS
                        new ExportField<Sale>(Group_Sale_Paths, sale => "Path"                                       , null),
                        new ExportField<Sale>(Group_Sale_Paths, sale => "FolderPath"                                 , null),

                       
                    };

                }

                return _SaleFields;
            }
        }

        /// <summary>
        /// Review columns, built lazily.
        /// </summary>
        protected List<ExportField<Review>> ReviewFields
        {
            get
            {
                // Built on the first read only; later reads return the cached list.
                if (_ReviewFields == null)
                {

                    _ReviewFields = new()
                    {
                        //GENERAL
                        new ExportField<Review>(Group_Review_General, review => review.ID.ToString(), "ReviewID", 36),
                        new ExportField<Review>(Group_Review_General, review => FormatDate(review.CreatedDate),"CreateDate", 28),

                        new ExportField<Review>(Group_Review_General, review => review.OwnerID.ToString(),                  "OwnerID"              , 36),
                            new ExportField<Review>(Group_Review_General, review => review.Owner,                               "OwnerName"            , 36),

                        //PATHS
                        new ExportField<Review>(Group_Review_Paths, review => "Path"                                       , null),
                        new ExportField<Review>(Group_Review_Paths, review => "FolderPath"                                 , null),

                       
                    };

                }

                return _ReviewFields;
            }
        }

        /// <summary>
        /// History columns, built lazily. The item ID is exported under HistoryItemVersion.
        /// </summary>
        protected List<ExportField<HistoryItem>> HistoryFields
        {
            get
            {
                // Built on the first read only; later reads return the cached list.
                if (_HistoryFields == null)
                {

                    _HistoryFields = new()
                    {
                        //GENERAL
                        new ExportField<HistoryItem>(Group_History_General, historyItem => historyItem.ID.ToString(), "HistoryItemVersion", 36),
                        new ExportField<HistoryItem>(Group_History_General, historyItem => historyItem.ResourceID.ToString(), "ResourceID", 36),
                        new ExportField<HistoryItem>(Group_History_General, historyItem => historyItem.OwnerID.ToString(), "OwnerID", 36),
                        new ExportField<HistoryItem>(Group_History_General, historyItem => historyItem.TypeID.ToString(), "TypeID", 36),
                        new ExportField<HistoryItem>(Group_History_General, historyItem => historyItem.ActionType, "ActionType", 36),
                        new ExportField<HistoryItem>(Group_History_General, historyItem => historyItem.DaemonName, "DaemonName", 36),
                        new ExportField<HistoryItem>(Group_History_General, historyItem => historyItem.OldValue, "OldValue", 1000),
                        new ExportField<HistoryItem>(Group_History_General, historyItem => historyItem.NewValue, "NewValue", 1000)
                    };

                }

                return _HistoryFields;
            }
        }

        /// <summary>
        /// Activity columns, built lazily. They are tagged with the export bit
        /// Group_Activity_Export rather than a General group, and that bit lies outside
        /// Groups_default.
        /// </summary>
        protected List<ExportField<Activity>> ActivityFields
        {
            get
            {
                // Built on the first read only; later reads return the cached list.
                if (_ActivityFields == null)
                {

                    _ActivityFields = new()
                    {
                        //GENERAL
                        new ExportField<Activity>(Group_Activity_Export, a => a.ID.ToString(), "ActivityID", 36),
                        new ExportField<Activity>(Group_Activity_Export, a => a.Date.Convert(null,null, "yyyy-MM-dd HH:mm:ss"), "DateTime", 36),
                        new ExportField<Activity>(Group_Activity_Export, a => ExportValue.Construct(a.Type,"Activity", a.TypeID.ToString()), "Type", 24),
                        new ExportField<Activity>(Group_Activity_Export, a => ExportValue.Construct(a.Message,"Activity", a.MessageID.ToString()), "Message", 36),
                        new ExportField<Activity>(Group_Activity_Export, a => ExportValue.Construct(a.Actor,"Account", a.ActorID.ToString()), "Actor", 24),
                        new ExportField<Activity>(Group_Activity_Export, a => ExportValue.Construct(a.Resource,a.ResourceType, a.ResourceID.ToString()), "Resource", 36),
                        new ExportField<Activity>(Group_Activity_Export, a => a.ResourceName, "ResourceName", 64),
                        new ExportField<Activity>(Group_Activity_Export, a => ExportValue.Construct(a.Other,a.OtherType, a.OtherID.ToString()), "Other", 24),
                        new ExportField<Activity>(Group_Activity_Export, a => a.OtherName, "OtherName", 64),
                       
                    };

                }

                return _ActivityFields;
            }
        }

        /// <summary>
        /// Tab is used only for ExportFormat.Tab; every other format falls back to a comma.
        /// </summary>
        protected string Delimiter => ExportFormat == ExportFormat.Tab ? "\t" : ",";

    //GET-SET
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetGroupWanted(long group, bool value) { }

    //FILE
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void WriteExportFile(string path, ExportType type, IEnumerable<PersistableObject> items) { }
    }
}
