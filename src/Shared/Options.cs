/*
 * Keeps the program's settings as one persistable record: list-filter bitmasks, paste and import
 * choices, splitter positions, window metrics, languages, the active account folder, and two
 * 64-bit words of feature switches. Each group of related switches lives in a single int or long.
 * The boolean properties and the Set…Flag methods read or change bits of it with AND, OR and
 * AND-NOT. The constructor and Reset fill in defaults. PersistData first lets StoringUponExit
 * subscribers run, then writes the fields in a fixed sequence between label 1 and label 2;
 * UnpersistData must read that sequence back in the same order and then repairs the view sections.
 * Mappings, RuntimeItems and the preview fields are not part of the record, and the Map…
 * properties only read through to Mappings.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace EldaTro.Shared
{
     /// <summary>
     /// Supplies the overrides its PersistableRootObject base declares: PersistData, UnpersistData,
     /// PersistID, NameForFile, PathForFile and SuggestedRecordBufferSize. Everything else here is
     /// state and bit helpers built on the fields below.
     /// </summary>
     public class Options : PersistableRootObject
     {
          /// <summary>
          /// This is the version last recorded in the settings. UpdateSoftVersion replaces it with
          /// the running version, Env.SoftVersion.
          /// </summary>
          public Version LastSoftVersionInSettings;
          
          // Client-Managed Settings
          //============================
          
          public bool LicenseAgreeRequired;
          
          // MiscFlags
          private        const int MiscFlag_SubmitAfterUpload              = 1;
          /// <summary>
          /// These MiscFlag constants are private. Code outside Options changes the bits through
          /// the boolean properties below or by passing raw values to SetMiscFlag.
          /// </summary>
          private        const int MiscFlag_DarkTheme                      = 2;
          private        const int MiscFlag_HideAssetsWindowReleases       = 4;
          private        const int MiscFlag_DontMakeNewBatchActive         = 8;
          private        const int MiscFlag_ShowAccountSelectAtStartup     = 16;
          /// <summary>
          /// Only SubmitAfterUpload starts on, so MiscFlags_Default is 1. With bit 8 clear,
          /// MakeNewBatchActive counts as true. A fresh MiscFlags therefore means: submit after
          /// upload, DarkTheme false, HideAssetsWindowReleases false, new batches made active and
          /// ShowAccountSelectAtStartup false.
          /// </summary>
          private        const int MiscFlags_Default                       = MiscFlag_SubmitAfterUpload;

          /// <summary>
          /// Every list-filter group gives distinct powers of two for one int field, so any mix of
          /// statuses or types can be stored at once and each bit is tested or changed on its own.
          /// </summary>
          public        const int BatchListStatusFlag_ToEdit               = 1;
          public        const int BatchListStatusFlag_ToUpload             = 2;
          public        const int BatchListStatusFlag_Pending              = 4;
          public        const int BatchListStatusFlag_Closed               = 8;
          public        const int BatchListStatusFlag_NeedsRevision        = 16;
          /// <summary>
          /// 0x7fffffff sets all 31 bits below the sign bit. Every bit in this group starts set,
          /// and so would any bit up to 2^30 added to the group later. Every list default except
          /// the asset status one uses this same value.
          /// </summary>
          public        const int BatchListStatusFlags_Default              = 0x7fffffff;

          public        const int BatchListTypeFlag_CreativeImage          = 1;
          public        const int BatchListTypeFlag_CreativeIllustration   = 2;
          public        const int BatchListTypeFlag_CreativeVideo          = 4;
          public        const int BatchListTypeFlag_EditorialImage         = 8;
          public        const int BatchListTypeFlag_EditorialVideo         = 16;
          public        const int BatchListTypeFlags_Default               = 0x7fffffff;

          public        const int BoardListTypeFlag_Owned                  = 1;
          public        const int BoardListTypeFlag_Shared                 = 2;
          public        const int BoardListTypeFlags_Default               = 0x7fffffff;

          public        const int AssetListStatusFlag_ToEdit               = 1;
          public        const int AssetListStatusFlag_ToUpload             = 2;
          public        const int AssetListStatusFlag_Waiting              = 4;
          public        const int AssetListStatusFlag_Active               = 8;
          public        const int AssetListStatusFlag_Inactive             = 16;
          /// <summary>
          /// XOR with the Inactive bit clears just that bit: 0x7fffffff ^ 16 = 0x7fffffef. ToEdit,
          /// ToUpload, Waiting and Active (1, 2, 4, 8) start set and Inactive starts clear. Among
          /// the list defaults, this is the only one that leaves a bit clear.
          /// </summary>
          public        const int AssetListStatusFlags_Default             = 0x7fffffff ^ AssetListStatusFlag_Inactive;

          public        const int AssetListTypeFlag_CreativeImage          = 1;
          public        const int AssetListTypeFlag_CreativeIllustration   = 2;
          public        const int AssetListTypeFlag_CreativeVideo          = 4;
          public        const int AssetListTypeFlag_EditorialImage         = 8;
          public        const int AssetListTypeFlag_EditorialVideo         = 16;
          public        const int AssetListTypeFlags_Default               = 0x7fffffff;

          public        const int ReleaseListTypeFlag_Model                = 1;
          public        const int ReleaseListTypeFlag_Property             = 2;
          public        const int ReleaseListTypeFlags_Default             = 0x7fffffff;

          public        const int ReviewListTypeFlag_Approved              = 1;
          public        const int ReviewListTypeFlag_Revise                = 2;
          public        const int ReviewListTypeFlag_Review                = 4;
          public        const int ReviewListTypeFlag_Rejected              = 8;
          public        const int ReviewListTypeFlags_Default              = 0x7fffffff;

          public        const int BriefListStatusFlag_Expected              = 1;
          public        const int BriefListStatusFlag_Active                = 2;
          public        const int BriefListStatusFlag_Closed                = 4;
          public        const int BriefListStatusFlags_Default              = 0x7fffffff;
             
          public        const int BriefListTypeFlag_Creative                = 1;
          public        const int BriefListTypeFlag_CustomContent           = 2;
          public        const int BriefListTypeFlags_Default                = 0x7fffffff;

          public        const int BriefListMediaTypeFlag_Image              = 1;
          public        const int BriefListMediaTypeFlag_Video              = 2;
          public        const int BriefListMediaTypeFlag_Illustration       = 4;
          public        const int BriefListMediaTypeFlags_Default           = 0x7fffffff;

          public        const int StatementListTypeFlag_Regular             = 1;
          public        const int StatementListTypeFlag_Connect             = 2;
          public        const int StatementListTypeFlags_Default           = 0x7fffffff;

          public        const int SaleListTypeFlag_Regular                  = 1;
          public        const int SaleListTypeFlag_Connect                  = 2;
          public        const int SaleListTypeFlags_Default                = 0x7fffffff;

          public        const int SaleListFileTypeFlag_CreativeImage        = 1;
          public        const int SaleListFileTypeFlag_CreativeIllustration = 2;
          public        const int SaleListFileTypeFlag_CreativeVideo        = 4;
          public        const int SaleListFileTypeFlag_EditorialImage       = 8;
          public        const int SaleListFileTypeFlags_Default            = 0x7fffffff;

          public        const int HistoryListTypeFlag_AddAssets             = 1;
          public        const int HistoryListTypeFlag_AddReleases           = 2;
          public        const int HistoryListTypeFlag_Upload                = 4;
          public        const int HistoryListTypeFlag_Sync                  = 8;
          public        const int HistoryListTypeFlags_Default             = 0x7fffffff;

          public        const int TermListTypeFlag_CV                       = 1;
          public        const int TermListTypeFlag_CT                       = 2;
          public        const int TermListTypeFlags_Default                 = 0x7fffffff;

          public        const int SaleListAssetTypeFlag_CreativeImage       = 1;
          public        const int SaleListAssetTypeFlag_CreativeIllustration = 2;
          public        const int SaleListAssetTypeFlag_CreativeVideo       = 4;
          public        const int SaleListAssetTypeFlag_EditorialImage      = 8;
          public        const int SaleListAssetTypeFlag_EditorialVideo      = 16;
          public        const int SaleListAssetTypeFlags_Default            = 0x7fffffff;

          // Variables
          public        long TargetedFlags0;
          /// <summary>
          /// Holds the TargetedFlag1_ bits. The only bit defined for it is UseFIRForBriefs, which
          /// the property of the same name reads. Reset sets this word to 0.
          /// </summary>
          public        long TargetedFlags1;
          /// <summary>
          /// Packs the five MiscFlag_ bits behind SubmitAfterUpload, DarkTheme,
          /// HideAssetsWindowReleases, MakeNewBatchActive and ShowAccountSelectAtStartup. Because
          /// they share one int, Reset or a load changes all five together.
          /// </summary>
          public        int MiscFlags;

          /// <summary>
          /// One int per list filter. Each starts at its _Default in Reset and is changed by the
          /// matching Set…Flag method. PersistData and UnpersistData save and load them in the
          /// order declared here.
          /// </summary>
          public        int BatchListStatusFlags;
          public        int BatchListTypeFlags;
          public        int BoardListTypeFlags;
          public        int AssetListStatusFlags;
          public        int AssetListTypeFlags;
          public        int ReleaseListTypeFlags;
          public        int ReviewListTypeFlags;
          public        int BriefListStatusFlags;
          public        int BriefListTypeFlags;
          public        int BriefListMediaTypeFlags;
          public        int StatementListTypeFlags;
          public        int SaleListTypeFlags;
          public        int SaleListFileTypeFlags;
          public        int HistoryListTypeFlags;
          public        int TermListTypeFlags;
          public        int SaleListAssetTypeFlags;
          /// <summary>
          /// Reset never sets PasteFlags or ImportFlags. Only the constructor gives them their
          /// defaults, so a Reset keeps the current paste and import choices.
          /// </summary>
          public        int PasteFlags;
          public        int ImportFlags;
          
          /// <summary>
          /// Each TargetedFlag0_ constant is one bit of TargetedFlags0, and the boolean property of
          /// matching name returns true when that bit is set. A flag is on by default only if it
          /// appears in TargetedFlags0_Default.
          /// </summary>
          public        const long TargetedFlag0_EnforceIllustrationRegion       =           0x0000000000000001;     // 1.4.5 to ???
          public        const long TargetedFlag0_SkipPortfolioImport             =           0x0000000000000002;     // 1.3.1 to ???
          public        const long TargetedFlag0_SkipStatementDownload           =           0x0000000000000004;     // 1.4.3 to ??? stops automatic downloading of statements @ 19th of month
          public        const long TargetedFlag0_SkipUserDataRefresh             =           0x0000000000000008;     // 1.4.3 to ??? stops updating of profile name and description @ login fetchUserProfile, exhibition units data
          public        const long TargetedFlag0_EnableHttpErrorReporting        =           0x0000000000000010;     // 1.4.5 to ???
          public        const long TargetedFlag0_EnforcePortfolioArtistCheck     =           0x0000000000000020;     // 1.4.5 to ???
          public        const long TargetedFlag0_SkipRecentActivityFetch         =           0x0000000000000040;     // 1.4.6 to ???
          public        const long TargetedFlag0_SkipAWSReleaseProxy             =           0x0000000000000080;     // 1.4.7 to ???
          public        const long TargetedFlag0_AutoFetchOnTick                 =           0x0000000000000100;     // 1.4.7 to ???
          public        const long TargetedFlag0_AllowAWSAssetProxy              =           0x0000000000000200;     // 1.4.9
          public        const long TargetedFlag0_LoadStatScriptsInline           =           0x0000000000000400;     // 2.0.4
          public        const long TargetedFlag0_SkipImportV2Dates               =           0x0000000000000800;     // 2.0.7
          public        const long TargetedFlag0_Skip4000PlusLogEvents           =           0x0000000000001000;     // 2.2.7
          public        const long TargetedFlag0_SkipStatementOn20thCheck        =           0x0000000000002000;     // 2.2.7
          public        const long TargetedFlag0_ForceStatementDownload          =           0x0000000000004000;     // 2.2.7
          public        const long TargetedFlag0_SkipBatchCleanBeforeUpload      =           0x0000000000008000;     // 2.2.7
          public        const long TargetedFlag0_ClearLocalAssetTermsAtSync      =           0x0000000000010000;     // 2.2.7
          public        const long TargetedFlag0_SkipGetProfileYTDCounts         =           0x0000000000020000;     // 2.2.7
          public        const long TargetedFlag0_SendHTTPExpect100Header         =           0x0000000000040000;     // 2.2.7
          public        const long TargetedFlag0_UseTCPNagleAlgorithm            =           0x0000000000080000;     // 2.2.7
          public        const long TargetedFlag0_SkipManageSoftUpdates           =           0x0000000000100000;     // 2.2.7
          public        const long TargetedFlag0_RepPLen                         =           0x0000000000200000;     // 2.2.7
          public        const long TargetedFlag0_SkipBoardImport                 =           0x0000000000400000;     // 2.2.8
          public        const long TargetedFlag0_IncludeConnectsForGlobalChart   =           0x0000000000800000;     // 2.2.8
          public        const long TargetedFlag0_IncludeConnectsForSideChart     =           0x0000000001000000;     // 2.2.8
          public        const long TargetedFlag0_AllowKeywordAPIFallback         =           0x0000000002000000;     // 2.2.8
          public        const long TargetedFlag0_ForbidCandidateTerms            =           0x0000000004000000;     // 2.2.8
          public        const long TargetedFlag0_OnlyCountCVTerms                =           0x0000000008000000;     // 2.2.8
          public        const long TargetedFlag0_OnlySendCVTerms                 =           0x0000000010000000;     // 2.2.9
          public        const long TargetedFlag0_HideYTDDownloadCharts           =           0x0000000020000000;     // 2.2.8
          public        const long TargetedFlag0_SkipAssetDedup                  =           0x0000000040000000;     // 2.2.8
          public        const long TargetedFlag0_SkipBrowserDPIAwareSetting      =           0x0000000080000000;     // 2.2.8
          public        const long TargetedFlag0_LogThumbDownloadErrors          =           0x0000000100000000;     // 2.2.8
          public        const long TargetedFlag0_LogSubmitKeywordCheck           =           0x0000000200000000;     // 2.2.8
          public        const long TargetedFlag0_SkipKeywordSuggestValidation    =           0x0000000400000000;     // 2.2.8
          public        const long TargetedFlag0_SkipStartupMacro                =           0x0000000800000000;     // 2.2.8
          public        const long TargetedFlag0_UseBlobBackupDomain             =           0x0000001000000000;     // 2.2.8
          public        const long TargetedFlag0_DisableBatchUpdates             =           0x0000002000000000;     // 2.2.8
          public        const long TargetedFlag0_EnableBoardsFromNonDomain       =           0x0000004000000000;     // 2.2.8
          public        const long TargetedFlag0_ForceSequentialFileUpload       =           0x0000008000000000;     // 2.2.8
          public        const long TargetedFlag0_ForceSequentialChunkUpload      =           0x0000010000000000;     // 2.2.8
          public        const long TargetedFlag0_RefetchThumbsWithoutWatermark   =           0x0000020000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipAssetDedup2                 =           0x0000040000000000;     // 2.2.9
          public        const long TargetedFlag0_LogUnknownFieldRestrictions     =           0x0000080000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipVisualSuggestionPrefetch    =           0x0000100000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipSendMissingTermData         =           0x0000200000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipShowMoreForKeywords         =           0x0000400000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipReportMissingInSearchIndex  =           0x0000800000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipLogReleasesAtSync           =           0x0001000000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipBriefSync                   =           0x0002000000000000;     // 2.2.9
          public        const long TargetedFlag0_ForceCustomBriefUpdate          =           0x0004000000000000;     // 2.2.9
          public        const long TargetedFlag0_ForceCreativeBriefUpdate        =           0x0008000000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipAutoEventIDAssign           =           0x0010000000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipAutoEventIDUpdate           =           0x0020000000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipAutoKeywordAddFromBrief     =           0x0040000000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipAutoEditorialCountryState   =           0x0080000000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipAutoNomination              =           0x0100000000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipLoginDelay                  =           0x0200000000000000;     // 2.2.9
          public        const long TargetedFlag0_UseApiInsteadOfWwwUriForLogin   =           0x0400000000000000;     // 2.2.9
          public        const long TargetedFlag0_EnableEnhancedReleases          =           0x0800000000000000;     // 2.2.9
          public        const long TargetedFlag0_SkipGetRewards                  =           0x1000000000000000;     // 2.2.9
          public        const long TargetedFlag0_UseEspAuthFlowV2                =           0x2000000000000000;     // 2.2.9
          public        const long TargetedFlag0_DetailedFetchPortfolioLogging   =           0x4000000000000000;     // 2.2.9
          /// <summary>
          /// Six bits start on: 0x10 | 0x100 | 0x2000000 | 0x40000000 | 0x8000000000 |
          /// 0x10000000000 = 0x0000018042000110. After Reset, EnableHttpErrorReporting,
          /// AutoFetchOnTick, UseKeywordAPIFallback, SkipAssetDedup, ForceSequentialFileUpload and
          /// ForceSequentialChunkUpload read true, and every other TargetedFlags0 getter reads
          /// false.
          /// </summary>
          public        const long TargetedFlags0_Default                        = TargetedFlag0_EnableHttpErrorReporting | TargetedFlag0_AutoFetchOnTick | TargetedFlag0_AllowKeywordAPIFallback | TargetedFlag0_SkipAssetDedup | TargetedFlag0_ForceSequentialFileUpload | TargetedFlag0_ForceSequentialChunkUpload;

          // Should always end on the least-significant end of 0, but never use the most-significant number in 0 (it's signed)
          
          public        const long TargetedFlags1_Default                        = 0;
          
          /// <summary>
          /// TargetedFlags1_Default is 0, so this bit is clear after Reset and UseFIRForBriefs
          /// reads false until a loaded TargetedFlags1 has bit 1 set.
          /// </summary>
          public        const long TargetedFlag1_UseFIRForBriefs                 =           0x0000000000000001;     // 2.2.9 => FIR-1155

          /// <summary>
          /// Paste choices are single bits from 1 up to 262144 (2^18), so any mix fits in
          /// PasteFlags. SetPasteFlag changes one or more of them at a time.
          /// </summary>
          public        const int PasteFlag_Title                  = 1;
          public        const int PasteFlag_Description            = 2;
          public        const int PasteFlag_Keywords               = 4;
          public        const int PasteFlag_Releases               = 8;
          public        const int PasteFlag_ClearKeywords          = 16;
          public        const int PasteFlag_ClearReleases          = 32;
          public        const int PasteFlag_ClearDescription       = 64;
          public        const int PasteFlag_ShootCountry           = 128;
          public        const int PasteFlag_ShootDate              = 256;
          public        const int PasteFlag_Nomination             = 512;
          public        const int PasteFlag_EventID                = 1024;
          public        const int PasteFlag_ContentWarning         = 2048;
          public        const int PasteFlag_ClearContentWarning    = 4096;
          public        const int PasteFlag_Color                  = 8192;
          public        const int PasteFlag_Copyright              = 16384;
          public        const int PasteFlag_ProvinceState          = 32768;
          public        const int PasteFlag_City                   = 65536;
          public        const int PasteFlag_Category               = 131072;
          public        const int PasteFlag_ShotSpeed              = 262144;
          /// <summary>
          /// 1 | 2 | 4 | 8 = 15. Title, description, keywords and releases start set; every Clear…
          /// bit and every later field bit starts clear.
          /// </summary>
          public        const int PasteFlags_Default               = PasteFlag_Title | PasteFlag_Description | PasteFlag_Keywords | PasteFlag_Releases;

          public        const int ImportFlag_TruncateTitle         = 1;
          /// <summary>
          /// ImportFlags_Default is 1, so TruncateTitle starts set and no other import bit exists
          /// to set.
          /// </summary>
          public        const int ImportFlags_Default              = ImportFlag_TruncateTitle;
          
          /// <summary>
          /// Backing delegate for StoringUponExit. The explicit add and remove accessors change it,
          /// and RequestStoringUponExit invokes it. It stays null while no handler is attached.
          /// </summary>
          private       Options.StoringUponExitHandler storingUponExit;
          public        delegate void StoringUponExitHandler();
          public           event StoringUponExitHandler StoringUponExit
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               add
               {
                    // Delegate += builds a new combined delegate. Adding the same handler twice
                    // makes it run twice per invocation.
                    storingUponExit += value;
               }
               
               [MethodImpl(MethodImplOptions.NoInlining)]
               remove
               {
                    // Delegate -= removes the last matching entry. Removing a handler that was
                    // never added leaves the list as it was.
                    storingUponExit -= value;
               }
          }

          /// <summary>
          /// Saved and loaded with the record. The constructor sets it to DefaultUploadRegion
          /// (Oregon), and Reset leaves it untouched.
          /// </summary>
          public UploadRegion UploadRegion;


          /// <summary>
          /// The grids' column widths, order and sort, and whether cells show tooltips.
          /// </summary>
          public ViewSetting CurrentViewSetting = new ViewSetting("Grids");

          /// <summary>
          /// What double-clicking a grid item does: 0 asks, 1 opens the item, 2 reveals its folder.
          /// </summary>
          public int OpenItemOrFolderDefault;

          /// <summary>
          /// Splitter positions for the panes. Reset restores each one to a fixed number, and
          /// PersistData writes them in exactly the order declared here, ending with
          /// SplitterDistance_Brief.
          /// </summary>
          public int SplitterDistance_Batch;
          public int SplitterDistance_Asset;
          public int SplitterDistance_AssetsWindowThumb;
          public int SplitterDistance_AssetsWindowRight;
          public int SplitterDistance_AssetsWindowKeywordField;
          public int SplitterDistance_AssetsWindowDescription;
          public int SplitterDistance_AssetsWindowLeft;
          public int SplitterDistance_AssetsWindowReleaseThumb;
          public int SplitterDistance_Release;
          public int SplitterDistance_ReleaseForm;
          public int SplitterDistance_StatusDetail;
          public int SplitterDistance_History;
          public int SplitterDistance_Sync;
          public int SplitterDistance_UploadHistory;
          public int SplitterDistance_Review;
          public int SplitterDistance_Main;
          public int SplitterDistance_Statement;
          public int SplitterDistance_Sale;
          public int SplitterDistance_Term;
          public int SplitterDistance_Board;
          public int SplitterDistance_AssetsFormThumb;
          public int SplitterDistance_AssetsFormKeywordField;
          public int SplitterDistance_AssetsFormTermsTags;
          public int SplitterDistance_AssetsFormReleaseThumb;
          public int SplitterDistance_Brief;

          /// <summary>
          /// Reset puts it back to 0. It is written right after the splitter distances and before
          /// UILanguage.
          /// </summary>
          public int  StartupSequence;               // referenced by MainForm

          /// <summary>
          /// Not written by PersistData, so its value is never part of the saved settings.
          /// </summary>
          public RuntimeItems              RuntimeItems;
          public Language                  TagLanguage;
          public string                    UILanguage;
          /// <summary>
          /// Reset does not touch it. SafeActiveAccountDirName derives its filtered form from this
          /// raw value on every read.
          /// </summary>
          public string                    ActiveAccountDirName;
          /// <summary>
          /// The constructor gives every new Options a fresh Guid. UnpersistData then overwrites it
          /// with the stored one, so a loaded object keeps the same Id across runs.
          /// </summary>
          public Guid                      Id;
          private const     string         UILanguagePattern = "^en|ru|ja|tr|th|fr|de|nl$";
          /// <summary>
          /// Not part of the saved record. After a load it holds whatever the constructor or other
          /// code last assigned, and every Map… property reads from it.
          /// </summary>
          public DM_Mappings               Mappings;
          /// <summary>
          /// Eight saved window layouts, written in this order right after Id. Neither the
          /// constructor nor Reset assigns any of them.
          /// </summary>
          public WindowMetrics             WindowMetrics_MainWindow;
          public WindowMetrics             WindowMetrics_Preferences;
          public WindowMetrics             WindowMetrics_BatchForm;
          public WindowMetrics             WindowMetrics_AssetsWindow;
          public WindowMetrics             WindowMetrics_ReleaseForm;
          public WindowMetrics             WindowMetrics_Paste;
          public WindowMetrics             WindowMetrics_Move;
          public WindowMetrics             WindowMetrics_Export;
          public const UploadRegion        DefaultUploadRegion = UploadRegion.Oregon;
          /// <summary>
          /// Backing store for ViewSections. CreateViewSections creates it when null. It is the
          /// last field written and read before the closing label 2.
          /// </summary>
          private ViewSections             _ViewSections;
          /// <summary>
          /// These four booleans are saved and loaded but left alone by Reset, so they keep their
          /// values through a reset of the other defaults.
          /// </summary>
          public bool                      ShowAllReleasesInAssetPane;
          public bool                      ShowAllReleasesInAssetWindow;
          public bool                      CheckForBetaDownloads;
          public bool                      FilterWholeWordsOnly;

          /// <summary>
          /// Preview pane settings kept for the session (not written to the settings file): the
          /// size the preview last showed in, the stats page's scroll position and whether hidden
          /// video frames count for the frame slider.
          /// </summary>
          public PreviewSizeID             PreviewSizeID;
          public double                    StatsScroll;
          public bool                      ShowHiddenPreviewFrames;
          
          /// <summary>
          /// Every character outside the bracket class is removed. For example, "jo smith@x"
          /// becomes "josmithx". This getter builds a new Regex on every read. Regex.Replace throws
          /// ArgumentNullException if ActiveAccountDirName is null.
          /// </summary>
          public string SafeActiveAccountDirName
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // The result can be empty: a name made only of removed characters, such as
                    // "@@", gives an empty string.
                    return new Regex("[^a-zA-Z0-9_+-.]").Replace(ActiveAccountDirName, string.Empty);
               }
          }

          // Methods for reading/testing each flag
          
          public bool EnforceIllustrationRegion
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // Every getter in this run ANDs TargetedFlags0 with one constant and compares
                    // with zero, so only that bit counts. With the default 0x0000018042000110, 0x1
                    // & default is 0, so this reads false after Reset.
                    return (TargetedFlags0 & TargetedFlag0_EnforceIllustrationRegion) != 0L;
               }
          }
          
          public bool SkipPortfolioImport
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipPortfolioImport) != 0L;
               }
          }
          
          public bool SkipStatementDownload
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipStatementDownload) != 0L;
               }
          }
          
          public bool SkipUserDataRefresh
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipUserDataRefresh) != 0L;
               }
          }
          
          public bool EnableHttpErrorReporting
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // 0x0000018042000110 & 0x10 = 0x10, which is nonzero, so this reads true after
                    // Reset.
                    return (TargetedFlags0 & TargetedFlag0_EnableHttpErrorReporting) != 0L;
               }
          }
          
          public bool EnforcePortfolioArtistCheck
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_EnforcePortfolioArtistCheck) != 0L;
               }
          }
          
          public bool AutoFetchOnTick
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // The default includes 0x100, so this reads true until a loaded or changed
                    // TargetedFlags0 clears the bit.
                    return (TargetedFlags0 & TargetedFlag0_AutoFetchOnTick) != 0L;
               }
          }
          
          public bool SkipRecentActivityFetch
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipRecentActivityFetch) != 0L;
               }
          }

          public bool SkipAWSReleaseProxy
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipAWSReleaseProxy) != 0L;
               }
          }
          
          public bool AllowAWSAssetProxy
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_AllowAWSAssetProxy) != 0L;
               }
          }
          public bool LoadStatScriptsInline
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_LoadStatScriptsInline) != 0L;
               }
          }
          
          public bool SkipImportV2Dates
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipImportV2Dates) != 0L;
               }
          }
          
          public bool Skip4000PlusLogEvents
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_Skip4000PlusLogEvents) != 0L;
               }
          }
          
          public bool SkipStatementOn20thCheck
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // Its bit, 0x2000, is clear in the default, and so is ForceStatementDownload's
                    // 0x4000. Both read false after Reset, and each can be set on its own.
                    return (TargetedFlags0 & TargetedFlag0_SkipStatementOn20thCheck) != 0L;
               }
          }
          
          public bool ForceStatementDownload
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_ForceStatementDownload) != 0L;
               }
          }
          
          public bool SkipBatchCleanBeforeUpload
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipBatchCleanBeforeUpload) != 0L;
               }
          }
          
          public bool ClearLocalAssetTermsAtSync
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_ClearLocalAssetTermsAtSync) != 0L;
               }
          }
          
          public bool SkipGetProfileYTDCounts
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipGetProfileYTDCounts) != 0L;
               }
          }

          public bool SendHTTPExpect100Header
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SendHTTPExpect100Header) != 0L;
               }
          }
          
          public bool UseTCPNagleAlgorithm
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_UseTCPNagleAlgorithm) != 0L;
               }
          }
          
          public bool SkipManageSoftUpdates
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipManageSoftUpdates) != 0L;
               }
          }
          
          public bool SkipBoardImport
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // Bit 0x400000 is clear by default, so this reads false after Reset.
                    return (TargetedFlags0 & TargetedFlag0_SkipBoardImport) != 0L;
               }
          }

          public bool UseKeywordAPIFallback
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // The property name differs from its constant. It tests
                    // TargetedFlag0_AllowKeywordAPIFallback (0x2000000), which is in the default,
                    // so it reads true after Reset.
                    return (TargetedFlags0 & TargetedFlag0_AllowKeywordAPIFallback) != 0L;
               }
          }
          
          public bool ForbidCandidateTerms
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_ForbidCandidateTerms) != 0L;
               }
          }
          
          public bool OnlyCountCVTerms
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_OnlyCountCVTerms) != 0L;
               }
          }
          
          public bool OnlySendCVTerms
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_OnlySendCVTerms) != 0L;
               }
          }
          
          public bool HideYTDDownloadCharts
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_HideYTDDownloadCharts) != 0L;
               }
          }
          
          public bool SkipAssetDedup
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // Tests only SkipAssetDedup (0x40000000), which is on by default. The separate
                    // SkipAssetDedup2 bit, 0x40000000000, does not affect this result.
                    return (TargetedFlags0 & TargetedFlag0_SkipAssetDedup) != 0L;
               }
          }
          
          public bool SkipBrowserDPIAwareSetting
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipBrowserDPIAwareSetting) != 0L;
               }
          }
          
          public bool LogThumbDownloadErrors
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_LogThumbDownloadErrors) != 0L;
               }
          }
          
          public bool LogSubmitKeywordCheck
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_LogSubmitKeywordCheck) != 0L;
               }
          }
          
          public bool SkipKeywordSuggestValidation
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipKeywordSuggestValidation) != 0L;
               }
          }
          
          public bool SkipStartupMacro
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipStartupMacro) != 0L;
               }
          }
          
          public bool UseBlobBackupDomain
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_UseBlobBackupDomain) != 0L;
               }
          }
          
          public bool DisableBatchESPUpdates
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // The property name differs from its constant: it reads
                    // TargetedFlag0_DisableBatchUpdates, bit 0x2000000000, clear by default.
                    return (TargetedFlags0 & TargetedFlag0_DisableBatchUpdates) != 0L;
               }
          }
          
          public bool EnableBoardsFromNonDomain
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_EnableBoardsFromNonDomain) != 0L;
               }
          }
          
          public bool ForceSequentialFileUpload
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // Both sequential-upload bits, 0x8000000000 here and 0x10000000000 below, are
                    // in the default, so both properties read true after Reset.
                    return (TargetedFlags0 & TargetedFlag0_ForceSequentialFileUpload) != 0L;
               }
          }
          
          public bool ForceSequentialChunkUpload
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_ForceSequentialChunkUpload) != 0L;
               }
          }
          
          public bool RefetchThumbsWithoutWatermark
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_RefetchThumbsWithoutWatermark) != 0L;
               }
          }
          
          public bool LogUnknownFieldRestrictions
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_LogUnknownFieldRestrictions) != 0L;
               }
          }
          
          public bool SkipVisualSuggestionPrefetch
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipVisualSuggestionPrefetch) != 0L;
               }
          }

          public bool SkipSendMissingTermData
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipSendMissingTermData) != 0L;
               }
          }

          public bool SkipShowMoreForKeywords
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipShowMoreForKeywords) != 0L;
               }
          }

          public bool SkipReportMissingInSearchIndex
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipReportMissingInSearchIndex) != 0L;
               }
          }

          public bool SkipLogReleasesAtSync
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipLogReleasesAtSync) != 0L;
               }
          }

          public bool SkipBriefSync
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipBriefSync) != 0L;
               }
          }
          
          public bool ForceCustomBriefUpdate
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_ForceCustomBriefUpdate) != 0L;
               }
          }
          
          public bool ForceCreativeBriefUpdate
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_ForceCreativeBriefUpdate) != 0L;
               }
          }
          
          public bool SkipAutoEventIDAssign
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipAutoEventIDAssign) != 0L;
               }
          }
          
          public bool SkipAutoEventIDUpdate
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipAutoEventIDUpdate) != 0L;
               }
          }
          
          public bool SkipAutoKeywordAddFromBrief
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipAutoKeywordAddFromBrief) != 0L;
               }
          }
          
          public bool SkipAutoEditorialCountryState
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipAutoEditorialCountryState) != 0L;
               }
          }
          
          public bool SkipAutoNomination
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipAutoNomination) != 0L;
               }
          }
          
          public bool SkipLoginDelay
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipLoginDelay) != 0L;
               }
          }
          
          public bool UseApiInsteadOfWwwUriForLogin
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_UseApiInsteadOfWwwUriForLogin) != 0L;
               }
          }
          
          public bool SkipGetRewards
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return (TargetedFlags0 & TargetedFlag0_SkipGetRewards) != 0L;
               }
          }
          
          public bool UseEspAuthFlowV2
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // Bit 0x2000000000000000 is clear by default, so this reads false after Reset.
                    return (TargetedFlags0 & TargetedFlag0_UseEspAuthFlowV2) != 0L;
               }
          }
          
          public bool DetailedFetchPortfolioLogging
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // Bit 62 is the highest bit these getters test. The != 0 comparison would
                    // still be correct for bit 63, where a set bit makes the long negative, which
                    // a > 0 test would miss.
                    return (TargetedFlags0 & TargetedFlag0_DetailedFetchPortfolioLogging) != 0L;
               }
          }
          
          public bool UseFIRForBriefs
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // This getter reads TargetedFlags1, not TargetedFlags0. In TargetedFlags0 the
                    // same value 1 is EnforceIllustrationRegion, so testing the wrong word would
                    // read a different switch.
                    return (TargetedFlags1 & TargetedFlag1_UseFIRForBriefs) != 0L;
               }
          }
          
          // UI Pane Display Options
          public bool SubmitAfterUpload
          {
               // Read back by testing MiscFlags against MiscFlag_SubmitAfterUpload.
               get => (MiscFlags & MiscFlag_SubmitAfterUpload) != 0;
               [MethodImpl(MethodImplOptions.NoInlining)]
               set
               {
                    
                    // True ORs the bit in and false ANDs with its complement; the other MiscFlags
                    // bits are kept. Example: MiscFlags 3 set to false gives 3 & ~1 = 2.
                    if (value)
                    {
                         MiscFlags |= MiscFlag_SubmitAfterUpload;
                    }
                    else
                    {
                         MiscFlags &= ~MiscFlag_SubmitAfterUpload;
                    }
               }
          }
          
          public bool DarkTheme
          {
               // Read back by testing MiscFlags against MiscFlag_DarkTheme.
               get => (MiscFlags & MiscFlag_DarkTheme) != 0;
               [MethodImpl(MethodImplOptions.NoInlining)]
               set
               {
                    // Example: from the default 1, setting true gives 1 | 2 = 3, and setting false
                    // again gives 3 & ~2 = 1.
                    if (value)
                    {
                         MiscFlags |= MiscFlag_DarkTheme;
                    }
                    else
                    {
                         MiscFlags &= ~MiscFlag_DarkTheme;
                    }
               }
          }
          
          public bool HideAssetsWindowReleases
          {
               // Bit 4 is clear in the default, so this reads false after Reset.
               get => (MiscFlags & MiscFlag_HideAssetsWindowReleases) != 0;
               [MethodImpl(MethodImplOptions.NoInlining)]
               set
               {
                    if (value)
                    {
                         MiscFlags |= MiscFlag_HideAssetsWindowReleases;
                    }
                    else
                    {
                         MiscFlags &= ~MiscFlag_HideAssetsWindowReleases;
                    }
               }
          }
          
          /// <summary>
          /// An inverted bit: true clears MiscFlag_DontMakeNewBatchActive and false sets it, so the
          /// stored bit means the opposite of the property. The property has a setter only.
          /// </summary>
          public bool MakeNewBatchActive
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               set
               {
                    // From MiscFlags 1, setting false gives 1 | 8 = 9, and setting true again
                    // gives 9 & ~8 = 1.
                    if (value)
                    {
                         MiscFlags &= ~MiscFlag_DontMakeNewBatchActive;
                    }
                    else
                    {
                         MiscFlags |= MiscFlag_DontMakeNewBatchActive;
                    }
               }
          }
          
          public bool ShowAccountSelectAtStartup
          {
               // Bit 16 is clear in MiscFlags_Default, so this reads false after Reset.
               get => (MiscFlags & MiscFlag_ShowAccountSelectAtStartup) != 0;
               [MethodImpl(MethodImplOptions.NoInlining)]
               set
               {
                    if (value)
                    {
                         MiscFlags |= MiscFlag_ShowAccountSelectAtStartup;
                    }
                    else
                    {
                         MiscFlags &= ~MiscFlag_ShowAccountSelectAtStartup;
                    }
               }
          }

          /// <summary>
          /// General form of the boolean setters above. flag may hold several bits, and all of them
          /// are set or cleared together; a flag of 0 leaves MiscFlags unchanged. Passing
          /// MiscFlag_DontMakeNewBatchActive with true sets that bit, which is the opposite of
          /// MakeNewBatchActive = true.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetMiscFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.MiscFlags |= flag;
               }
               else
               {
                    this.MiscFlags &= ~flag;
               }
          }
          
          /// <summary>
          /// Example: from PasteFlags 15, SetPasteFlag(true, PasteFlag_ClearKeywords) gives 15 | 16
          /// = 31. SetPasteFlag(false, PasteFlag_Keywords) then gives 31 &amp; ~4 = 27.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetPasteFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.PasteFlags |= flag;
               }
               else
               {
                    this.PasteFlags &= ~flag;
               }
          }

          /// <summary>
          /// Only ImportFlag_TruncateTitle is defined, so SetImportFlag(false, 1) turns the default
          /// 1 into 0 and SetImportFlag(true, 1) turns it back.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetImportFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.ImportFlags |= flag;
               }
               else
               {
                    this.ImportFlags &= ~flag;
               }
          }
          
          /// <summary>
          /// Example: from the default 0x7fffffff, clearing BatchListStatusFlag_Closed (8) gives
          /// 0x7ffffff7, and setting it again restores 0x7fffffff. Each Set…Flag method writes only
          /// its own field.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetBatchListStatusFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.BatchListStatusFlags |= flag;
               }
               else
               {
                    this.BatchListStatusFlags &= ~flag;
               }
          }
          
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetBatchListTypeFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.BatchListTypeFlags |= flag;
               }
               else
               {
                    this.BatchListTypeFlags &= ~flag;
               }
          }
          
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetBoardListTypeFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.BoardListTypeFlags |= flag;
               }
               else
               {
                    this.BoardListTypeFlags &= ~flag;
               }
          }
          
          /// <summary>
          /// Setting AssetListStatusFlag_Inactive on the default 0x7fffffef gives 0x7fffffff, the
          /// same value the other list defaults start with.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetAssetListStatusFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.AssetListStatusFlags |= flag;
               }
               else
               {
                    this.AssetListStatusFlags &= ~flag;
               }
          }
          
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetAssetListTypeFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.AssetListTypeFlags |= flag;
               }
               else
               {
                    this.AssetListTypeFlags &= ~flag;
               }
          }
          
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetReleaseListTypeFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.ReleaseListTypeFlags |= flag;
               }
               else
               {
                    this.ReleaseListTypeFlags &= ~flag;
               }
          }
          
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetReviewListTypeFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.ReviewListTypeFlags |= flag;
               }
               else
               {
                    this.ReviewListTypeFlags &= ~flag;
               }
          }
          
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetBriefListStatusFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.BriefListStatusFlags |= flag;
               }
               else
               {
                    this.BriefListStatusFlags &= ~flag;
               }
          }
          
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetBriefListTypeFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.BriefListTypeFlags |= flag;
               }
               else
               {
                    this.BriefListTypeFlags &= ~flag;
               }
          }
          
          /// <summary>
          /// The media-type bits (image 1, video 2, illustration 4) live in
          /// BriefListMediaTypeFlags, separate from BriefListTypeFlags, so the two filters change
          /// independently.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetBriefListMediaTypeFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.BriefListMediaTypeFlags |= flag;
               }
               else
               {
                    this.BriefListMediaTypeFlags &= ~flag;
               }
          }
          
          
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetStatementListTypeFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.StatementListTypeFlags |= flag;
               }
               else
               {
                    this.StatementListTypeFlags &= ~flag;
               }
          }
          
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetSaleListTypeFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.SaleListTypeFlags |= flag;
               }
               else
               {
                    this.SaleListTypeFlags &= ~flag;
               }
          }
          
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetSaleListFileTypeFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.SaleListFileTypeFlags |= flag;
               }
               else
               {
                    this.SaleListFileTypeFlags &= ~flag;
               }
          }
          
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetHistoryListTypeFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.HistoryListTypeFlags |= flag;
               }
               else
               {
                    this.HistoryListTypeFlags &= ~flag;
               }
          }
          
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetTermListTypeFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.TermListTypeFlags |= flag;
               }
               else
               {
                    this.TermListTypeFlags &= ~flag;
               }
          }
          
          
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void SetSaleListAssetTypeFlag(bool condition, int flag)
          {
               if (condition)
               {
                    this.SaleListAssetTypeFlags |= flag;
               }
               else
               {
                    // The last filter setter. Like the others, it leaves every other field
                    // unchanged, and a flag of 0 is a no-op.
                    this.SaleListAssetTypeFlags &= ~flag;
               }
          }
          
          /// <summary>
          /// The Map... properties pass through to Mappings (the service mappings of the DM startup
          /// result) with no caching. Every one throws NullReferenceException if Mappings is null.
          /// </summary>
          public string MapESPAPI
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // Reads straight through to Mappings, so a change to Mappings or its fields
                    // shows on the next read of any Map… property.
                    return Mappings.EspApi;
               }
          }
          
          public string MapESPSITE
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return Mappings.EspSite;
               }
          }
          
          public string MapESPUI
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return Mappings.EspUi;
               }
          }
          
          public string MapESPUIAUTH
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return Mappings.EspUiAuth;
               }
          }
          
          public string MapESPAUTH
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return Mappings.EspAuth;
               }
          }
          
          public string MapGTYAPI
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return Mappings.GtyApi;
               }
          }
          
          public string MapGTYAUTH
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return Mappings.GtyAuth;
               }
          }
          
          public string MapGTYW
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return Mappings.GtyW;
               }
          }
          
          public string MapIST
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return Mappings.Ist;
               }
          }
          
          public string MapACM
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return Mappings.Acm;
               }
          }
          
          public string MapACMAUTH
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return Mappings.AcmAuth;
               }
          }
          
          public string MapCONT
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return Mappings.Cont;
               }
          }
          
          public string MapFIR
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return Mappings.Fir;
               }
          }
          
          public string MapFIRBRIEF
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return Mappings.FirBrief;
               }
          }
          
          public string MapESPAUTHPTRN
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // Like the other Map… properties, this returns whatever string Mappings holds,
                    // null included.
                    return Mappings.EspAuthPtrn;
               }
          }
          
          /// <summary>
          /// The stored _ViewSections, the same on every platform.
          /// </summary>
          public ViewSections ViewSections
          {
               // Callers get no setter. In this class _ViewSections is assigned through
               // CreateViewSections and the ref passed to UnpersistSimpleField.
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return _ViewSections;
               }
          }
          public string BlobDomain
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // Chosen on each read from bit 0x1000000000 of TargetedFlags0, which is clear
                    // in the default, so the main host is returned after Reset.
                    return UseBlobBackupDomain ? "storage-backup.example" : "storage-main.example";
               }
          }

          /// <summary>
          /// The names of all UploadRegion members, built on every access. No list is cached in
          /// Options.
          /// </summary>
          public string[] UploadRegions
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // Enum.GetNames returns a new array each time, with the names in the order of
                    // their underlying values, so changing the array has no effect on the enum or
                    // later reads.
                    return Enum.GetNames(typeof(UploadRegion));
               }
          }
          
          /// <summary>
          /// This yields US_West_1 if UploadRegion has a member by that name. Otherwise it falls
          /// back to Virginia. It never reads the stored UploadRegion.
          /// </summary>
          public UploadRegion BackupRegion
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    // Enum.TryParse with no ignoreCase argument is case-sensitive, so only the
                    // exact spelling US_West_1 matches.
                    return Enum.TryParse("US_West_1", out UploadRegion uploadRegion) ? uploadRegion : UploadRegion.Virginia;
               }
          }

          // Ctor
          [MethodImpl(MethodImplOptions.NoInlining)]
          public Options()
          {
               // A new installation starts from the defaults.
               Reset();
               // PasteFlags, ImportFlags, UploadRegion, Mappings and Id are set here rather than
               // in Reset, so a later Reset keeps them.
               PasteFlags = PasteFlags_Default;
               ImportFlags = ImportFlags_Default;
               UploadRegion = DefaultUploadRegion;
               // The services' addresses: the setting that points them at this machine.
               Mappings = ServiceMappings.FromSetting();
               // A loaded record replaces this Guid with the stored one when UnpersistData runs on
               // this object.
               Id = Guid.NewGuid();
               // Runs last, so a freshly built object already has view sections before anything
               // reads ViewSections.
               CreateViewSections();
          }

          /// <summary>
          /// Every section without one gets its view settings and a list for its stats presets.
          /// </summary>
          void CreateViewSections()
          {
               (_ViewSections ??= new ViewSections()).AdaptToGTY();
               // Sections whose StatsOptions is null are skipped, and only a null Options list is
               // replaced by an empty one; existing lists are kept. Because of this, the ??= steps
               // change nothing already present when UnpersistData calls it again after loading.
               foreach (ViewSection section in _ViewSections.Sections.Values)
                    if (section.StatsOptions != null)
                         section.StatsOptions.Options ??= new System.Collections.Generic.List<StatsOption>();
          }

          [MethodImpl(MethodImplOptions.NoInlining)]
          public void Reset()
          {
               // Reset sets only the list filters, the splitter distances, MiscFlags, both
               // TargetedFlags words and StartupSequence. Languages, account, Id, paste and import
               // flags, upload region, window metrics and view settings stay as they are.
               BatchListStatusFlags       = BatchListStatusFlags_Default;
               BatchListTypeFlags         = BatchListTypeFlags_Default;
               BoardListTypeFlags         = BoardListTypeFlags_Default;
               ReleaseListTypeFlags       = ReleaseListTypeFlags_Default;
               AssetListStatusFlags       = AssetListStatusFlags_Default;
               AssetListTypeFlags         = AssetListTypeFlags_Default;
               ReviewListTypeFlags        = ReviewListTypeFlags_Default;
               BriefListStatusFlags       = BriefListStatusFlags_Default;
               BriefListTypeFlags         = BriefListTypeFlags_Default;
               BriefListMediaTypeFlags    = BriefListMediaTypeFlags_Default;
               StatementListTypeFlags     = StatementListTypeFlags_Default;
               SaleListTypeFlags          = SaleListTypeFlags_Default;
               SaleListFileTypeFlags      = SaleListFileTypeFlags_Default;
               HistoryListTypeFlags       = HistoryListTypeFlags_Default;
               TermListTypeFlags          = TermListTypeFlags_Default;
               SaleListAssetTypeFlags     = SaleListAssetTypeFlags_Default;

               SplitterDistance_Batch                    = 200;
               SplitterDistance_Asset                    =  94;
               SplitterDistance_AssetsWindowThumb        = 194;
               SplitterDistance_AssetsWindowRight        = 245;
               SplitterDistance_AssetsWindowKeywordField = 400;
               SplitterDistance_AssetsWindowDescription  =  -1;
               SplitterDistance_AssetsWindowLeft         = 331;
               SplitterDistance_AssetsWindowReleaseThumb =  75;
               SplitterDistance_Release                  = 116;
               SplitterDistance_ReleaseForm              =  72;
               SplitterDistance_StatusDetail             =  75;
               SplitterDistance_History                  =  66;
               SplitterDistance_Sync                     =  82;
               SplitterDistance_UploadHistory            =  82;
               SplitterDistance_Review                   =  71;
               SplitterDistance_Main                     = 185;
               SplitterDistance_Statement                =  73;
               SplitterDistance_Sale                     =  73;
               SplitterDistance_Brief                    =  70;
               SplitterDistance_Term                     =  59;
               SplitterDistance_Board                    =  61;
               SplitterDistance_AssetsFormThumb          = 305;
               SplitterDistance_AssetsFormKeywordField   = 297;
               SplitterDistance_AssetsFormTermsTags      =  61;
               SplitterDistance_AssetsFormReleaseThumb   = 131;

               // All five UI switches share MiscFlags, so this one line also turns DarkTheme off
               // and makes MakeNewBatchActive true.
               MiscFlags                      = MiscFlags_Default;
               // Any bits previously loaded into TargetedFlags0 are replaced wholesale by the
               // six-bit default 0x0000018042000110.
               TargetedFlags0                 = TargetedFlags0_Default;
               TargetedFlags1                 = TargetedFlags1_Default;

               StartupSequence                = 0;

          }
          
         /// <summary>
         /// This takes the running program's version into Env.SoftVersion when that is not set
         /// yet. It does not touch LastSoftVersionInSettings.
         /// </summary>
         [MethodImpl(MethodImplOptions.NoInlining)]
         public void EvalSoftVersion()
         {
              // If Env.SoftVersion was already assigned, nothing changes. GetEntryAssembly can
              // return null, and then the ?. leaves Env.SoftVersion null, so UpdateSoftVersion
              // does nothing. Call this before UpdateSoftVersion for the stored version to move
              // forward.
              Env.SoftVersion ??= System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version;
         }

         /// <summary>
         /// LastSoftVersionInSettings changes only when the running version (Env.SoftVersion) is
         /// known and differs from it. Otherwise the stored version stays as it was.
         /// </summary>
         [MethodImpl(MethodImplOptions.NoInlining)]
         public void UpdateSoftVersion()
         {
              // Version's != compares by value. Example: stored 2.2.8 with running 2.2.9 is
              // replaced by 2.2.9; equal versions or a null Env.SoftVersion leave it as it was.
              if (Env.SoftVersion != null && Env.SoftVersion != LastSoftVersionInSettings)
              {
                   LastSoftVersionInSettings = Env.SoftVersion;
              }
         }

          [MethodImpl(MethodImplOptions.NoInlining)]
          public void RequestStoringUponExit()
          {
               // Handlers run synchronously in the order they were added; with none attached, the
               // ?. makes this a no-op. An exception from a handler reaches the caller.
               storingUponExit?.Invoke();
          }
          
          

          /// <summary>
          /// The StoringUponExit subscribers are told first, then the settings are written between
          /// labels 1 and 2; UnpersistData reads them back in the same order.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          protected override void PersistData(BinaryWriter writer)
          {
              // Subscribers run before anything is written, so whatever they assign to Options
              // fields ends up in this record. If one throws, nothing is written.
              RequestStoringUponExit();
              PersistSimpleLabel(writer, 1);
              // BinaryWriter writes the string with a length prefix, and null becomes "". Example:
              // 2.2.9 is written as "2.2.9", and UnpersistData parses it back with
              // Version.TryParse.
              writer.Write(LastSoftVersionInSettings?.ToString() ?? "");
              // From here on, UnpersistData reads each field by position in this same order, so
              // adding, removing or moving a field here needs the identical change there.
              PersistSimpleField(writer, ref LicenseAgreeRequired);
              PersistSimpleField(writer, ref TargetedFlags0);
              PersistSimpleField(writer, ref TargetedFlags1);
              PersistSimpleField(writer, ref MiscFlags);
              PersistSimpleField(writer, ref BatchListStatusFlags);
              PersistSimpleField(writer, ref BatchListTypeFlags);
              PersistSimpleField(writer, ref BoardListTypeFlags);
              PersistSimpleField(writer, ref AssetListStatusFlags);
              PersistSimpleField(writer, ref AssetListTypeFlags);
              PersistSimpleField(writer, ref ReleaseListTypeFlags);
              PersistSimpleField(writer, ref ReviewListTypeFlags);
              PersistSimpleField(writer, ref BriefListStatusFlags);
              PersistSimpleField(writer, ref BriefListTypeFlags);
              PersistSimpleField(writer, ref BriefListMediaTypeFlags);
              PersistSimpleField(writer, ref StatementListTypeFlags);
              PersistSimpleField(writer, ref SaleListTypeFlags);
              PersistSimpleField(writer, ref SaleListFileTypeFlags);
              PersistSimpleField(writer, ref HistoryListTypeFlags);
              PersistSimpleField(writer, ref TermListTypeFlags);
              PersistSimpleField(writer, ref SaleListAssetTypeFlags);
              PersistSimpleField(writer, ref PasteFlags);
              PersistSimpleField(writer, ref ImportFlags);
              // UploadRegion goes in after the paste and import flags and before the splitter
              // distances; its slot in UnpersistData must match.
              PersistSimpleField(writer, ref UploadRegion);
              PersistSimpleField(writer, ref SplitterDistance_Batch);
              PersistSimpleField(writer, ref SplitterDistance_Asset);
              PersistSimpleField(writer, ref SplitterDistance_AssetsWindowThumb);
              PersistSimpleField(writer, ref SplitterDistance_AssetsWindowRight);
              PersistSimpleField(writer, ref SplitterDistance_AssetsWindowKeywordField);
              PersistSimpleField(writer, ref SplitterDistance_AssetsWindowDescription);
              PersistSimpleField(writer, ref SplitterDistance_AssetsWindowLeft);
              PersistSimpleField(writer, ref SplitterDistance_AssetsWindowReleaseThumb);
              PersistSimpleField(writer, ref SplitterDistance_Release);
              PersistSimpleField(writer, ref SplitterDistance_ReleaseForm);
              PersistSimpleField(writer, ref SplitterDistance_StatusDetail);
              PersistSimpleField(writer, ref SplitterDistance_History);
              PersistSimpleField(writer, ref SplitterDistance_Sync);
              PersistSimpleField(writer, ref SplitterDistance_UploadHistory);
              PersistSimpleField(writer, ref SplitterDistance_Review);
              PersistSimpleField(writer, ref SplitterDistance_Main);
              PersistSimpleField(writer, ref SplitterDistance_Statement);
              PersistSimpleField(writer, ref SplitterDistance_Sale);
              PersistSimpleField(writer, ref SplitterDistance_Term);
              PersistSimpleField(writer, ref SplitterDistance_Board);
              PersistSimpleField(writer, ref SplitterDistance_AssetsFormThumb);
              PersistSimpleField(writer, ref SplitterDistance_AssetsFormKeywordField);
              PersistSimpleField(writer, ref SplitterDistance_AssetsFormTermsTags);
              PersistSimpleField(writer, ref SplitterDistance_AssetsFormReleaseThumb);
              PersistSimpleField(writer, ref SplitterDistance_Brief);
              PersistSimpleField(writer, ref StartupSequence);
              // UILanguage and ActiveAccountDirName are strings that may be null; they are passed
              // through PersistSimpleField like the value fields.
              PersistSimpleField(writer, ref UILanguage);
              PersistSimpleField(writer, ref TagLanguage);
              PersistSimpleField(writer, ref ActiveAccountDirName);
              PersistSimpleField(writer, ref Id);
              PersistSimpleField(writer, ref WindowMetrics_MainWindow);
              PersistSimpleField(writer, ref WindowMetrics_Preferences);
              PersistSimpleField(writer, ref WindowMetrics_BatchForm);
              PersistSimpleField(writer, ref WindowMetrics_AssetsWindow);
              PersistSimpleField(writer, ref WindowMetrics_ReleaseForm);
              PersistSimpleField(writer, ref WindowMetrics_Paste);
              PersistSimpleField(writer, ref WindowMetrics_Move);
              PersistSimpleField(writer, ref WindowMetrics_Export);
              PersistSimpleField(writer, ref ShowAllReleasesInAssetPane);
              PersistSimpleField(writer, ref ShowAllReleasesInAssetWindow);
              PersistSimpleField(writer, ref CheckForBetaDownloads);
              PersistSimpleField(writer, ref FilterWholeWordsOnly);
              // CurrentViewSetting holds the grids' layout; here it is passed by ref like the
              // simple fields, just before OpenItemOrFolderDefault.
              PersistSimpleField(writer, ref CurrentViewSetting);
              PersistSimpleField(writer, ref OpenItemOrFolderDefault);
              PersistSimpleField(writer, ref _ViewSections);
              // The closing label lets UnpersistData check that it read exactly as many fields as
              // were written.
              PersistSimpleLabel(writer, 2);
          }

          [MethodImpl(MethodImplOptions.NoInlining)]
          protected override bool UnpersistData(BinaryReader reader, int persistID)
          {
              // A record that does not start with label 1 is refused at once, before any field is
              // changed.
              if (reader.ReadInt32() != 1)
                  return false;
              // When parsing fails, as it does for the empty string written for a null version,
              // the out field becomes null rather than keeping its earlier value.
              Version.TryParse(reader.ReadString(), out LastSoftVersionInSettings);
              UnpersistSimpleField(reader, ref LicenseAgreeRequired, persistID);
              // Loaded TargetedFlags0 and TargetedFlags1 replace the defaults Reset or the
              // constructor put there.
              UnpersistSimpleField(reader, ref TargetedFlags0, persistID);
              UnpersistSimpleField(reader, ref TargetedFlags1, persistID);
              UnpersistSimpleField(reader, ref MiscFlags, persistID);
              UnpersistSimpleField(reader, ref BatchListStatusFlags, persistID);
              UnpersistSimpleField(reader, ref BatchListTypeFlags, persistID);
              UnpersistSimpleField(reader, ref BoardListTypeFlags, persistID);
              UnpersistSimpleField(reader, ref AssetListStatusFlags, persistID);
              UnpersistSimpleField(reader, ref AssetListTypeFlags, persistID);
              UnpersistSimpleField(reader, ref ReleaseListTypeFlags, persistID);
              UnpersistSimpleField(reader, ref ReviewListTypeFlags, persistID);
              UnpersistSimpleField(reader, ref BriefListStatusFlags, persistID);
              UnpersistSimpleField(reader, ref BriefListTypeFlags, persistID);
              UnpersistSimpleField(reader, ref BriefListMediaTypeFlags, persistID);
              UnpersistSimpleField(reader, ref StatementListTypeFlags, persistID);
              UnpersistSimpleField(reader, ref SaleListTypeFlags, persistID);
              UnpersistSimpleField(reader, ref SaleListFileTypeFlags, persistID);
              UnpersistSimpleField(reader, ref HistoryListTypeFlags, persistID);
              UnpersistSimpleField(reader, ref TermListTypeFlags, persistID);
              UnpersistSimpleField(reader, ref SaleListAssetTypeFlags, persistID);
              UnpersistSimpleField(reader, ref PasteFlags, persistID);
              UnpersistSimpleField(reader, ref ImportFlags, persistID);
              // Restores the upload region, replacing the constructor's Oregon default.
              UnpersistSimpleField(reader, ref UploadRegion, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_Batch, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_Asset, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_AssetsWindowThumb, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_AssetsWindowRight, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_AssetsWindowKeywordField, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_AssetsWindowDescription, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_AssetsWindowLeft, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_AssetsWindowReleaseThumb, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_Release, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_ReleaseForm, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_StatusDetail, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_History, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_Sync, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_UploadHistory, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_Review, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_Main, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_Statement, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_Sale, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_Term, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_Board, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_AssetsFormThumb, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_AssetsFormKeywordField, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_AssetsFormTermsTags, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_AssetsFormReleaseThumb, persistID);
              UnpersistSimpleField(reader, ref SplitterDistance_Brief, persistID);
              UnpersistSimpleField(reader, ref StartupSequence, persistID);
              UnpersistSimpleField(reader, ref UILanguage, persistID);
              UnpersistSimpleField(reader, ref TagLanguage, persistID);
              UnpersistSimpleField(reader, ref ActiveAccountDirName, persistID);
              // The stored Id overwrites the Guid the constructor generated for this object.
              UnpersistSimpleField(reader, ref Id, persistID);
              UnpersistSimpleField(reader, ref WindowMetrics_MainWindow, persistID);
              UnpersistSimpleField(reader, ref WindowMetrics_Preferences, persistID);
              UnpersistSimpleField(reader, ref WindowMetrics_BatchForm, persistID);
              UnpersistSimpleField(reader, ref WindowMetrics_AssetsWindow, persistID);
              UnpersistSimpleField(reader, ref WindowMetrics_ReleaseForm, persistID);
              UnpersistSimpleField(reader, ref WindowMetrics_Paste, persistID);
              UnpersistSimpleField(reader, ref WindowMetrics_Move, persistID);
              UnpersistSimpleField(reader, ref WindowMetrics_Export, persistID);
              UnpersistSimpleField(reader, ref ShowAllReleasesInAssetPane, persistID);
              UnpersistSimpleField(reader, ref ShowAllReleasesInAssetWindow, persistID);
              UnpersistSimpleField(reader, ref CheckForBetaDownloads, persistID);
              UnpersistSimpleField(reader, ref FilterWholeWordsOnly, persistID);
              UnpersistSimpleField(reader, ref CurrentViewSetting, persistID);
              UnpersistSimpleField(reader, ref OpenItemOrFolderDefault, persistID);
              UnpersistSimpleField(reader, ref _ViewSections, persistID);
              // The loaded _ViewSections may be null or have StatsOptions without lists.
              // CreateViewSections fills in only what is missing, so that ViewSections is usable
              // after loading.
              CreateViewSections();
              // Every field has already been assigned before the end label is checked, so a false
              // result here still leaves the loaded values in this object.
              return reader.ReadInt32() == 2;
          }
          
          protected override int SuggestedRecordBufferSize
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get
               {
                    return 210;
               }
          }
          
          protected override int PersistID
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get => PersistID_Options;
          }
          
          /// <summary>
          /// The base class's overridable file name and path are fixed constants: Options under DM.
          /// </summary>
          protected override string NameForFile
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get => "Options";
          }
          
          protected override string PathForFile
          {
               [MethodImpl(MethodImplOptions.NoInlining)]
               get => "DM";
          }
     }
     
}
