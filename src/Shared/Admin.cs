using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	/// <summary>
	/// Root object for user settings, credentials, sync timestamps and account data, written by the
	/// persistence layer.
	/// </summary>
	public class Admin : PersistableRootObject
	{
		/// <summary>
		/// The preview colour mode picked in the preview mode selector (Default, Light or Dark) in
		/// this account's session; until one is picked, Dark when the settings keep the dark theme.
		/// </summary>
		public static PreviewMode PreviewMode
		{
			get => App.CUR?.Admin?.previewMode ?? (App.CUR?.Options?.DarkTheme == true ? PreviewMode.Dark : PreviewMode.Default);
			set { if (App.CUR?.Admin != null) App.CUR.Admin.previewMode = value; }
		}
		PreviewMode? previewMode;

		/// <summary>
		/// Saves the settings after a section's preview mode changed: the dark theme setting
		/// follows the mode, then the settings file is written.
		/// </summary>
		public static void Save(ViewSectionID viewSectionID)
		{
			var options = App.CUR?.Options;
			if (options == null)
				return;
			options.DarkTheme = PreviewMode == PreviewMode.Dark;
			options.Persist();
		}

		#region delegates

		/// <summary>
		/// Delegate for the ActiveBatchChanged event.
		/// </summary>
		public delegate void ActiveBatchEventHandler();

		/// <summary>
		/// Delegate for the CredentialsChanged event.
		/// </summary>
		public delegate void CredentialsEventHandler();

		/// <summary>
		/// Delegate for the KeywordingChanged event.
		/// </summary>
		public delegate void KeywordingEventHandler();

		#endregion


		#region events

		/// <summary>
		/// Handlers of <see cref="ActiveBatchChanged"/>.
		/// </summary>
		private ActiveBatchEventHandler activeBatchChanged;

		/// <summary>
		/// Handlers of <see cref="CredentialsChanged"/>.
		/// </summary>
		private CredentialsEventHandler credentialsChanged;

		/// <summary>
		/// Handlers of <see cref="KeywordingChanged"/>.
		/// </summary>
		private KeywordingEventHandler keywordingChanged;

		#endregion


		#region constants

		/// <summary>
		/// Default Shoot Country Mode
		/// </summary>
		private readonly ShootCountryMode DefaultShootCountryMode;


		/// <summary>
		/// Login data for ESP.
		/// </summary>
		public LoginData ESPLoginData;


		/// <summary>
		/// ESP credentials as they are sent as part of the login data.
		/// This has been obsoleted by promoting <see cref="UserID"/> to a separate field.
		/// </summary>
		private Credentials ESPCredentials_Obsolete;


		/// <summary>
		/// <see cref="ACMCredentials"/>.
		/// </summary>
		public Credentials ACMCredentials;


		/// <summary>
		/// <see cref="ISTOCKCredentials"/>.
		/// </summary>
		public Credentials ISTOCKCredentials;


		/// <summary>
		/// <see cref="GETTYCredentials"/>.
		/// </summary>
		public Credentials GETTYCredentials;


		/// <summary>
		/// See <see cref="CreativeStillDefault"/>.
		/// </summary>
		public AdminTypeFlags CreativeStill;


		/// <summary>
		/// See <see cref="EditorialStillDefault"/>.
		/// </summary>
		public AdminTypeFlags EditorialStill;


		/// <summary>
		/// See <see cref="CreativeIllustrationDefault"/>.
		/// </summary>
		public AdminTypeFlags CreativeIllustration;


		/// <summary>
		/// See <see cref="CreativeVideoDefault"/>.
		/// </summary>
		public AdminTypeFlags CreativeVideo;


		/// <summary>
		/// See <see cref="EditorialVideoDefault"/>.
		/// </summary>
		public AdminTypeFlags EditorialVideo;


		/// <summary>
		/// Default <see cref="CreativeStill"/>.
		/// </summary>
		protected const AdminTypeFlags CreativeStillDefault = AdminTypeFlags.CopyFileOnImport;


		/// <summary>
		/// Default <see cref="EditorialStill"/>.
		/// </summary>
		protected const AdminTypeFlags EditorialStillDefault = AdminTypeFlags.CopyFileOnImport;


		/// <summary>
		/// Default <see cref="CreativeIllustration"/>.
		/// </summary>
		protected const AdminTypeFlags CreativeIllustrationDefault = AdminTypeFlags.CopyFileOnImport;


		/// <summary>
		/// Default <see cref="CreativeVideo"/>.
		/// </summary>
		protected const AdminTypeFlags CreativeVideoDefault = AdminTypeFlags.None;


		/// <summary>
		/// Default <see cref="EditorialVideo"/>.
		/// </summary>
		protected const AdminTypeFlags EditorialVideoDefault = AdminTypeFlags.None;

		#endregion




		#region persisted fields

		/// <summary>
		/// <see cref="AdminFlags"/>.
		/// </summary>
		public AdminFlags Flags;


		/// <summary>
		/// User roles as present in ESP.
		/// </summary>
		public Roles Roles;


		/// <summary>
		/// Field restrictions.
		/// </summary>
		public FieldRestrictions FieldRestrictions;


		/// <summary>
		/// Session information
		/// </summary>
		public Session Session;


		/// <summary>
		/// Information for suggesting new keywords / examining the user-supplied keywording database
		/// </summary>
		public KeywordSuggestions KeywordSuggestions;


		/// <summary>
		/// Information about export content/structure.
		/// </summary>
		public Export Export;


		/// <summary>
		/// The website name.
		/// </summary>
		public string Domain;


		/// <summary>
		/// User tier.
		/// </summary>
		public string Tier;


		/// <summary>
		/// Contributor ID.
		/// </summary>
		public string UserID;


		/// <summary>
		/// Common identifier used for the contributor across the ESP platform.
		/// </summary>
		public string IntegrationID;


		/// <summary>
		/// Contributor vendor id of the user - ref:integration_core_user_activity
		/// </summary>
		public string VendorID;


		/// <summary>
		/// Contributor signatory id - ref:integration_core_agreement
		/// </summary>
		public string SignatoryID;


		/// <summary>
		/// Username as used while running EldaTro.
		/// </summary>
		public string ReportedUsername;


		/// <summary>
		/// istock username only used when running as gtystock domain. 
		/// </summary>
		public string IstockUsername;


		/// <summary>
		/// istock userid -  used when running as gtystock domain. 
		/// </summary>
		public string IstockUserID;

		/// <summary>
		/// Email of the member.
		/// </summary>
		public string Email;


		/// <summary>
		/// First Name of member.
		/// </summary>
		public string FirstName;


		/// <summary>
		/// Last name of member.
		/// </summary>
		public string LastName;


		/// <summary>
		/// <see cref="AdminYTDDownloadsImageFieldID"/>.
		/// </summary>
		public int YTDDownloadsImage;


		/// <summary>
		/// <see cref="AdminYTDDownloadsIllustrationFieldID"/>.
		/// </summary>
		public int YTDDownloadsIllustration;


		/// <summary>
		/// <see cref="AdminYTDDownloadsVideoFieldID"/>.
		/// </summary>
		public int YTDDownloadsVideo;


		/// <summary>
		/// Royalty of images for the current month fetched from ESP.
		/// </summary>
		public int RoyaltyRateImage;


		/// <summary>
		/// Royalty of illustrations for the current month fetched from ESP.
		/// </summary>
		public int RoyaltyRateIllustration;


		/// <summary>
		/// Royalty of videos for the current month fetched from ESP.
		/// </summary>
		public int RoyaltyRateVideo;


		/// <summary>
		/// User city.
		/// </summary>
		public string UserCity;


		/// <summary>
		/// User state.
		/// </summary>
		public string UserState;


		/// <summary>
		/// User zip/postal code.
		/// </summary>
		public string UserZIP;


		/// <summary>
		/// User contry.
		/// </summary>
		public string UserCountry;


		/// <summary>
		/// Last path used while adding assets.
		/// </summary>
		public string LastPathAddAsset_CreativeStill;


		/// <summary>
		/// Last path used while adding assets.
		/// </summary>
		public string LastPathAddAsset_CreativeVideo;


		/// <summary>
		/// Last path used while adding assets.
		/// </summary>
		public string LastPathAddAsset_CreativeIllustration;


		/// <summary>
		/// Last path used while adding assets.
		/// </summary>
		public string LastPathAddAsset_EditorialStill;


		/// <summary>
		/// Last path used while adding assets.
		/// </summary>
		public string LastPathAddAsset_EditorialVideo;


		/// <summary>
		/// Last path used while adding releases.
		/// </summary>
		public string LastPathAddRelease;


		/// <summary>
		/// Last path used while saving assets. Doubled-up in export settings
		/// </summary>
		public string LastPathExport;


		/// <summary>
		/// Last path used in statements tab.
		/// </summary>
		public string LastPathStatements;


		/// <summary>
		/// Count of contributions that are in the portfolio.
		/// </summary>
		public int OfficialIstockImagePortfolioCount;


		/// <summary>
		/// Count of contributions that are in the portfolio.
		/// </summary>
		public int OfficialIstockVideoPortfolioCount;


		/// <summary>
		/// Count of contributions that are in the portfolio.
		/// </summary>
		public int OfficialGettyImagePortfolioCount;


		/// <summary>
		/// Count of contributions that are in the portfolio.
		/// </summary>
		public int OfficialGettyVideoPortfolioCount;


		/// <summary>
		/// Shoot country mode.
		/// </summary>
		public ShootCountryMode ShootCountryMode;


		/// <summary>
		/// Current shoot country.
		/// If a fixed (don't ask question) value is set (or none), then the country is returned.
		/// If the shoot mode is follow then the current value is set in the batch process.
		/// Otherwise Nag/Null.
		/// </summary>
		protected Country CurShootCountry;


		/// <summary>
		/// Last UserData evaluation (should be &lt; 24h)
		/// </summary>
		public DateTime? LastUserDataUpdate;


		/// <summary>
		/// Time of last V2 Import
		/// </summary>
		public DateTime? LastV2Import;


		/// <summary>
		/// Last sync made to the ESP site.
		/// </summary>
		public DateTime? LastSync;


		/// <summary>
		/// Last time the recent activity was updated.
		/// </summary>
		public DateTime? LastRecentActivityUpdate;


		/// <summary>
		/// Timestamp of last portfolio content fetch for the entire portfolio / .
		/// </summary>
		public DateTime? LastPortfolioFetch;


		/// <summary>
		/// Timestamp of last royalty statements fetch.
		/// </summary>
		public DateTime? LastRoyaltyFetch;


		/// <summary>
		/// Timestamp of last boards fetch.
		/// </summary>
		public DateTime? LastBoardFetch;


		/// <summary>
		/// Timestamp of last brief fetch.
		/// </summary>
		public DateTime? LastBriefFetch;


		/// <summary>
		/// Timestamp of last brief extended data fetch.
		/// </summary>
		public DateTime? LastBriefExtFetch;


		/// <summary>
		/// Timestamp of last fieldrestriction fetch.
		/// </summary>
		public DateTime? LastFieldRestrictionFetch;


		/// <summary>
		/// Timestamp of latest synced royalty period.
		/// </summary>
		public DateTime? LastSyncedRoyaltyPeriod;


		/// <summary>
		/// Last time an upload was triggered.
		/// </summary>
		public DateTime? LastUpload;


		/// <summary>
		/// Last time Rewards was fetched.
		/// </summary>
		public DateTime? LastRewardFetch;


		/// <summary>
		/// Last successful login.
		/// </summary>
		public DateTime? LastSuccessfulEspLogin;


		/// <summary>
		/// <see cref="LastRecentActivityHashFieldID"/>.
		/// </summary>
		public byte[] LastRecentActivityHash;


		/// <summary>
		/// <see cref="AdminLastRecentActivityViewsFieldID"/>.
		/// </summary>
		public int LastRecentActivityViews;


		/// <summary>
		/// <see cref="AdminLastRecentActivityInteractionsFieldID"/>.
		/// </summary>
		public int LastRecentActivityInteractions;


		/// <summary>
		/// <see cref="ActiveBatch"/>.
		/// </summary>
		protected Guid _ActiveBatchID;


		#endregion


		#region unpersisted fields

		/// <summary>
		/// Number of users synced while syncing statements.
		/// </summary>
		public int LastSyncedStatementCount;


		/// <summary>
		/// Number of statement periods synced while syncing statements.
		/// </summary>
		public int LastSyncedStatementPeriodCount;


		/// <summary>
		/// List of known Getty Artist names.
		/// </summary>
		public Dictionary<string, int> GTYArtistNames;

		#endregion




		#region persisted read/write values

		/// <summary>
		/// ID to distinguish persisted roots.
		/// </summary>
		public Guid Id;


		/// <summary>
		/// Location in the startup-sequence.
		/// </summary>
		public int StartupSequence;


		/// <summary>
		/// Counts various errors too.
		/// </summary>
		public int DmErrorStartup;


		/// <summary>
		/// Counts various errors too.
		/// </summary>
		public int DmErrorKnock100;


		/// <summary>
		/// Counts various errors too.
		/// </summary>
		public int DmErrorKnock200;


		/// <summary>
		/// Counts various errors too.
		/// </summary>
		public int DmErrorKnock300;

		#endregion




		#region evaluated props


		/// <summary>
		/// Triggered when the active batch changes.
		/// </summary>
		public event ActiveBatchEventHandler ActiveBatchChanged
		{
			// The event uses custom accessors over the private activeBatchChanged field.
			[MethodImpl(MethodImplOptions.NoInlining)]
			add 
			{
				activeBatchChanged += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove 
			{
				activeBatchChanged -= value;
			}
		}


		/// <summary>
		/// Triggered when Credentials change.
		/// </summary>
		public event CredentialsEventHandler CredentialsChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add 
			{
				credentialsChanged += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove 
			{
				credentialsChanged -= value;
			}
		}


		/// <summary>
		/// Triggered when the database with the good/bad keywords is updated.
		/// </summary>
		public event KeywordingEventHandler KeywordingChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add 
			{
				keywordingChanged += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove 
			{
				keywordingChanged -= value;
			}
		}


		/// <summary>
		/// Default size of the writer buffers.
		/// </summary>
		protected override int SuggestedRecordBufferSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}


		/// <summary>
		/// ID used by the persistence layer to locate a persisted root.
		/// </summary>
		protected override int PersistID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => PersistID_Admin;
		}


		/// <summary>
		/// Name to use for the file when being discovered by the persistent object management system.
		/// </summary>
		protected override string NameForFile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => "Admin";
		}


		/// <summary>
		/// Verifies that login data contains needed information.
		/// </summary>
		public bool UserDataIsValid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}


		/// <summary>
		/// Evaluates whether we are logged in or rather not.
		/// </summary>
		public bool MemberConfigNeeded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}


		/// <summary>
		/// <see cref="ACMCredentials"/>.
		/// </summary>
		public string ACMPassword
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => ACMCredentials?.Password;
		}


		/// <summary>
		/// Evaluates whether Domain is GETTY.
		/// </summary>
		public bool DomainIsGETTY
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => "GETTY".Equals(Domain, StringComparison.OrdinalIgnoreCase);
		}


		/// <summary>
		/// Evaluates whether Domain is ISTOCK.
		/// </summary>
		public bool DomainIsISTOCK
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => "ISTOCK".Equals(Domain, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Returns the credentials fitting to the current domain.
		/// </summary>
		public Credentials DomainCredentials
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => DomainIsGETTY ? GETTYCredentials : ISTOCKCredentials;
		}


		/// <summary>
		/// Whether the logged in user is self.
		/// </summary>
		public bool UserIsSelf
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}


		/// <summary>
		/// <see cref="ISTOCKCredentials"/>.
		/// </summary>
		public string ISTOCK_PLen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => ISTOCKCredentials?.PLen;
		}


		/// <summary>
		/// <see cref="GETTYCredentials"/>.
		/// </summary>
		public string GETTY_PLen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => GETTYCredentials?.PLen;
		}


		/// <summary>
		/// <see cref="ACMCredentials"/>.
		/// </summary>
		public string ACM_PLen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => ACMCredentials?.PLen;
		}


		/// <summary>
		/// ;-separated list of known Getty Artist names.
		/// </summary>
		public string GettyArtistNamesAsString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		#endregion




		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="Admin"/> class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Admin()
		{
			// The settings objects exist from the start, so a first run without an Admin file
			// still has them; UnpersistData replaces them with the stored ones.
			ESPLoginData = new LoginData();
			ACMCredentials = new Credentials();
			ISTOCKCredentials = new Credentials();
			GETTYCredentials = new Credentials();
			Flags = new AdminFlags();
			Roles = new Roles();
			KeywordSuggestions = new KeywordSuggestions();
			Export = new Export();
			CreativeStill = CreativeStillDefault;
			EditorialStill = EditorialStillDefault;
			CreativeIllustration = CreativeIllustrationDefault;
			CreativeVideo = CreativeVideoDefault;
			EditorialVideo = EditorialVideoDefault;
		}
		#endregion




		#region methods

		/// <summary>
		/// Resets the current object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reset ()
		{
		}


		/// <summary>
		/// Composes the current domain URL.
		/// </summary>
		public string DomainUrl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => App.CUR?.Options?.Mappings == null ? "" : App.CUR.Options.MapESPSITE.TrimEnd('/') + "/" + Session.WebService.DomainRoute.ToLowerInvariant() + "/";
		}


		/// <summary>
		/// Active batch.
		/// </summary>
		public Batch ActiveBatch
		{
			get { return _ActiveBatchID == Guid.Empty ? null : App.CUR?.Batches?.AsList.Find(batch => batch.ID == _ActiveBatchID); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected set { ActiveBatchID = value?.ID ?? Guid.Empty; }
		}


		/// <summary>
		/// Sets the ID of the active batch.
		/// </summary>
		public Guid ActiveBatchID
		{
			get { return _ActiveBatchID; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set 
			{
				if (_ActiveBatchID == value)
					return;
				_ActiveBatchID = value;
				DiskDirty = true;
				activeBatchChanged?.Invoke();
			}
		}


		/// <summary>
		/// Sets or gets the shoot country.
		/// If the mode is nag, each retrieval may trigger the diag.
		/// </summary>
		public Country ShootCountry
		{
			// Mode None gives no country; Fixed and Last give the stored one.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => ShootCountryMode == ShootCountryMode.None ? null : CurShootCountry;
			// A fixed country is only changed through SetFixedShootCountry.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set 
			{
				if (ShootCountryMode != ShootCountryMode.Fixed)
					CurShootCountry = value;
			}
		}


		/// <summary>
		/// Sets the last used path.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLastPathAsset (AssetType assetType, string path)
		{
			switch (assetType)
			{
				case AssetType.CreativeStill: LastPathAddAsset_CreativeStill = path; break;
				case AssetType.CreativeVideo: LastPathAddAsset_CreativeVideo = path; break;
				case AssetType.CreativeIllustration: LastPathAddAsset_CreativeIllustration = path; break;
				case AssetType.EditorialStill: LastPathAddAsset_EditorialStill = path; break;
				case AssetType.EditorialVideo: LastPathAddAsset_EditorialVideo = path; break;
			}
			NotifyChanged();
		}


		/// <summary>
		/// The folder files of the type were last added from, or null.
		/// </summary>
		public string LastPathAsset (AssetType assetType)
		{
			switch (assetType)
			{
				case AssetType.CreativeStill: return LastPathAddAsset_CreativeStill;
				case AssetType.CreativeVideo: return LastPathAddAsset_CreativeVideo;
				case AssetType.CreativeIllustration: return LastPathAddAsset_CreativeIllustration;
				case AssetType.EditorialStill: return LastPathAddAsset_EditorialStill;
				case AssetType.EditorialVideo: return LastPathAddAsset_EditorialVideo;
				default: return null;
			}
		}


		/// <summary>
		/// Whether files of a batch of the type are copied into the catalogue when added.
		/// </summary>
		public bool CopyFileOnImport (BatchType type)
		{
			AdminTypeFlags flags = type switch
			{
				BatchType.CreativeStill => CreativeStill,
				BatchType.EditorialStill => EditorialStill,
				BatchType.CreativeIllustration => CreativeIllustration,
				BatchType.CreativeVideo => CreativeVideo,
				_ => EditorialVideo,
			};
			return (flags & AdminTypeFlags.CopyFileOnImport) != 0;
		}


		/// <summary>
		/// Sets the copy file on import.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetCopyFileOnImport(BatchType type, bool condition)
		{
			AdminTypeFlags flag = condition ? AdminTypeFlags.CopyFileOnImport : AdminTypeFlags.None;
			switch (type)
			{
				case BatchType.CreativeStill: CreativeStill = (CreativeStill & ~AdminTypeFlags.CopyFileOnImport) | flag; break;
				case BatchType.EditorialStill: EditorialStill = (EditorialStill & ~AdminTypeFlags.CopyFileOnImport) | flag; break;
				case BatchType.CreativeIllustration: CreativeIllustration = (CreativeIllustration & ~AdminTypeFlags.CopyFileOnImport) | flag; break;
				case BatchType.CreativeVideo: CreativeVideo = (CreativeVideo & ~AdminTypeFlags.CopyFileOnImport) | flag; break;
				case BatchType.EditorialVideo: EditorialVideo = (EditorialVideo & ~AdminTypeFlags.CopyFileOnImport) | flag; break;
			}
		}


		/// <summary>
		/// Sets the fixed shoot country.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetFixedShootCountry(Country country)
		{
			// No country means mode None (no question, no country).
			ShootCountryMode = country == null ? ShootCountryMode.None : ShootCountryMode.Fixed;
			CurShootCountry = country;
		}


		/// <summary>
		/// Sets the login information retrieved from ESP.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReadFromESP (ESP_UserAccount currentUser, ESP_UserAccount userWithId)
		{
			if (currentUser == null)
				return;
			ReportedUsername = currentUser.Username;
			UserID = (userWithId ?? currentUser).Id;
			IstockUsername = currentUser.IstockUsername;
			IstockUserID = currentUser.IstockUserId;
			if (ESPLoginData != null)
				ESPLoginData.Username = currentUser.Username;
			TriggerCredentialsChanged();
		}


		/// <summary>
		/// Sets the active batch.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetActiveBatch (Batch batch)
		{
			ActiveBatch = batch;
		}


		/// <summary>
		/// Adds an artist name to the list of artist names.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddGettyArtistName(string artist)
		{
		}


		/// <summary>
		/// Sets the portfolio count.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetOfficialPortfolioCount(int count, bool isVideo)
		{
		}

		#endregion


		#region unpersisting

		/// <summary>
		/// Triggers the assignment of credentials to the dbs model members.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void TriggerCredentialsChanged()
		{
			// A changed sign-in or credentials are kept at the next save.
			DiskDirty = true;
			credentialsChanged?.Invoke();
		}


		/// <summary>
		/// Triggers the reassignment of items from the good/bad keyword database.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void TriggerKeywordingChanged()
		{
			keywordingChanged?.Invoke();
		}


		/// <summary>
		/// Clears the list of known Getty artist names.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetGettyArtistNames ()
		{
		}


		/// <summary>
		/// Whether the logged in user has an istock portfolio
		/// </summary>
		public bool UserHasIstockPortfolio
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}


		/// <summary>
		/// Whether the logged in user has a getty portfolio
		/// </summary>
		public bool UserHasGettyPortfolio
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}


		/// <summary>
		/// Whether the logged in user might have rewards (based on signatory id)
		/// </summary>
		public bool UserHasRewardsAccess
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Writes the base record first; the fields written after it must be read back in the same
		/// order. The record is framed by labels 11 and 12. LoginData and the ACM, iStock and Getty
		/// Credentials are written last, each as a presence bool and its own Persist; then the
		/// AdminFlags and Roles bit sets, Export's groups and format and KeywordSuggestions' types and
		/// options. FieldRestrictions and Session have no record format of their own here and are not
		/// written.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void PersistData(System.IO.BinaryWriter writer)
		{
			base.PersistData(writer);

			PersistSimpleLabel(writer, 11);
			PersistSimpleField(writer, ref CreativeStill);
			PersistSimpleField(writer, ref EditorialStill);
			PersistSimpleField(writer, ref CreativeIllustration);
			PersistSimpleField(writer, ref CreativeVideo);
			PersistSimpleField(writer, ref EditorialVideo);
			PersistSimpleField(writer, ref Domain);
			PersistSimpleField(writer, ref Tier);
			PersistSimpleField(writer, ref UserID);
			PersistSimpleField(writer, ref IntegrationID);
			PersistSimpleField(writer, ref VendorID);
			PersistSimpleField(writer, ref SignatoryID);
			PersistSimpleField(writer, ref ReportedUsername);
			PersistSimpleField(writer, ref IstockUsername);
			PersistSimpleField(writer, ref IstockUserID);
			PersistSimpleField(writer, ref Email);
			PersistSimpleField(writer, ref FirstName);
			PersistSimpleField(writer, ref LastName);
			PersistSimpleField(writer, ref YTDDownloadsImage);
			PersistSimpleField(writer, ref YTDDownloadsIllustration);
			PersistSimpleField(writer, ref YTDDownloadsVideo);
			PersistSimpleField(writer, ref RoyaltyRateImage);
			PersistSimpleField(writer, ref RoyaltyRateIllustration);
			PersistSimpleField(writer, ref RoyaltyRateVideo);
			PersistSimpleField(writer, ref UserCity);
			PersistSimpleField(writer, ref UserState);
			PersistSimpleField(writer, ref UserZIP);
			PersistSimpleField(writer, ref UserCountry);
			PersistSimpleField(writer, ref LastPathAddAsset_CreativeStill);
			PersistSimpleField(writer, ref LastPathAddAsset_CreativeVideo);
			PersistSimpleField(writer, ref LastPathAddAsset_CreativeIllustration);
			PersistSimpleField(writer, ref LastPathAddAsset_EditorialStill);
			PersistSimpleField(writer, ref LastPathAddAsset_EditorialVideo);
			PersistSimpleField(writer, ref LastPathAddRelease);
			PersistSimpleField(writer, ref LastPathExport);
			PersistSimpleField(writer, ref LastPathStatements);
			PersistSimpleField(writer, ref OfficialIstockImagePortfolioCount);
			PersistSimpleField(writer, ref OfficialIstockVideoPortfolioCount);
			PersistSimpleField(writer, ref OfficialGettyImagePortfolioCount);
			PersistSimpleField(writer, ref OfficialGettyVideoPortfolioCount);
			PersistSimpleField(writer, ref ShootCountryMode);
			PersistSimpleField(writer, ref CurShootCountry);
			PersistSimpleField(writer, ref LastUserDataUpdate);
			PersistSimpleField(writer, ref LastV2Import);
			PersistSimpleField(writer, ref LastSync);
			PersistSimpleField(writer, ref LastRecentActivityUpdate);
			PersistSimpleField(writer, ref LastPortfolioFetch);
			PersistSimpleField(writer, ref LastRoyaltyFetch);
			PersistSimpleField(writer, ref LastBoardFetch);
			PersistSimpleField(writer, ref LastBriefFetch);
			PersistSimpleField(writer, ref LastBriefExtFetch);
			PersistSimpleField(writer, ref LastFieldRestrictionFetch);
			PersistSimpleField(writer, ref LastSyncedRoyaltyPeriod);
			PersistSimpleField(writer, ref LastUpload);
			PersistSimpleField(writer, ref LastRewardFetch);
			PersistSimpleField(writer, ref LastSuccessfulEspLogin);
			PersistSimpleField(writer, ref LastRecentActivityHash);
			PersistSimpleField(writer, ref LastRecentActivityViews);
			PersistSimpleField(writer, ref LastRecentActivityInteractions);
			PersistSimpleField(writer, ref _ActiveBatchID);
			PersistSimpleField(writer, ref LastSyncedStatementCount);
			PersistSimpleField(writer, ref LastSyncedStatementPeriodCount);
			PersistSimpleField(writer, ref GTYArtistNames);
			PersistSimpleField(writer, ref Id);
			PersistSimpleField(writer, ref StartupSequence);
			PersistSimpleField(writer, ref DmErrorStartup);
			PersistSimpleField(writer, ref DmErrorKnock100);
			PersistSimpleField(writer, ref DmErrorKnock200);
			PersistSimpleField(writer, ref DmErrorKnock300);
			writer.Write(ESPLoginData != null);
			ESPLoginData?.Persist(writer);
			foreach (Credentials credentials in new[] { ACMCredentials, ISTOCKCredentials, GETTYCredentials })
			{
				writer.Write(credentials != null);
				credentials?.Persist(writer);
			}
			int adminFlags = Flags?.Flags ?? 0;
			PersistSimpleField(writer, ref adminFlags);
			long roleFlags = Roles?.Flags ?? 0;
			PersistSimpleField(writer, ref roleFlags);
			// The export form's choices: the column groups and the file format.
			long exportGroups = Export?.Groups ?? Export.Groups_default;
			PersistSimpleField(writer, ref exportGroups);
			int exportFormat = (int)(Export?.ExportFormat ?? ExportFormat.csv);
			PersistSimpleField(writer, ref exportFormat);
			// The keyword suggestion types and options of Preferences' Keywords tab.
			PersistSimpleField(writer, ref KeywordSuggestions.Types);
			PersistSimpleField(writer, ref KeywordSuggestions.Options);
			PersistSimpleLabel(writer, 12);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool UnpersistData(BinaryReader reader, int persistID)
		{
			// Mirrors PersistData: the base record, then the same fields in the same order.
			if (!base.UnpersistData(reader, persistID))
				return false;

			if (!UnpersistSimpleLabel(reader, 11))
				return false;
			UnpersistSimpleField(reader, ref CreativeStill, persistID);
			UnpersistSimpleField(reader, ref EditorialStill, persistID);
			UnpersistSimpleField(reader, ref CreativeIllustration, persistID);
			UnpersistSimpleField(reader, ref CreativeVideo, persistID);
			UnpersistSimpleField(reader, ref EditorialVideo, persistID);
			UnpersistSimpleField(reader, ref Domain, persistID);
			UnpersistSimpleField(reader, ref Tier, persistID);
			UnpersistSimpleField(reader, ref UserID, persistID);
			UnpersistSimpleField(reader, ref IntegrationID, persistID);
			UnpersistSimpleField(reader, ref VendorID, persistID);
			UnpersistSimpleField(reader, ref SignatoryID, persistID);
			UnpersistSimpleField(reader, ref ReportedUsername, persistID);
			UnpersistSimpleField(reader, ref IstockUsername, persistID);
			UnpersistSimpleField(reader, ref IstockUserID, persistID);
			UnpersistSimpleField(reader, ref Email, persistID);
			UnpersistSimpleField(reader, ref FirstName, persistID);
			UnpersistSimpleField(reader, ref LastName, persistID);
			UnpersistSimpleField(reader, ref YTDDownloadsImage, persistID);
			UnpersistSimpleField(reader, ref YTDDownloadsIllustration, persistID);
			UnpersistSimpleField(reader, ref YTDDownloadsVideo, persistID);
			UnpersistSimpleField(reader, ref RoyaltyRateImage, persistID);
			UnpersistSimpleField(reader, ref RoyaltyRateIllustration, persistID);
			UnpersistSimpleField(reader, ref RoyaltyRateVideo, persistID);
			UnpersistSimpleField(reader, ref UserCity, persistID);
			UnpersistSimpleField(reader, ref UserState, persistID);
			UnpersistSimpleField(reader, ref UserZIP, persistID);
			UnpersistSimpleField(reader, ref UserCountry, persistID);
			UnpersistSimpleField(reader, ref LastPathAddAsset_CreativeStill, persistID);
			UnpersistSimpleField(reader, ref LastPathAddAsset_CreativeVideo, persistID);
			UnpersistSimpleField(reader, ref LastPathAddAsset_CreativeIllustration, persistID);
			UnpersistSimpleField(reader, ref LastPathAddAsset_EditorialStill, persistID);
			UnpersistSimpleField(reader, ref LastPathAddAsset_EditorialVideo, persistID);
			UnpersistSimpleField(reader, ref LastPathAddRelease, persistID);
			UnpersistSimpleField(reader, ref LastPathExport, persistID);
			UnpersistSimpleField(reader, ref LastPathStatements, persistID);
			UnpersistSimpleField(reader, ref OfficialIstockImagePortfolioCount, persistID);
			UnpersistSimpleField(reader, ref OfficialIstockVideoPortfolioCount, persistID);
			UnpersistSimpleField(reader, ref OfficialGettyImagePortfolioCount, persistID);
			UnpersistSimpleField(reader, ref OfficialGettyVideoPortfolioCount, persistID);
			UnpersistSimpleField(reader, ref ShootCountryMode, persistID);
			UnpersistSimpleField(reader, ref CurShootCountry, persistID);
			UnpersistSimpleField(reader, ref LastUserDataUpdate, persistID);
			UnpersistSimpleField(reader, ref LastV2Import, persistID);
			UnpersistSimpleField(reader, ref LastSync, persistID);
			UnpersistSimpleField(reader, ref LastRecentActivityUpdate, persistID);
			UnpersistSimpleField(reader, ref LastPortfolioFetch, persistID);
			UnpersistSimpleField(reader, ref LastRoyaltyFetch, persistID);
			UnpersistSimpleField(reader, ref LastBoardFetch, persistID);
			UnpersistSimpleField(reader, ref LastBriefFetch, persistID);
			UnpersistSimpleField(reader, ref LastBriefExtFetch, persistID);
			UnpersistSimpleField(reader, ref LastFieldRestrictionFetch, persistID);
			UnpersistSimpleField(reader, ref LastSyncedRoyaltyPeriod, persistID);
			UnpersistSimpleField(reader, ref LastUpload, persistID);
			UnpersistSimpleField(reader, ref LastRewardFetch, persistID);
			UnpersistSimpleField(reader, ref LastSuccessfulEspLogin, persistID);
			UnpersistSimpleField(reader, ref LastRecentActivityHash, persistID);
			UnpersistSimpleField(reader, ref LastRecentActivityViews, persistID);
			UnpersistSimpleField(reader, ref LastRecentActivityInteractions, persistID);
			UnpersistSimpleField(reader, ref _ActiveBatchID, persistID);
			UnpersistSimpleField(reader, ref LastSyncedStatementCount, persistID);
			UnpersistSimpleField(reader, ref LastSyncedStatementPeriodCount, persistID);
			UnpersistSimpleField(reader, ref GTYArtistNames, persistID);
			UnpersistSimpleField(reader, ref Id, persistID);
			UnpersistSimpleField(reader, ref StartupSequence, persistID);
			UnpersistSimpleField(reader, ref DmErrorStartup, persistID);
			UnpersistSimpleField(reader, ref DmErrorKnock100, persistID);
			UnpersistSimpleField(reader, ref DmErrorKnock200, persistID);
			UnpersistSimpleField(reader, ref DmErrorKnock300, persistID);
			int minorVersion = persistID & 0xFFFF;
			ESPLoginData = reader.ReadBoolean() ? new LoginData() : null;
			ESPLoginData?.Unpersist(reader, minorVersion);
			ACMCredentials = UnpersistCredentials(reader, minorVersion);
			ISTOCKCredentials = UnpersistCredentials(reader, minorVersion);
			GETTYCredentials = UnpersistCredentials(reader, minorVersion);
			int adminFlags = 0;
			UnpersistSimpleField(reader, ref adminFlags, persistID);
			(Flags ??= new AdminFlags()).Flags = adminFlags;
			long roleFlags = 0;
			UnpersistSimpleField(reader, ref roleFlags, persistID);
			(Roles ??= new Roles()).Flags = roleFlags;
			long exportGroups = Export.Groups_default;
			UnpersistSimpleField(reader, ref exportGroups, persistID);
			int exportFormat = 0;
			UnpersistSimpleField(reader, ref exportFormat, persistID);
			Export ??= new Export();
			Export.Groups = exportGroups;
			Export.ExportFormat = (ExportFormat)exportFormat;
			KeywordSuggestions ??= new KeywordSuggestions();
			UnpersistSimpleField(reader, ref KeywordSuggestions.Types, persistID);
			UnpersistSimpleField(reader, ref KeywordSuggestions.Options, persistID);
			return UnpersistSimpleLabel(reader, 12);
		}

		/// <summary>
		/// Reads one Credentials as PersistData wrote it: a presence bool, then its own record.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Credentials UnpersistCredentials(BinaryReader reader, int minorVersion)
		{
			if (!reader.ReadBoolean())
				return null;
			var credentials = new Credentials();
			credentials.Unpersist(reader, minorVersion);
			return credentials;
		}

		#endregion
			#region list filters and batch selection of the running program

		/// <summary>
		/// The asset list's type choice, kept in Options.AssetListTypeFlags (one bit per type
		/// segment); Any while more than one type is shown, as by default.
		/// </summary>
		public static AssetListType AssetListType
		{
			get
			{
				int flags = App.CUR?.Options?.AssetListTypeFlags ?? 1;
				if (System.Numerics.BitOperations.PopCount((uint)(flags & 0xF)) > 1)
					return AssetListType.Any;
				for (int idx = 0; idx <= (int)AssetListType.CreaIlluOrEdiVid; idx++)
					if ((flags & (1 << idx)) != 0)
						return (AssetListType)idx;
				return AssetListType.CreativeImage;
			}
			set { if (App.CUR?.Options != null) App.CUR.Options.AssetListTypeFlags = 1 << (int)value; }
		}

		/// <summary>
		/// The asset list's status filter, kept in Options.AssetListStatusFlags.
		/// </summary>
		public static AssetListFilter AssetListFilters
		{
			get => (AssetListFilter)(App.CUR?.Options?.AssetListStatusFlags ?? Options.AssetListStatusFlags_Default);
			set { if (App.CUR?.Options != null) App.CUR.Options.AssetListStatusFlags = (int)value; }
		}

		/// <summary>
		/// The batch list's status filter, kept in Options.BatchListStatusFlags.
		/// </summary>
		public static BatchListFilter BatchListFilters
		{
			get => (BatchListFilter)(App.CUR?.Options?.BatchListStatusFlags ?? Options.BatchListStatusFlags_Default);
			set { if (App.CUR?.Options != null) App.CUR.Options.BatchListStatusFlags = (int)value; }
		}

		/// <summary>
		/// The active batch of the running program; null shows all batches.
		/// </summary>
		public static Batch SelectedBatch
		{
			get => App.CUR?.Admin?.ActiveBatch;
			set => App.CUR?.Admin?.SetActiveBatch(value);
		}

		/// <summary>
		/// The IDs of the catalogue's batches.
		/// </summary>
		public static IEnumerable<Guid> IDs => App.CUR?.Batches?.AsList.Select(b => b.ID).ToList() ?? new List<Guid>();

		/// <summary>
		/// The batch that was active before Show All, for Back to Last Selection.
		/// </summary>
		static Batch LastShownBatch;

		/// <summary>
		/// Show All: clears the active batch, remembering it; with none active, goes back to the
		/// remembered one.
		/// </summary>
		public static void BatchShowAll()
		{
			Batch active = SelectedBatch;
			if (active != null)
			{
				LastShownBatch = active;
				SelectedBatch = null;
			}
			else if (LastShownBatch != null && App.CUR?.Batches?.AsList.Contains(LastShownBatch) == true)
				SelectedBatch = LastShownBatch;
		}

		/// <summary>
		/// Leaves the edit of one batch for all batches.
		/// </summary>
		public static void BatchEditExitToAllBatchEditing() => SelectedBatch = null;

		/// <summary>
		/// Opens the batch form for a new batch.
		/// </summary>
		public static void BatchEditCreateNew() => Env.Platform?.DoBatch(null);

		/// <summary>
		/// Raised with true when a bandwidth-heavy job (import) starts and false when it stops.
		/// </summary>
		public static event Action<bool> ReadyForHighBandwidthStateChanged;

		/// <summary>
		/// Whether a bandwidth-heavy job may start now; the sync pane sets it when the user asks for
		/// sync while offline with Auto-Sync on.
		/// </summary>
		public static bool ReadyForHighBandwidth { get; set; }

		/// <summary>
		/// Whether sync can start: it is not running.
		/// </summary>
		public static bool ReadyForSync => !(Macros.Sync?.IsBusy ?? false);

		/// <summary>
		/// Whether sync runs by itself (the sync pane's Auto-Sync), kept in Admin's flags.
		/// </summary>
		public static bool AutoSync { get => App.CUR.Admin.Flags.AutoSync; set => Registration.Keep(() => App.CUR.Admin.Flags.AutoSync = value); }

		#endregion
	}
}
