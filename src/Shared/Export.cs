/*
 * Writes catalogue objects to delimited text files, one column per ExportField whose group bit is
 * on in Groups. Each object type has its own column list, built on first use and then kept.
 * WriteExportFile picks the list and the rows for an ExportType. WriteRows then keeps the wanted
 * columns and passes each value through FormatValue and then Escape. ExportFormat sets both the
 * delimiter and the escaping rules, and the column values are computed while writing, so they
 * reflect App.CUR and the disk at that moment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;

namespace EldaTro.Shared
{
    /// <summary>
    /// Settings and cached column lists are instance fields, so separate Export objects keep their
    /// own Groups, format and lists.
    /// </summary>
    public class Export
    {
        //Fields
        protected List<ExportField<Asset>> _AssetFields;
        /// <summary>
        /// Each backing list stays null until its property is first read, which fills it once;
        /// _AssetFields works the same way.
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
        /// Each column-group constant is a single bit, so groups combine with | into Groups; bits 0
        /// to 29 pick groups of columns within the object types.
        /// </summary>
        public const long Group_Asset_Collections   =                             (1L << 1); //uint32

        public const long Group_Asset_Paths         =                             (1L << 2); //uint32
        public const long Group_Asset_Metrics       =                             (1L << 3); //uint32

        public const long Group_Asset_Video         =                             (1L << 4); //uint32
        /// <summary>
        /// Group_Asset_Iptc, Group_Asset_Stats and Group_Asset_MoreStats have no column in
        /// AssetFields, so turning them on adds nothing to an asset export.
        /// </summary>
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
        /// Bits 39 to 48 sit apart from the column groups, and in this file only
        /// Group_Activity_Export is used as a column group, for both Activity columns; switching
        /// any other of these bits changes no column here.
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
        /// Sets bits 0 through 39 (0xFF_FFFF_FFFF), covering column groups 0 to 29 and
        /// Group_Asset_Export but none of bits 40 to 48, so Activity columns stay out of an export
        /// until Group_Activity_Export is set.
        /// </summary>
        public const long   Groups_default = (1L << 40) - 1;

        //Properties
        protected List<ExportField<Asset>> AssetFields
        {
            // The lambdas are only stored here; WriteRows runs them once per row and column, so
            // App.CUR, Vocabulary and the file system are read at export time, and File.Exists is
            // checked again for FileModifyDate and Online on every asset.
            get
            {
                // Built on first read and kept; later changes to Groups need no rebuild, because
                // WriteRows filters by group each time it runs.
                if (_AssetFields == null)
                {

                    // List order is column order in the file. Path (General and Paths), Width and
                    // Height (General and Metrics) and FileFormat (General and Video) each occur
                    // in two groups, so with both groups wanted the name appears twice in the
                    // header line. BatchName and batch give the same text, found by scanning
                    // Batches.AsList for each asset. CreatedDate yields the raw value, which
                    // FormatValue writes in round-trip form, while CreatedDateString and
                    // FileModifyDate use yyyy:MM:dd HH:mm:ssK.
                    _AssetFields = new()
                    {
                        //GENERAL
                        new ExportField<Asset>(Group_Asset_General, asset => asset.ID,                                "AssetID"              , 36),
                        new ExportField<Asset>(Group_Asset_General, asset => Path.GetFileName(asset.FileOrigPath),    "BaseName"             , 124),

                        new ExportField<Asset>(Group_Asset_General, asset => asset.Format,                     "FileFormat"           , 20),
                        new ExportField<Asset>(Group_Asset_General, asset => asset.FileSize.FormattedFileSize(),    "FileSize"             , 20),
                       
                            new ExportField<Asset>(Group_Asset_General, asset => asset.ExifDateTimeOriginal,                 "CreatedDate"          , 19),
                            new ExportField<Asset>(Group_Asset_General, asset => asset.ExifDateTimeOriginal?.ToString("yyyy:MM:dd HH:mm:ssK"), "CreatedDateString"  , 25),


                        new ExportField<Asset>(Group_Asset_General, asset => Path.GetFileNameWithoutExtension(asset.FileOrigPath), "OnlyName"    , 120),
                        new ExportField<Asset>(Group_Asset_General, asset => Path.GetExtension(asset.FileOrigPath),               "FileExtension", 4),
                        
                            new ExportField<Asset>(Group_Asset_General, asset => asset.ImageWidth.ToString() + "x" + asset.ImageHeight.ToString(), "HxW", 9),

                        new ExportField<Asset>(Group_Asset_General, asset => File.Exists(asset.FileOrigPath) ? File.GetLastWriteTime(asset.FileOrigPath).ToString("yyyy:MM:dd HH:mm:ssK") : null , "FileModifyDate", 25),

                            new ExportField<Asset>(Group_Asset_General, asset => asset.ClipLength,                            "Length"               , 20)    ,
                            new ExportField<Asset>(Group_Asset_General, asset => asset.ImageWidth,                             "Width"                , 20)    ,
                            new ExportField<Asset>(Group_Asset_General, asset => asset.ImageHeight,                            "Height"               , 20)    ,

                        new ExportField<Asset>(Group_Asset_General, asset => asset.TermRefs != null && asset.TermRefs.Count > 0 ? asset.TermRefs.First().ToString() : null,          "TermID"               , 36),
                        new ExportField<Asset>(Group_Asset_General, asset => asset.Keywords != null && asset.Keywords.Count > 0 ? asset.Keywords.First() : null,          "Term"                 , 60),
                        new ExportField<Asset>(Group_Asset_General, asset => asset.Keywords != null ? string.Join(", ", asset.Keywords.Take(7)) : null, "FirstKeywords"        , 400),
                        new ExportField<Asset>(Group_Asset_General, asset => FormatDate(asset.AddedAt),                                                                               "CatalogDate"          , 28),
                        
                            //ALIAS OF ORIGINAL VALUE
                            new ExportField<Asset>(Group_Asset_General, asset => asset.Format,                                                                                     "AssetFormat"          , 20),

                        new ExportField<Asset>(Group_Asset_General, asset => File.Exists(asset.FileOrigPath) ? Vocabulary.Export_OnlineDiskFile_Online : Vocabulary.Export_OnlineDiskFile_Offline,      "Online"               , 1),
                        new ExportField<Asset>(Group_Asset_General, asset => asset.FileHash != null ? Vocabulary.Global_Yes : Vocabulary.Global_No,                                            "Checksum"             , 1),
                       
                            new ExportField<Asset>(Group_Asset_General, asset => asset.FileOrigPath,                                                                                                   "Path"                     , 2048),

                        //COLLECTIONS
                    new ExportField<Asset>(Group_Asset_Collections, asset => asset.BatchID,       "BatchID"               , 50),
                    new ExportField<Asset>(Group_Asset_Collections, asset => App.CUR.Batches.AsList.FirstOrDefault(b => b.ID == asset.BatchID)?.Name,     "BatchName"               , 50),

                        //Ancestor Labels
                        new ExportField<Asset>(Group_Asset_Collections, asset => App.CUR.Batches.AsList.FirstOrDefault(b => b.ID == asset.BatchID)?.Name,             "Batch".ToLower()       , 36),

                       
                        //PATHS
                        new ExportField<Asset>(Group_Asset_Paths, asset => asset.FileOrigPath,                                "Path"                 , 2048),

                        //METRICS
                        new ExportField<Asset>(Group_Asset_Metrics, asset => asset.ImageWidth,                             "Width"                , 11),
                        new ExportField<Asset>(Group_Asset_Metrics, asset => asset.ImageHeight,                            "Height"               , 11),

                            //DERIVATIVES
                            new ExportField<Asset>(Group_Asset_Metrics, asset => (long)asset.ImageWidth * asset.ImageHeight,                                                                                           "Pixels"               , 11),
                            new ExportField<Asset>(Group_Asset_Metrics, asset => Math.Round((long)asset.ImageWidth * asset.ImageHeight / 1_000_000.0, 1),                                             "MPixels"              , 5),

                       
                    new ExportField<Asset>(Group_Asset_Metrics, asset => asset.ImageHeight == 0 ? 0 : Math.Round((double)asset.ImageWidth / asset.ImageHeight, 8),                                   "Ratio"                , 11),
                    
                            new ExportField<Asset>(Group_Asset_Metrics, asset => asset.ImageOrientation,                              "Ratio.Orientation"    , 11),
                        

                        //VIDEO
                        new ExportField<Asset>(Group_Asset_Video, asset => asset.Format,                       "FileFormat"           , 20),

                        //RELEASES
                        new ExportField<Asset>(Group_Asset_Releases, asset => Vocabulary.Export_Released_None.Replace("<count>", (asset.ReleaseRefs?.Count ?? 0).ToString()),                                                                                                                             "UnReleased"           , 7),
                           new ExportField<Asset>(Group_Asset_Releases, asset => (asset.ReleaseRefs?.Count ?? 0).ToString(),                                                                                                                                                                             "NumOfReleases"     , 4),
                            new ExportField<Asset>(Group_Asset_Releases, asset => asset.ReleaseRefs?.Releases.Any(r => r?.Type == ReleaseType.Model) == true ? Vocabulary.Export_Released_Yes : Vocabulary.Export_Released_No,                                                                                        "ModelStatus"          , 7),
                            new ExportField<Asset>(Group_Asset_Releases, asset => asset.ReleaseRefs?.Releases.Any(r => r?.Type == ReleaseType.Property) == true ? Vocabulary.Export_Released_Yes : Vocabulary.Export_Released_No,                                                                                        "PropertyStatus"          , 7),

                            

                    //KEYWORDS
                    new ExportField<Asset>(Group_Asset_Keywords, asset => asset.Keywords?.ToString(),                   "Keywords"               , 500)
                    };

                }

                // For a 6000 by 4000 image: HxW is 6000x4000, Pixels is 24000000 from a 64-bit
                // product, MPixels is 24 and Ratio is 1.5. A height of 0 gives Ratio 0 instead of
                // dividing. FirstKeywords joins at most the first seven keywords with a comma and
                // space. ModelStatus and PropertyStatus compare with true, so a null ReleaseRefs
                // gives Export_Released_No.
                return _AssetFields;
            }
        }

        protected List<ExportField<Release>> ReleaseFields
        {
            get
            {
                if (_ReleaseFields == null)
                {

                    // CreatedDate and CreatedDateString both end up as round-trip text: the first
                    // as the raw value through FormatValue, the second through FormatDate.
                    // YearOfBirth is null, written as an empty cell, when BirthDate has no value.
                    _ReleaseFields = new()
                    {
                        //GENERAL
                        new ExportField<Release>(Group_Release_General, release => release.AddedAt,                  "CreatedDate"          , 23),
                           new ExportField<Release>(Group_Release_General, release => FormatDate(release.AddedAt),                  "CreatedDateString"          , 24),

                        new ExportField<Release>(Group_Release_General, release => release.Name,                    "ModelName"            , 50),
                        
                        new ExportField<Release>(Group_Release_General, release => release.Gender,                   "Gender"               , 6),

                        new ExportField<Release>(Group_Release_General, release => release.BirthDate?.Year,   "YearOfBirth"          , 10),


                        //PATHS
                        new ExportField<Release>(Group_Release_Paths, release => "Path"                                 , null),
                        new ExportField<Release>(Group_Release_Paths, release => "FolderPath"                           , null),

                    };

                }

                return _ReleaseFields;
            }
        }

        /// <summary>
        /// Batch columns, built lazily. NumberOfAssets and
        /// GlobalPopularity always produce null.
        /// </summary>
        protected List<ExportField<Batch>> BatchFields
        {
            get
            {
                if (_BatchFields == null)
                {

                    // CreateDate is already text from FormatDate, so a missing AddedAt gives an
                    // empty cell; PercentageSold writes STRStr as it stands.
                    _BatchFields = new()
                    {
                        //GENERAL
                        new ExportField<Batch>(Group_Batch_General, batch => batch.ID.ToString(), "BatchID", 36),
                        new ExportField<Batch>(Group_Batch_General, batch => batch.Name, "BatchName", 64),
                        new ExportField<Batch>(Group_Batch_General, batch => FormatDate(batch.AddedAt),"CreateDate", 28),

                        //PATHS
                        new ExportField<Batch>(Group_Batch_Paths, batch => "Path"                                       , null),
                        new ExportField<Batch>(Group_Batch_Paths, batch => "FolderPath"                                 , null),

                        //STATS
                        new ExportField<Batch>(Group_Batch_Stats, batch => null                              , "NumberOfAssets"     , 6),
                        
                        new ExportField<Batch>(Group_Batch_Stats, batch => batch.STRStr , "PercentageSold"      , 7),

                        //STATS 2
                        new ExportField<Batch>(Group_Batch_MoreStats, batch => null,                        "GlobalPopularity"     , 8)

                    };

                }

                return _BatchFields;
            }
        }

        /// <summary>
        /// Term columns, built lazily.
        /// </summary>
        protected List<ExportField<Term>> TermFields
        {
            get
            {
                if (_TermFields == null)
                {

                    // The three stats columns return null, so wanting Group_Term_Stats or
                    // Group_Term_MoreStats only adds headers over empty cells.
                    _TermFields = new()
                    {
                        //GENERAL
                        new ExportField<Term>(Group_Term_General, term => term.ID.ToString(), "TermID", 36),
                        new ExportField<Term>(Group_Term_General, term => term.Text, "Term", 40),

                        //STATS
                        new ExportField<Term>(Group_Term_Stats, term => null,                               "AssetCount_Narrow"    , 6),
                        new ExportField<Term>(Group_Term_Stats, term => null,                               "AssetCount_Wide"      , 6),

                        //STATS 2
                        new ExportField<Term>(Group_Term_MoreStats, term => null,                           "GlobalPopularity"     , 8),
                    };

                }

                return _TermFields;
            }
        }

        /// <summary>
        /// Board columns, built lazily.
        /// </summary>
        protected List<ExportField<Board>> BoardFields
        {
            get
            {
                if (_BoardFields == null)
                {

                    // Of the Stats and MoreStats columns only PercentageSold, taken from STRStr,
                    // carries a value; NumberOfAssets, NumberOfSold and GlobalPopularity are
                    // always empty cells.
                    _BoardFields = new()
                    {
                        //GENERAL
                        new ExportField<Board>(Group_Board_General, board => board.ID.ToString(), "BoardID", 36),
                        new ExportField<Board>(Group_Board_General, board => board.Name, "BoardName", 64),
                        new ExportField<Board>(Group_Board_General, board => FormatDate(board.AddedAt),"CreateDate", 28),

                        //STATS
                        new ExportField<Board>(Group_Board_Stats, board => null                              , "NumberOfAssets"     , 6),
                        new ExportField<Board>(Group_Board_Stats, board => null                              , "NumberOfSold"     , 6),
                        new ExportField<Board>(Group_Board_Stats, board => board.STRStr , "PercentageSold"      , 7),

                        //STATS 2
                        new ExportField<Board>(Group_Board_MoreStats, board => null,                        "GlobalPopularity"     , 8)

                    };

                }

                return _BoardFields;
            }
        }

        protected List<ExportField<Statement>> StatementFields
        {
            get
            {
                if (_StatementFields == null)
                {

                    // Only StatementID and CreateDate carry values; every Stats and MoreStats
                    // column returns null and is written as an empty cell.
                    _StatementFields = new()
                    {
                        //GENERAL
                        new ExportField<Statement>(Group_Statement_General, statement => statement.ID.ToString(), "StatementID", 36),
                        new ExportField<Statement>(Group_Statement_General, statement => FormatDate(statement.AddedAt),"CreateDate", 28),

                        //STATS
                        new ExportField<Statement>(Group_Statement_Stats, statement => null                              , "NumberOfAssets"     , 6),
                        new ExportField<Statement>(Group_Statement_Stats, statement => null                              , "NumberOfSold"     , 6),

                        //STATS 2
                        new ExportField<Statement>(Group_Statement_MoreStats, statement => null,                        "GlobalPopularity"     , 8)

                    };

                }

                return _StatementFields;
            }
        }

        /// <summary>
        /// Sale columns, built lazily.
        /// </summary>
        protected List<ExportField<Sale>> SaleFields
        {
            get
            {
                if (_SaleFields == null)
                {

                    // CreateDate here comes from SalesDate, not AddedAt, and is formatted by
                    // FormatDate.
                    _SaleFields = new()
                    {
                        //GENERAL
                        new ExportField<Sale>(Group_Sale_General, sale => sale.ID.ToString(), "SaleID", 36),
                        new ExportField<Sale>(Group_Sale_General, sale => FormatDate(sale.SalesDate),"CreateDate", 28),

                        //PATHS
                        new ExportField<Sale>(Group_Sale_Paths, sale => "Path"                                       , null),
                        new ExportField<Sale>(Group_Sale_Paths, sale => "FolderPath"                                 , null),

                       
                    };

                }

                return _SaleFields;
            }
        }

        protected List<ExportField<Review>> ReviewFields
        {
            get
            {
                if (_ReviewFields == null)
                {

                    // ReviewID is the only column here that reads a field of the review.
                    _ReviewFields = new()
                    {
                        //GENERAL
                        new ExportField<Review>(Group_Review_General, review => review.ID.ToString(), "ReviewID", 36),

                        //PATHS
                        new ExportField<Review>(Group_Review_Paths, review => "Path"                                       , null),
                        new ExportField<Review>(Group_Review_Paths, review => "FolderPath"                                 , null),

                       
                    };

                }

                return _ReviewFields;
            }
        }

        /// <summary>
        /// History columns, built lazily. The sequence number is exported under HistoryItemVersion.
        /// </summary>
        protected List<ExportField<HistoryItem>> HistoryFields
        {
            get
            {
                if (_HistoryFields == null)
                {

                    // TypeID casts the Type enum to int, so the number is written rather than the
                    // name: a Type whose value is 2 gives 2. ActionType passes Action to
                    // FormatValue unchanged.
                    _HistoryFields = new()
                    {
                        //GENERAL
                        new ExportField<HistoryItem>(Group_History_General, historyItem => historyItem.SequenceNr.ToString(), "HistoryItemVersion", 36),
                        new ExportField<HistoryItem>(Group_History_General, historyItem => ((int)historyItem.Type).ToString(), "TypeID", 36),
                        new ExportField<HistoryItem>(Group_History_General, historyItem => historyItem.Action, "ActionType", 36),
                    };

                }

                return _HistoryFields;
            }
        }

        protected List<ExportField<Activity>> ActivityFields
        {
            get
            {
                if (_ActivityFields == null)
                {

                    // Both columns belong to Group_Activity_Export, bit 48, which Groups_default
                    // leaves off, so they are written only after
                    // SetGroupWanted(Group_Activity_Export, true). DateTime uses dashes and no
                    // offset, unlike the asset date columns.
                    _ActivityFields = new()
                    {
                        //GENERAL
                        new ExportField<Activity>(Group_Activity_Export, a => a.ID.ToString(), "ActivityID", 36),
                        new ExportField<Activity>(Group_Activity_Export, a => a.Date.ToString("yyyy-MM-dd HH:mm:ss"), "DateTime", 36),
                       
                    };

                }

                return _ActivityFields;
            }
        }

        /// <summary>
        /// Tab is used only for ExportFormat.tsv; every other format falls back to a comma.
        /// </summary>
        protected string Delimiter => ExportFormat == ExportFormat.tsv ? "\t" : ",";

        /// <summary>
        /// Dates are written in the round-trip ISO 8601 form; a missing date gives null.
        /// </summary>
        protected static string FormatDate(DateTime? date) => date?.ToString("o");

    //GET-SET
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetGroupWanted(long group, bool value)
        {
            // group may carry several bits, and all of them are set or cleared together. For
            // example, Group_Term_Stats | Group_Term_MoreStats with false clears bits 17 and 18
            // and leaves every other bit as it was.
            Groups = value ? Groups | group : Groups & ~group;
        }

        /// <summary>
        /// Whether any of the group's bits is set in Groups.
        /// </summary>
        public bool IsGroupWanted(long group) => (Groups & group) != 0;

        /// <summary>
        /// A new export with every column group on, written as CSV.
        /// </summary>
        public Export()
        {
            Groups = Groups_default;
            // Csv selects the comma delimiter and the quoting rules in Escape.
            ExportFormat = ExportFormat.csv;
        }

    //FILE
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void WriteExportFile(string path, ExportType type, IEnumerable<PersistableObject> items)
        {
            // Null items stand for every item of the type in the catalogue.
            App app = App.CUR;
            // An ExportType without a case here writes nothing and creates no file.
            switch (type)
            {
                // With items given, Rows keeps only the Asset objects among them and skips the
                // rest silently. With items null it takes the catalogue list, or nothing when
                // App.CUR is null, which still creates a file holding only the header line.
                case ExportType.Asset: WriteRows(path, AssetFields, Rows(items, app?.Assets)); break;
                case ExportType.Release: WriteRows(path, ReleaseFields, Rows(items, app?.Releases)); break;
                case ExportType.Batch: WriteRows(path, BatchFields, Rows(items, app?.Batches)); break;
                case ExportType.Term: WriteRows(path, TermFields, Rows(items, app?.Terms)); break;
                case ExportType.Board: WriteRows(path, BoardFields, Rows(items, app?.Boards)); break;
                case ExportType.Statement: WriteRows(path, StatementFields, Rows(items, app?.Statements)); break;
                // The Statement filter applies only to the catalogue list; sales passed in items
                // are written even without a Statement.
                case ExportType.Sale: WriteRows(path, SaleFields, Rows(items, app?.Sales?.Where(sale => sale.Statement != null))); break;
                case ExportType.Review: WriteRows(path, ReviewFields, Rows(items, app?.Reviews)); break;
                case ExportType.Activity: WriteRows(path, ActivityFields, Rows(items, app?.Activities)); break;
                // History items are not catalogue objects: the whole history is written.
                case ExportType.History: WriteRows(path, HistoryFields, (IEnumerable<HistoryItem>)app?.History ?? new List<HistoryItem>()); break;
            }
        }

        /// <summary>
        /// The given items of type T, or all of the catalogue's when none are given.
        /// </summary>
        static IEnumerable<T> Rows<T>(IEnumerable<PersistableObject> items, IEnumerable<T> all) where T : class
            => items != null ? items.OfType<T>() : all ?? Enumerable.Empty<T>();

        /// <summary>
        /// Writes a header line of the wanted columns, then one line per row. Columns without a
        /// header name no catalogue field and are left out.
        /// </summary>
        void WriteRows<T>(string path, List<ExportField<T>> fields, IEnumerable<T> rows) where T : class
        {
            // A column is kept when any bit of its group is set in Groups and its Header is not
            // null, and the choice is made once per call. With no columns left the file gets an
            // empty header line and one empty line per row.
            var columns = fields.Where(f => f.Header != null && IsGroupWanted(f.Group)).ToList();
            // append false replaces any existing file, and UTF8Encoding(false) writes no
            // byte-order mark. The using declaration flushes and closes the file on return, also
            // when a value lambda throws, which leaves the lines written so far.
            using var writer = new StreamWriter(path, false, new System.Text.UTF8Encoding(false));
            // Headers pass through Escape too, and each line ends with CRLF on every platform.
            writer.Write(string.Join(Delimiter, columns.Select(c => Escape(c.Header, ExportFormat))) + "\r\n");
            // rows is enumerated only here, so a deferred query such as the Sale filter runs while
            // the file is open.
            foreach (T row in rows)
                writer.Write(string.Join(Delimiter, columns.Select(c => Escape(FormatValue(c.Value(row)), ExportFormat))) + "\r\n");
        }

        /// <summary>
        /// A value as text: dates in the round-trip form, numbers in the invariant culture.
        /// </summary>
        static string FormatValue(object value) => value switch
        {
            null => "",
            DateTime date => date.ToString("o"),
            IFormattable formattable => formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };

        /// <summary>
        /// One field as the format writes it. CSV quotes a field that holds a comma, a quote or a
        /// line break, doubling its quotes; TSV has no quoting, so tabs and line breaks become
        /// spaces.
        /// </summary>
        public static string Escape(string text, ExportFormat format)
        {
            // A null field becomes empty text in both formats, so the Replace calls below never
            // see null.
            text ??= "";
            // TSV: CRLF is replaced first so that it becomes one space, not two; a, CR, LF, b
            // gives a b. Quotes are left as they are.
            if (format == ExportFormat.tsv)
                return text.Replace("\r\n", " ").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
            // CSV: text with no comma, quote, CR or LF is written bare; tabs and surrounding
            // spaces need no quotes.
            if (text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
                return text;
            // Inner quotes are doubled and the whole field is wrapped, so say "hi", ok becomes
            // "say ""hi"", ok".
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
