/*
 * Names the asset grid's columns as static members on ColumnID, each resolving to the catalogue
 * column it reads or to ColumnID.Unknown. Every member is a fixed expression-bodied property, so
 * it returns the same value on every read and holds no state.
 */
using EldaTro.Shared;

namespace EldaTro.Shared
{
	/// <summary>
	/// The asset grid's column names (AssetGrid.PossibleColumns_IST/_GTY) on the catalogue's
	/// ColumnID: each is the Asset_ column that holds that data, or Unknown where the catalogue
	/// keeps no such data (the grid leaves those out).
	/// </summary>
	public static class AssetColumnNames
	{
		/// <summary>
		/// A C# extension block on the type itself: callers write ColumnID.Title and so on as if
		/// ColumnID declared these properties, but a member of the same name that ColumnID declares
		/// itself would be found instead of the one here.
		/// </summary>
		extension(ColumnID)
		{
			// Every unmatched name gives the same Unknown value, so once read these entries are
			// indistinguishable: AuthorityDate equals Categories, and a dictionary keyed by the
			// result would keep only one of them.
			public static ColumnID AuthorityDate => ColumnID.Unknown;
			public static ColumnID AuthorityPersonList => ColumnID.Unknown;
			public static ColumnID AuthorityValidFor => ColumnID.Unknown;
			// The carrier file name and LocalPath read the same pair of FileOrRasterOrig columns,
			// one for the name and one for the path.
			public static ColumnID CarrierFileName => ColumnID.Asset_FileOrRasterOrigName;
			public static ColumnID Categories => ColumnID.Unknown;
			public static ColumnID City => ColumnID.Asset_City;
			// Country reads the shoot-country column, and State reads the province-or-state
			// column.
			public static ColumnID Country => ColumnID.Asset_ShootCountry;
			public static ColumnID Description => ColumnID.Asset_Description;
			public static ColumnID Downloads => ColumnID.Asset_Downloads;
			// The ESP-prefixed dates read the general AddedAt and UpdatedAt columns.
			public static ColumnID ESPDateAdded => ColumnID.Asset_AddedAt;
			public static ColumnID ESPDateLastUpdated => ColumnID.Asset_UpdatedAt;
			public static ColumnID ESPID => ColumnID.Asset_ESPID;
			public static ColumnID EditorialSeries => ColumnID.Unknown;
			public static ColumnID EditorialSource => ColumnID.Unknown;
			public static ColumnID Event => ColumnID.Asset_EventID;
			public static ColumnID FogisIdList => ColumnID.Unknown;
			public static ColumnID FogisPort => ColumnID.Unknown;
			public static ColumnID FogisRemarks => ColumnID.Unknown;
			public static ColumnID FogisTimes => ColumnID.Unknown;
			public static ColumnID FogisWarnings => ColumnID.Unknown;
			public static ColumnID GTYSecondaryFileLink => ColumnID.Unknown;
			public static ColumnID GoogleSearch => ColumnID.Unknown;
			public static ColumnID IMetaName => ColumnID.Unknown;
			public static ColumnID ISTSecondaryFileLink => ColumnID.Unknown;
			public static ColumnID InitialSubmitDate => ColumnID.Unknown;
			public static ColumnID IsBrief => ColumnID.Unknown;
			public static ColumnID IsCurated => ColumnID.Unknown;
			public static ColumnID IsExclusive => ColumnID.Unknown;
			public static ColumnID IsIndependentAccept => ColumnID.Unknown;
			public static ColumnID IsLicensed => ColumnID.Unknown;
			public static ColumnID IsLightbox => ColumnID.Unknown;
			public static ColumnID IsLimitedTimeBrief => ColumnID.Unknown;
			public static ColumnID IsSelect => ColumnID.Unknown;
			public static ColumnID IsStaffPick => ColumnID.Unknown;
			public static ColumnID IsSubscription => ColumnID.Unknown;
			public static ColumnID Keywordset => ColumnID.Unknown;
			public static ColumnID LastDownloadCountry => ColumnID.Unknown;
			// Only the download date has a column; the matching LastDownloadCountry and
			// LastSaleRevenue stay Unknown.
			public static ColumnID LastDownloadDate => ColumnID.Asset_LastDownloadedAt;
			public static ColumnID LastSaleRevenue => ColumnID.Unknown;
			public static ColumnID LastSubmitDate => ColumnID.Unknown;
			public static ColumnID LocalPath => ColumnID.Asset_FileOrRasterOrigPath;
			// The Windows path has no column of its own, unlike LocalPath.
			public static ColumnID LocalPath_Windows => ColumnID.Unknown;
			public static ColumnID MemberSubmitCount => ColumnID.Unknown;
			public static ColumnID ModelID => ColumnID.Unknown;
			public static ColumnID ModelReleaseExpiryDates => ColumnID.Unknown;
			public static ColumnID ModelReleaseNames => ColumnID.Unknown;
			public static ColumnID ModelStatus => ColumnID.Unknown;
			public static ColumnID People => ColumnID.Unknown;
			// Photographer reads the artist-name column.
			public static ColumnID Photographer => ColumnID.Asset_ArtistName;
			public static ColumnID PropertyReleaseNames => ColumnID.Unknown;
			public static ColumnID PropertyStatus => ColumnID.Unknown;
			public static ColumnID ReleaseID => ColumnID.Unknown;
			public static ColumnID Restrictions => ColumnID.Unknown;
			public static ColumnID Revenue => ColumnID.Unknown;
			public static ColumnID ReviewedDate => ColumnID.Unknown;
			public static ColumnID ReviewerComment => ColumnID.Unknown;
			public static ColumnID RevisableDate => ColumnID.Unknown;
			public static ColumnID Royalty => ColumnID.Asset_Royalty;
			public static ColumnID ShootDate => ColumnID.Asset_ShootDate;
			public static ColumnID State => ColumnID.Asset_ProvinceState;
			// Only SubmitDate is mapped, to the upload time; InitialSubmitDate and LastSubmitDate
			// stay Unknown.
			public static ColumnID SubmitDate => ColumnID.Asset_UploadedAt;
			public static ColumnID Thumbnail => ColumnID.Asset_Thumb;
			public static ColumnID Title => ColumnID.Asset_Title;
		}
	}
}
