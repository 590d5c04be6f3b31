/*
 * Declares shared value types and view-model contracts: enums for asset, batch, brief and board
 * states, grid commands, chart, column and field identifiers and export options, a Column<T> that
 * reads cells through a delegate, and button and checkbox interfaces. Several enums give one
 * number two names, so AssetStatus.Accepted and AssetStatus.Active are both 70 and compare equal.
 * BatchStatus and BatchType borrow values from AssetStatus and AssetType, so casting between them
 * keeps the number: BatchType.CreativeVideo casts to AssetType.CreativeVideo, 40. The interfaces
 * add default members that forward alternate names to the few members an implementer must supply.
 */
using System;

namespace EldaTro
{
namespace Shared { public enum AccountSelectMode { SelectAtStartup, Preferences, } }
namespace Shared { [Flags] public enum AdminTypeFlags { None=0, CopyFileOnImport=1,} }
namespace Shared { public enum AlertStyle { Informational, Warning, Critical, } }
namespace Shared { public enum AssetAPIType { undefined=0, getty_creative_video=10, getty_creative_still=20, getty_editorial_video=30, getty_editorial_still=40, istock_creative_video=50, istock_creative_still=60, istock_editorial_still=70, istock_creative_illustration=80,} }
namespace Shared { [Flags] public enum AssetContentWarnings { None=0, Death=1, GraphicContent=2, Nudity=4, Profanity=8, SuggestiveContent=16, Race=32, Gender=64, Violence=128, DrugSubstances=256, PartialNudity=512, BreastNudity=1024, FullNudity=2048, SexualActivity=4096,} }
namespace Shared { public enum AssetGridCommand { Edit, ToggleEditMode, Delete, Undelete, ReImport, QueueUpload, Copy, CopyKeywords, Paste, Move, GoToBatch, ViewOnESPSite, ViewOnWebsite, ViewBrief, Download, GoogleSearch, Export, } }
namespace Shared { public enum AssetIstockCollection { None=0, Main=10, Signature=20, SignaturePlus=30, _obsolete=40, Collection_C=50, Collection_R=60, Collection_M=70, Collection_B=80, Signature_plus=SignaturePlus,} }
namespace Shared { public enum AssetSPlusNomination { None, Nominated, Refused, Accepted, NominatedByReviewer, } }
namespace Shared { public enum AssetStatus { Undefined = 0, ToEdit = 10, ToUpload = 20, ToUploadRelease = 30, QueuedForUpload = 40, QueuedForReleaseUpload = 50, Submitted = 60, Active = 70, Rejected = 80, Deactivated = 90, undefined2 = 100, QueuedForSubmit = 110, ToSubmit = 120, Revisable = 130, InvalidFile = 140, Revised = 150, ToResubmit = 160, QueuedForResubmit = 170, Deleted = 180, None = Undefined, Analyzed = ToSubmit, Queued = Submitted, Accepted = Active, } }
namespace Shared { public enum AssetStatusGroup { ToEdit, ToUpload, Waiting, Active, Inactive, } }
namespace Shared { public enum AssetType { Undefined, Unknown = Undefined, CreativeStill = 10, EditorialStill = 20, CreativeIllustration = 30, CreativeVideo = 40, EditorialVideo = 50, } }
namespace Shared { public enum AssetViewsIndication { Undefined, BelowAverage = 10, Average=20, AboveAverage=30, Cat1=40, Cat2=50, Cat3=60, Cat4=70, Cat5=80, Cat6=90, Cat7=100, }}
namespace Shared { public enum BatchEventType {NotApplicable=-1, NonLive, Live, Archive,} }
namespace Shared { public enum BatchGridCommand { Edit, Delete, ViewFiles, GoToBatch, ViewOnESPSite, ViewBrief, Copy, Export, } }
namespace Shared { public enum BatchStatus { ToEdit = AssetStatus.ToEdit, ToUpload=AssetStatus.ToUpload, Pending=30, Closed = 40, NeedsRevision=50} }
namespace Shared { public enum BatchType { CreativeStill = AssetType.CreativeStill, EditorialStill = AssetType.EditorialStill, CreativeIllustration = AssetType.CreativeIllustration, CreativeVideo = AssetType.CreativeVideo, EditorialVideo = AssetType.EditorialVideo,} }
namespace Shared { public enum BoardGridCommand { Delete, ViewOnSite, GoToBatch, RemoveAsset, Copy, Export, } }
namespace Shared { public enum BoardSource { Local=0, Istock=1, Getty=2 } }
namespace Shared { public enum BoardStatus { Undefined=0, } }
namespace Shared { public enum BoardType { Undefined=0, Owned=10, Invited=20, } }
namespace Shared { public enum BriefGridCommand { ViewOnESPSite, CreateImageBatch, CreateVideoBatch, CreateIllustrationBatch, Delete, Interested, NotInterested, CreateBatch, } }
namespace Shared { public enum BriefRegion { Undefined=0, Global=10, Africa=20, AsiaPac=30, Europe=40, Latin_America=50, Middle_East=60, North_America=70, } }
namespace Shared { public enum BriefStatus { Undefined=0, Expected=10, Active=20, Closed=30, } }
namespace Shared { public enum BriefType { Undefined=0, Creative=10, CustomContent=20, } }
namespace Shared { public enum ChartID { none=0, range=1, stacked=2, composite=3, row1=4, row2=5, pie1=6, pie2=7, pie3=8, geo=9, assetGrid=10, assetTable=11, dataCount=12 } }
namespace Shared { public enum ChartMetricID { none=0, salesDay=1, salesWeek=2, salesMonth=3, salesYear=4, royaltyMonth=5, royaltyYear=6, uploadDay=7, uploadWeek=8, uploadMonth=9, uploadYear=10, assetID=11, transType=12, region=13, rate=14,collection=15,countryState=16,country=17,usState=18,assetType=19,site=20,exclusive=21,hasRelease=22,roy=23,dl=24,rpd=25,thumb=26,auto=27,date=28} }
namespace Shared { public enum ChartSortDirection { up=0, down=1, } }
namespace Shared { public enum ColumnGridAlign { Left, Center, Right, } }
namespace Shared { public enum ColumnID{Unknown=-1,_=0,Asset_ESPID=100,Asset_Thumb,Asset_BatchName,Asset_Type,Asset_Status,Asset_Title,Asset_Description,Asset_StockDirty,Asset_TermCount,Asset_AddedAt,Asset_UpdatedAt,Asset_UploadedAt,Asset_ReleaseCount,Asset_ErrorCount,Asset_FileOrRasterOrigPath,Asset_Nominated,Asset_ShootCountry,Asset_ShootDate,Asset_FileOrRasterOrigName,Asset_EventID,Asset_IstockCollection,Asset_MasterID,Asset_IStockID,Asset_V2LastDownloadAt,Asset_V2Royalty,Asset_V2Views,Asset_V2Downloads,Asset_RecentViews,Asset_ViewChanges,Asset_LastViewDate,Asset_RecentInteractions,Asset_InteractionChanges,Asset_LastInteractionDate,Asset_HasRelease,Asset_Royalty,Asset_LastDownloadedAt,Asset_Downloads,Asset_ConnectTransactions,Asset_DownloadsUS,Asset_DownloadsNonUS,Asset_DownloadsPremium,Asset_DownloadsSubscription,Asset_DownloadsCredits,Asset_DownloadsIStock,Asset_DownloadsGetty,Asset_DownloadsThinkStock,Asset_DownloadsPhotosCom,Asset_DownloadsPartnerPortal,Asset_RoyaltyConnect,Asset_RoyaltyUS,Asset_RoyaltyNonUS,Asset_RoyaltyPremium,Asset_RoyaltySubscription,Asset_RoyaltyCredits,Asset_RoyaltyIStock,Asset_RoyaltyGetty,Asset_RoyaltyThinkStock,Asset_RoyaltyPhotosCom,Asset_RoyaltyPartnerPortal,Asset_RPD,Asset_Published,Asset_GettyCollection,Asset_ArtistName,Asset_CollectionCode,Asset_City,Asset_ProvinceState,Asset_Copyright,Asset_CreditLine,Asset_AlternateId,Asset_VisualColor,Asset_EditorialUseOnly,Asset_DownloadsPerMonth,Asset_RoyaltyPerMonth,Asset_ViewsIndication,Asset_BriefNotes,Release_ESPID=200,Release_Thumb,Release_Batch,Release_Type,Release_Name,Release_AddedAt,Release_UseCount,Release_BirthDate,Release_Gender,Release_Select,Release_ErrorCount,Release_Enhanced,Batch_ESPID=300,Batch_Thumb,Batch_Type,Batch_Status,Batch_Name,Batch_Note,Batch_PendingCount,Batch_ReviewedCount,Batch_RevisableCount,Batch_LocalAssetCount,Batch_CreatedAt,Batch_UpdatedAt,Batch_RecentViews,Batch_ViewChanges,Batch_LastViewDate, Batch_RecentInteractions,Batch_InteractionChanges,Batch_LastInteractionDate,Batch_Royalty,Batch_LastDownloadedAt,Batch_Downloads,Batch_ConnectTransactions,Batch_DownloadsUS,Batch_DownloadsNonUS,Batch_DownloadsPremium,Batch_DownloadsSubscription,Batch_DownloadsCredits,Batch_DownloadsIStock,Batch_DownloadsGetty,Batch_DownloadsThinkStock,Batch_DownloadsPhotosCom,Batch_DownloadsPartnerPortal,Batch_RoyaltyConnect,Batch_RoyaltyUS,Batch_RoyaltyNonUS,Batch_RoyaltyPremium,Batch_RoyaltySubscription,Batch_RoyaltyCredits,Batch_RoyaltyIStock,Batch_RoyaltyGetty,Batch_RoyaltyThinkStock,Batch_RoyaltyPhotosCom,Batch_RoyaltyPartnerPortal,Batch_RPD,Batch_RPI,Batch_STR,Batch_ActiveCount,Batch_AddedAt,Batch_AssetCount,Batch_DownloadsPerMonth,Batch_RoyaltyPerMonth,Batch_ClosesAt,Batch_BriefExpiresAt,Batch_BriefOrEventID,History_SequenceNr=400,History_StartedAt,History_EndedAt,History_Action,History_Result,History_Duration,History_FileSize,History_BatchName,Review_ESPID=500,Review_Thumb,Review_BatchName,Review_Status,Review_Note,Review_UpdatedAt,Statement_Type=600,Statement_Status,Statement_Period,Statement_ContactID,Statement_ContractID,Statement_ContractName,Statement_ItemCount,Statement_FileOrigName,Statement_AddedAt,Statement_UpdatedAt,Statement_CarryForwardNegativeEarnings,Statement_CarryForwardNegativePrevious,Statement_ContributorsPercentage,Statement_ExchangeRate,Statement_NewAdvance,Statement_OpeningBalance,Statement_US_ContributorsShare,Statement_US_Deductions,Statement_US_Gross,Statement_US_MinimumNotMetCarriedForward,Statement_US_Net,Statement_US_NetPayment,Statement_US_NetPaymentInCurrency,Statement_US_PaymentCarriedForward,Statement_US_EstimatedTaxOnAmount,Statement_US_EstimatedTaxOnAmountInCurrency,Statement_NonUS_ContributorsShare,Statement_NonUS_Deductions,Statement_NonUS_Gross,Statement_NonUS_MinimumNotMetCarriedForward,Statement_NonUS_NetEarnings,Statement_NonUS_Net,Statement_NonUS_NetPaymentInCurrency,Statement_NonUS_PaymentCarriedForward,Statement_NonUS_EstimatedTaxOnAmount,Statement_NonUS_EstimatedTaxOnAmountInCurrency,Statement_Totals_ClosingBalance,Statement_Totals_Deductions,Statement_Totals_Gross,Statement_Totals_MinimumNotMetCarriedForward,Statement_Totals_NetEarnings,Statement_Totals_NetPayment,Statement_Totals_PaymentCarriedForward,Statement_Totals_EstimatedTaxOnAmount,Statement_Totals_EstimatedTaxOnAmountInCurrency,Statement_RoyaltyPayDate,Statement_ContributorsNetPayment,Statement_Actual_GrossRoyalty,Statement_Actual_LicenseFee,Sale_Thumb=700,Sale_Type,Sale_SalesDate,Sale_GrossRoyalty,Sale_InvoiceNumber,Sale_Collection,Sale_Exclusive,Sale_Region,Sale_ProductType,Sale_Agent,Sale_AssetMasterID,Sale_AssetType,Sale_RightsUsage,Sale_RightsTerritoryDuration,Sale_Site,Sale_LicenseFee,Sale_RoyaltyRate,Sale_ContractID,Sale_Country,Sale_USState,Sale_Territory,Sale_RoyaltyMonth,Sale_UploadDate,Term_Text=800,Term_UseCount,Term_Royalty,Term_LastDownloadedAt,Term_Downloads,Term_ConnectTransactions,Term_DownloadsUS,Term_DownloadsNonUS,Term_DownloadsPremium,Term_DownloadsSubscription,Term_DownloadsCredits,Term_DownloadsIStock,Term_DownloadsGetty,Term_DownloadsThinkStock,Term_DownloadsPhotosCom,Term_DownloadsPartnerPortal,Term_RoyaltyConnect,Term_RoyaltyUS,Term_RoyaltyNonUS,Term_RoyaltyPremium,Term_RoyaltySubscription,Term_RoyaltyCredits,Term_RoyaltyIStock,Term_RoyaltyGetty,Term_RoyaltyThinkStock,Term_RoyaltyPhotosCom,Term_RoyaltyPartnerPortal,Term_RPD,Term_RPI,Term_STR,Term_RecentViews,Term_RecentInteractions,Term_DownloadsPerMonth,Term_RoyaltyPerMonth,Board_APIID=900,Board_Thumb,Board_Type,Board_Status,Board_Name,Board_Description,Board_AddedAt,Board_UpdatedAt,Board_APIDateCreated,Board_APIDateLastUpdated,Board_UseCount,Board_Royalty,Board_LastDownloadedAt,Board_Downloads,Board_ConnectTransactions,Board_DownloadsUS,Board_DownloadsNonUS,Board_DownloadsPremium,Board_DownloadsSubscription,Board_DownloadsCredits,Board_DownloadsIStock,Board_DownloadsGetty,Board_DownloadsThinkStock,Board_DownloadsPhotosCom,Board_DownloadsPartnerPortal,Board_RoyaltyConnect,Board_RoyaltyUS,Board_RoyaltyNonUS,Board_RoyaltyPremium,Board_RoyaltySubscription,Board_RoyaltyCredits,Board_RoyaltyIStock,Board_RoyaltyGetty,Board_RoyaltyThinkStock,Board_RoyaltyPhotosCom,Board_RoyaltyPartnerPortal,Board_RPD,Board_RPI,Board_STR,Board_LocalAssetCount,Board_Source, Board_RecentViews=841,Board_RecentInteractions,Board_DownloadsPerMonth,Board_RoyaltyPerMonth, Brief_MEID=1000,Brief_Type,Brief_Status,Brief_Title,Brief_AddedAt,Brief_UpdatedAt,Brief_StartsAt,Brief_ExpiresAt,Brief_Thumb,Brief_AlwaysNeeded,Brief_IsStills,Brief_IsVideo,Brief_IsIllustration,Brief_ExclusivesOnly,Brief_ModelsRequired,Brief_Regions,Brief_Interested,Brief_RewardPoints,Brief_Headline,Brief_Body,} }
namespace Shared { public enum ColumnTotalsType { None, Sum, Average, AverageForNonZero } }
namespace Shared { public enum ColumnType { Image=10, Int=11, Decimal, String, Date, DateTime, TickActive=21, Switch, Icon } }

namespace Shared
{
	/// <summary>
	/// Grid column description that gets each cell through a getter over rows of type T, while the
	/// base constructor receives every other setting. The class constraint on T lets GetValue turn
	/// the untyped row back into a T with a reference cast, so a null row stays null instead of
	/// throwing as an unboxing cast to a value type would.
	/// </summary>
	public class Column<T> : ColumnBase where T : class
	{
		/// <summary>
		/// Getter that turns one row into its cell value. It may be null, and then every cell of
		/// the column reads as null. Because it is protected and not readonly, a derived column can
		/// set or replace it after construction.
		/// </summary>
		protected PropertyGetter<T> Value;

		/// <summary>
		/// Passes every setting except the getter straight to ColumnBase, keeping their order.
		/// allowSort defaults to true, so a column is sortable unless the caller passes false.
		/// </summary>
		public Column(string propertyName, int captionKey, int nameWithShortInfoKey, ColumnType type, ColumnGridAlign textAlign, ColumnTotalsType totalsType, int defaultWidth, PropertyGetter<T> value, bool allowSort = true)
			: base(propertyName, captionKey, nameWithShortInfoKey, type, textAlign, totalsType, defaultWidth, allowSort)
		{
			// The getter is stored as given with no null check. A null getter is allowed and is
			// handled in GetValue.
			Value = value;
		}

		/// <summary>
		/// Overrides the base lookup by casting instance to T and invoking the getter. A null
		/// getter short-circuits the whole call, so instance is not even cast and the result is
		/// null. A null instance reaches the getter as null, and an instance of another type throws
		/// InvalidCastException. Value types the getter returns come back boxed as object.
		/// </summary>
		public override object GetValue(object instance) => Value?.Invoke((T)instance);
	} // class
}

namespace Shared { public struct CountryAndState { public Country Country; public Country State; } }

namespace Shared { public enum ESPMode { Production, Sandbox, } }
namespace Shared { public enum EnumAdultContent { Undefined = -1, No = 0, Yes = 1, Reserved1 = 2, Reserved2 = 3, Reserved3 = 4, } }
namespace Shared { public enum EnumFileType { Undefined = -1, Image = 0, Flash = 1, Illustration = 2, Video = 3, Basic = 4, Detailed = 5, Complex = 6, Elaborate = 7, Logo = 8, Moderate = 9, Reserved2 = 10, Reserved3 = 11, Reserved4 = 12, Reserved5 = 13, }  }
namespace Shared { public enum EnumReleaseType { Undefined = -1, Model = 0, Property = 1, Consent = 2, Other = 3, Reserved2 = 4, Reserved3 = 5, }  }
namespace Shared { public enum EnumSourceMedia { Unknown = -1, Digital = 1, Film = 2, Reserved1 = 3, Reserved2 = 4, Reserved3 = 5, }  }
namespace Shared { public enum EnumStatus { Undefined = -1, ToEdit = 10, ToUpload = 20, ToUploadRelease = 30, QueuedForUpload = 40, QueuedForReleaseUpload = 50, Unfinished = 60, Pending = 70, Active = 80, Rejected = 90, Deactivated = 100, Purged = 110, PendingExecutive = 120, NeedsRelease = 130, Batch = 140, Closed = 150, QueuedForSubmit = 160, ToSubmit = 170, Reserved = 180, } }
namespace Shared { public enum ExportAccess { All=0, IstockOnly=1, GettyOnly=2, FieldDef=3, V2Data=4} }
namespace Shared { public enum ExportFormat { csv=0, tsv=1 } }
namespace Shared { public enum ExportType { Any, Asset=1, Release, Batch, Term, Board, Statement, Sale, Review, History, Activity, } }
namespace Shared { public enum FieldDef { undefined = 0, additional_facial_expressions = 1, alternate_id = 2, audio = 3, call_for_image = 4, camera_shot_date = 5, caption = 6, circa_date = 7, city = 8, clip_length = 9, clip_type = 10, collection_code = 11, content_provider_name = 12, content_provider_title = 13, content_warnings = 14, copyright = 15, country_of_shoot = 16, created_date = 17, credit_line = 18, dsa_alternate_ids = 19, editorial_use_only = 20, era = 21, event_id = 22, event_type = 23, exclusion_routes = 24, exclusive_coverage = 25, exclusive_to_getty = 26, external_file_location = 27, facial_expressions = 28, frame_composition = 29, frame_rate = 30, frame_size = 31, headline = 32, image_height = 33, image_orientation = 34, image_width = 35, inactive_date = 36, inclusion_routes = 37, iptc_caption_writer = 38, iptc_category = 39, iptc_subjects = 40, istock_master_id = 41, keywords = 42, language = 43, mastered_to_compression = 44, media_format = 45, media_type = 46, nominate_for_signature_plus = 47, number_of_people = 48, original_frame_composition = 49, original_frame_rate = 50, original_frame_size = 51, original_media_format = 52, original_production_title = 53, paid_assignment = 54, paid_assignment_id = 55, parent_source = 56, person_compositions = 57, personalities = 58, personality = 59, picscout_suggestions = 60, pixel_aspect_ratio = 61, poster_time = 62, poster_timecode = 63, preferred_license_model = 64, priority = 65, province_state = 66, publicist_approval_required = 67, pulled_reason = 68, rank = 69, raster_external_file_location = 70, raster_file_name = 71, raster_file_path = 72, raster_upload_id = 73, ready_for_sale = 74, recorded_date = 75, release_information = 76, releases = 77, reviewer_nominated_for_signature_plus = 78, risk_category = 79, shot_speed = 80, sanitized_raster_file_name = 81, site_destination = 82, source = 83, source_code = 84, special_instructions = 85, supporting_documents = 86, transcript = 87, upload_id = 88, visual_color = 89, mime_type = 90, metadata_extraction_timeout = 91, metadata_extraction_started_at = 92, } }
namespace Shared { public enum FlowPanelItemType { MultiTermBox, TagsBox, SuggestBox } }
namespace Shared { public enum GTYAuthenticate { No = 0, Yes = 1, YesAllowBlanket=2} }
namespace Shared { public enum GTYKey { Auto=0, ISTOCK=1, GETTY = 2 } }
namespace Shared { public enum GridHotkeyModifier { None=0, CtrlCtrl=1, CmdCtrl=2, ShiftCtrlCtrl=3, ShiftCmdCtrl=4, AltCmdCtrl=5} }
namespace Shared { public enum HistoryGridCommand { Copy, Export, } }
namespace Shared { public enum HistoryItemType { AddAssets, AddReleases, Upload, Sync, AddStatements, } }

namespace Shared
{
public partial interface IAPI_Response
{
	/// <summary>
	/// Error text of an API response, readable only. The interface is partial, so other
	/// declarations of IAPI_Response can add members beside this one.
	/// </summary>
	string ErrorStr{get;}
} // interface

/// <summary>
/// Button view model. An implementer must supply Clicked, Text and ToolTip, plus Enabled and the
/// rest of IControlVM, which ClickOn writes through; every other member has a default body. Default
/// members are reachable only through a reference typed as IButtonVM, not through the implementing
/// class. When the lookup finds nothing, Widget&lt;T&gt; returns this as T, which is null if the
/// button is not a T. Label builds a new FormLabel on each miss, so text set on one fallback label
/// is not seen by the next call.
/// </summary>
public interface IButtonVM : IControlVM
{
	/// <summary>
	/// The one click event implementers must provide. WhenClicked adds and removes handlers here,
	/// so a handler attached through either name is detached through the other.
	/// </summary>
	event VM.EventHandler Clicked;

	/// <summary>
	/// Write-only caption text. Caption forwards here, so an implementer that handles Text covers
	/// both names.
	/// </summary>
	string Text{set;}
	/// <summary>
	/// Write-only tooltip text with no default body, so every implementer must provide it.
	/// </summary>
	string ToolTip{set;}

	/// <summary>
	/// Same as Text.
	/// </summary>
	string Caption{set => Text = value;}

	/// <summary>
	/// Whether the button shows pressed; buttons that do not keep it ignore it.
	/// </summary>
	bool Checked { set { } }

	/// <summary>
	/// Same as Clicked.
	/// </summary>
	event VM.EventHandler WhenClicked { add => Clicked += value; remove => Clicked -= value; }

	/// <summary>
	/// Whether the button can be clicked: same as Enabled.
	/// </summary>
	bool ClickOn { set => Enabled = value; }

	/// <summary>
	/// The named part of the button (a public field of that name), else the button itself.
	/// </summary>
	T Widget<T>(string name) where T : class => Widgets.Find<T>(this, name) ?? this as T;

	/// <summary>
	/// The named label of the button (a public field of that name), else a label of its own that
	/// only keeps its text.
	/// </summary>
	ILabelVM Label(string name) => Widgets.Find<ILabelVM>(this, name) ?? new FormLabel();

	/// <summary>
	/// Runs action when the mouse enters the button; buttons that do not track the mouse ignore it.
	/// </summary>
	void Enter(Action action) { }

	/// <summary>
	/// Runs action when the mouse leaves the button; buttons that do not track the mouse ignore it.
	/// </summary>
	void Leave(Action action) { }
} // interface


/// <summary>
/// Checkbox view model. Label and title write through Text, value reads Checked, and CheckChanged
/// attaches and detaches handlers on Changed. These defaults work only through a reference typed as
/// ICheckBoxVM. An implementer supplies Text, Checked, CheckedState, SilentCheckedState and
/// Changed. Unlike IButtonVM, Checked here has no default body, so an implementer must both store
/// and return the state.
/// </summary>
public interface ICheckBoxVM : IControlVM
{
	/// <summary>
	/// Same as Text.
	/// </summary>
	string Label { set => Text = value; }

	/// <summary>
	/// Write-only label text, the target of both Label and title.
	/// </summary>
	string Text { set; }

	/// <summary>
	/// Two-state check flag that can be read and written; the value member returns it.
	/// </summary>
	bool Checked { get; set; }
	/// <summary>
	/// Nullable form of the check state, so null is a third value beside true and false; it can be
	/// read and written.
	/// </summary>
	bool? CheckedState { get; set; }
	/// <summary>
	/// Write-only nullable state with no getter, so code that sets it must read the state back
	/// through CheckedState or Checked.
	/// </summary>
	bool? SilentCheckedState { set; }

	/// <summary>
	/// Change event of the checkbox. CheckChanged subscriptions land here, so both names share one
	/// handler list.
	/// </summary>
	event VM.EventHandler Changed;

	/// <summary>
	/// Same as Changed.
	/// </summary>
	event VM.EventHandler CheckChanged { add => Changed += value; remove => Changed -= value; }

	/// <summary>
	/// Same as Checked.
	/// </summary>
	bool value => Checked;

	/// <summary>
	/// Same as Text.
	/// </summary>
	string title { set => Text = value; }
} // interface
} // ns
}
