/*
 * Plain data holders for asset search responses, plus the small response and exception types that
 * go with them. The result containers GTY_Assets, GTY_Images and GTY_Videos derive from GTY_Result
 * and hold lists of GTY_Image and GTY_Video. Both of those derive from the abstract GTY_Asset,
 * which carries the shared metadata and nested detail objects such as keywords, sizes and allowed
 * use. GTY_AssetMasterIDToGTYMap files pairs of ISTOCK and GETTY assets, with status flags, under
 * string keys. Every constructor is empty and no field has an initializer, so each reference
 * member, lists included, starts null, each bool false and each int 0 until a caller assigns it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace EldaTro.Shared
{
	/// <summary>
	/// Pairs the videos and images that were found with the identifiers that were not. The four
	/// lists are independent of one another, and any of them may be null if it was never set.
	/// </summary>
	public class GTY_Assets : GTY_Result
    {
		private List<GTY_Video> _videos;
		private List<GTY_Image> _images;
		/// <summary>
		/// Identifiers that were not found are kept only as strings, so nothing beyond the
		/// identifier is known about them.
		/// </summary>
		private List<string> _imagesNotFound;
		private List<string> _videosNotFound;

		/// <summary>
		/// The setter stores the list reference that is passed in. Changing that list later, from
		/// outside, therefore changes what this object returns.
		/// </summary>
		public List<GTY_Video> videos { get { return _videos; } [MethodImpl(MethodImplOptions.NoInlining)] set { _videos = value; } }

		public List<GTY_Image> images { get { return _images; } [MethodImpl(MethodImplOptions.NoInlining)] set { _images = value; } }

		public List<string> images_not_found { get { return _imagesNotFound; } [MethodImpl(MethodImplOptions.NoInlining)] set { _imagesNotFound = value; } }

		public List<string> videos_not_found { get { return _videosNotFound; } [MethodImpl(MethodImplOptions.NoInlining)] set { _videosNotFound = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GTY_Assets()
		{
		}
    }

	/// <summary>
	/// The constructor is protected, so only subclasses such as GTY_Image and GTY_Video can be
	/// created. Every field is stored exactly as assigned, with no validation or normalisation.
	/// </summary>
	public abstract class GTY_Asset
    {
		private string _id;
		private string _artist;
		private string _copyright;
		private string _title;
		private string _caption;
		private string _assetFamily;
		private string _collectionId;
		private string _collectionName;
		private string _collectionCode;
		private string _country;
		private string _city;
		private string _stateProvince;
		private string _colorType;
		private string _objectName;
		/// <summary>
		/// Nullable, so a missing rank stays null and cannot be confused with a rank of 0.
		/// </summary>
		private int? _qualityRank;
		private string _licenseModel;
		/// <summary>
		/// Both dates are nullable. Null means no value was assigned, not DateTime.MinValue.
		/// </summary>
		private DateTime? _dateCreated;
		private DateTime? _dateSubmitted;
		private GTY_allowed_use _allowedUse;
		private GTY_dimensions _maxDimensions;
		private List<GTY_keyword> _keywords;
		private List<GTY_referral_destination> _referralDestinations;
		private List<GTY_display_size> _displaySizes;
		private List<GTY_download_size> _downloadSizes;

		public string id { get { return _id; } [MethodImpl(MethodImplOptions.NoInlining)] set { _id = value; } }

		public string artist { get { return _artist; } [MethodImpl(MethodImplOptions.NoInlining)] set { _artist = value; } }

		public string copyright { get { return _copyright; } [MethodImpl(MethodImplOptions.NoInlining)] set { _copyright = value; } }
		public string title { get { return _title; } [MethodImpl(MethodImplOptions.NoInlining)] set { _title = value; } }

		public string caption { get { return _caption; } [MethodImpl(MethodImplOptions.NoInlining)] set { _caption = value; } }

		public string asset_family { get { return _assetFamily; } [MethodImpl(MethodImplOptions.NoInlining)] set { _assetFamily = value; } }

		public string collection_id { get { return _collectionId; } [MethodImpl(MethodImplOptions.NoInlining)] set { _collectionId = value; } }

		public string collection_name { get { return _collectionName; } [MethodImpl(MethodImplOptions.NoInlining)] set { _collectionName = value; } }

		public string collection_code { get { return _collectionCode; } [MethodImpl(MethodImplOptions.NoInlining)] set { _collectionCode = value; } }

		public string country { get { return _country; } [MethodImpl(MethodImplOptions.NoInlining)] set { _country = value; } }

		public string city { get { return _city; } [MethodImpl(MethodImplOptions.NoInlining)] set { _city = value; } }

		public string state_province { get { return _stateProvince; } [MethodImpl(MethodImplOptions.NoInlining)] set { _stateProvince = value; } }

		public string color_type { get { return _colorType; } [MethodImpl(MethodImplOptions.NoInlining)] set { _colorType = value; } }

		public string object_name { get { return _objectName; } [MethodImpl(MethodImplOptions.NoInlining)] set { _objectName = value; } }

		public int? quality_rank { get { return _qualityRank; } [MethodImpl(MethodImplOptions.NoInlining)] set { _qualityRank = value; } }

		public string license_model { get { return _licenseModel; } [MethodImpl(MethodImplOptions.NoInlining)] set { _licenseModel = value; } }

		public DateTime? date_created { get { return _dateCreated; } [MethodImpl(MethodImplOptions.NoInlining)] set { _dateCreated = value; } }

		public DateTime? date_submitted { get { return _dateSubmitted; }  [MethodImpl(MethodImplOptions.NoInlining)] set { _dateSubmitted = value; } }

		/// <summary>
		/// Nested single objects stay null unless assigned, so read them as
		/// allowed_use?.how_can_i_use_it rather than dereferencing them directly.
		/// </summary>
		public GTY_allowed_use allowed_use { get { return _allowedUse; } [MethodImpl(MethodImplOptions.NoInlining)] set { _allowedUse = value; } }

		public GTY_dimensions max_dimensions { get { return _maxDimensions; } [MethodImpl(MethodImplOptions.NoInlining)] set { _maxDimensions = value; } }

		/// <summary>
		/// All four list properties start null. Check for null before iterating, because a foreach
		/// over an unset list throws NullReferenceException.
		/// </summary>
		public List<GTY_keyword> keywords { get { return _keywords; } [MethodImpl(MethodImplOptions.NoInlining)] set { _keywords = value; } }

		public List<GTY_referral_destination> referral_destinations { get { return _referralDestinations; } [MethodImpl(MethodImplOptions.NoInlining)] set { _referralDestinations = value; } }

		public List<GTY_display_size> display_sizes { get { return _displaySizes; } [MethodImpl(MethodImplOptions.NoInlining)] set { _displaySizes = value; } }

		public List<GTY_download_size> download_sizes { get { return _downloadSizes; } [MethodImpl(MethodImplOptions.NoInlining)] set { _downloadSizes = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected GTY_Asset()
		{
		}
    }

	/// <summary>
	/// Holds one alternative identifier. In this code only GTY_Image refers to it, through
	/// alternative_ids.
	/// </summary>
	public class GTY_alternative_ids
	{
		private string _iStockPhoto;

		public string IStockPhoto { get { return _iStockPhoto; } [MethodImpl(MethodImplOptions.NoInlining)] set { _iStockPhoto = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GTY_alternative_ids()
		{
		}
	}

	/// <summary>
	/// A keyword entry made of an id, its text and a type label. All three are free strings with no
	/// fixed set of values enforced here.
	/// </summary>
	public class GTY_keyword
	{
		private string _keywordId;
		private string _text;
		private string _type;

		public string keyword_id { get { return _keywordId; } [MethodImpl(MethodImplOptions.NoInlining)] set { _keywordId = value; } }
		public string text { get { return _text; } [MethodImpl(MethodImplOptions.NoInlining)] set { _text = value; } }
		public string type { get { return _type; } [MethodImpl(MethodImplOptions.NoInlining)] set { _type = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public GTY_keyword()
		{
		}
	}

	/// <summary>
	/// Pairs a site name with a uri. The uri is kept as a plain string, not parsed or checked as a
	/// Uri.
	/// </summary>
	public class GTY_referral_destination
	{
		private string _siteName;

		private string _uri;

		public string site_name { get { return _siteName; } [MethodImpl(MethodImplOptions.NoInlining)] set { _siteName = value; } }

		public string uri { get { return _uri; } [MethodImpl(MethodImplOptions.NoInlining)] set { _uri = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GTY_referral_destination()
		{
		}

	}

	public class GTY_allowed_use
	{
		private string _howCanIUseIt;

		private string _releaseInfo;

		public string how_can_i_use_it { get { return _howCanIUseIt; } [MethodImpl(MethodImplOptions.NoInlining)] set { _howCanIUseIt = value; } }

		public string release_info { get { return _releaseInfo; } [MethodImpl(MethodImplOptions.NoInlining)] set { _releaseInfo = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GTY_allowed_use()
		{
		}
	}

	/// <summary>
	/// Plain ints that default to 0. An unset max_dimensions of 0 by 0 therefore looks the same as
	/// one explicitly set to zero.
	/// </summary>
	public class GTY_dimensions
	{
		private int _height;

		private int _width;

		public int height { get { return _height; } [MethodImpl(MethodImplOptions.NoInlining)] set { _height = value; } }

		public int width { get { return _width; } [MethodImpl(MethodImplOptions.NoInlining)] set { _width = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GTY_dimensions()
		{
		}
	}

	/// <summary>
	/// is_watermarked defaults to false. An entry whose flag was never assigned reads as not
	/// watermarked.
	/// </summary>
	public class GTY_display_size
	{
		private bool _isWatermarked;
		private string _name;
		private string _uri;
		public bool is_watermarked { get { return _isWatermarked; } [MethodImpl(MethodImplOptions.NoInlining)] set { _isWatermarked = value; } }

		public string name { get { return _name; } [MethodImpl(MethodImplOptions.NoInlining)] set { _name = value; } }

		public string uri { get { return _uri; } [MethodImpl(MethodImplOptions.NoInlining)] set { _uri = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GTY_display_size()
		{
		}
	}

	/// <summary>
	/// frame_size is a free string. It is not split into width and height here.
	/// </summary>
	public class GTY_download_size
	{
		private string _frameSize;

		public string frame_size { get { return _frameSize; } [MethodImpl(MethodImplOptions.NoInlining)] set { _frameSize = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GTY_download_size()
		{
		}
	}

	/// <summary>
	/// Both dictionaries are null on a new instance. Assign them before calling Add or doing a
	/// lookup, or the call throws NullReferenceException.
	/// </summary>
	public class GTY_AssetMasterIDToGTYMap
	{
		private Dictionary<string, GTY_AssetForKey<GTY_Image>> _images;
		private Dictionary<string, GTY_AssetForKey<GTY_Video>> _videos;
		public Dictionary<string, GTY_AssetForKey<GTY_Image>> Images { get { return _images; } [MethodImpl(MethodImplOptions.NoInlining)] set { _images = value; } }

		public Dictionary<string, GTY_AssetForKey<GTY_Video>> Videos { get { return _videos; } [MethodImpl(MethodImplOptions.NoInlining)] set { _videos = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GTY_AssetMasterIDToGTYMap()
		{
		}
	}

	/// <summary>
	/// The constraint T : GTY_Asset limits T to the asset types, here GTY_Image or GTY_Video. One
	/// instance holds up to one asset from each of two sources together with status flags.
	/// </summary>
	public class GTY_AssetForKey<T> where T : GTY_Asset
	{
		private T _istock;

		private T _getty;

		private bool _discoveredByArtistSearch;

		private bool _confirmedByArtistSearch;

		private bool _isValid;

		/// <summary>
		/// The Was* flags sit beside the current-state flags IsValid and OnESP. Nothing in this
		/// class keeps them consistent with one another or with which of ISTOCK and GETTY is set.
		/// </summary>
		private bool _wasValid;

		private bool _wasOnIstock;

		private bool _wasOnGetty;

		private bool _onEsp;

		/// <summary>
		/// Either asset may be null. For example, an entry might have GETTY set and ISTOCK null
		/// while WasOnISTOCK is true, because no setter updates another member.
		/// </summary>
		public T ISTOCK { get { return _istock; } [MethodImpl(MethodImplOptions.NoInlining)] set { _istock = value; } }

		public T GETTY { get { return _getty; } [MethodImpl(MethodImplOptions.NoInlining)] set { _getty = value; } }

		public bool DiscoveredByArtistSearch { get { return _discoveredByArtistSearch; } [MethodImpl(MethodImplOptions.NoInlining)] set { _discoveredByArtistSearch = value; } }

		public bool ConfirmedByArtistSearch { get { return _confirmedByArtistSearch; } [MethodImpl(MethodImplOptions.NoInlining)] set { _confirmedByArtistSearch = value; } }

		public bool IsValid { get { return _isValid; } [MethodImpl(MethodImplOptions.NoInlining)] set { _isValid = value; } }

		public bool WasValid { get { return _wasValid; } [MethodImpl(MethodImplOptions.NoInlining)] set { _wasValid = value; } }

		public bool WasOnISTOCK { get { return _wasOnIstock; } [MethodImpl(MethodImplOptions.NoInlining)] set { _wasOnIstock = value; } }

		public bool WasOnGETTY { get { return _wasOnGetty; } [MethodImpl(MethodImplOptions.NoInlining)] set { _wasOnGetty = value; } }

		public bool OnESP { get { return _onEsp; } [MethodImpl(MethodImplOptions.NoInlining)] set { _onEsp = value; } }
	}

	/// <summary>
	/// A result container that holds only images. It is null until assigned, like every list here.
	/// </summary>
	public class GTY_Images : GTY_Result
	{
		private List<GTY_Image> _images;
		public List<GTY_Image> images { get { return _images; } [MethodImpl(MethodImplOptions.NoInlining)] set { _images = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GTY_Images()
		{
		}
	}

	/// <summary>
	/// Adds an alternative identifier object and a graphical style to the shared asset metadata.
	/// Both are null until set.
	/// </summary>
	public class GTY_Image : GTY_Asset
	{
		private GTY_alternative_ids _alternativeIds;
		private string _graphicalStyle;
		public GTY_alternative_ids alternative_ids { get { return _alternativeIds; } [MethodImpl(MethodImplOptions.NoInlining)] set { _alternativeIds = value; } }

		public string graphical_style { get { return _graphicalStyle; } [MethodImpl(MethodImplOptions.NoInlining)] set { _graphicalStyle = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GTY_Image()
		{
		}
	}

	public class GTY_Videos : GTY_Result
    {
		/// <summary>
		/// Unlike the lists in the other containers, this is a public field and not a property.
		/// Code that reads only properties will not see it.
		/// </summary>
		public List<GTY_Video> videos;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GTY_Videos()
		{
		}
	}

	/// <summary>
	/// Declares no members of its own. A video carries only the GTY_Asset metadata, and the type
	/// alone tells it apart from an image.
	/// </summary>
	public class GTY_Video : GTY_Asset
    {

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GTY_Video()
		{
		}
	}

	/// <summary>
	/// ErrorStr has no setter and returns null on every call. An APIVoid therefore never reports an
	/// error string.
	/// </summary>
	public class APIVoid : IAPI_Response
    {
		public string ErrorStr { get { return null; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public APIVoid()
		{
		}
	}

	/// <summary>
	/// Wraps a single message string, which is null until assigned.
	/// </summary>
	public class APIMessage
	{
		private string _message;

		public string message { get { return _message; } [MethodImpl(MethodImplOptions.NoInlining)] set { _message = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public APIMessage()
		{
		}
	}

	/// <summary>
	/// There is no constructor that takes a message, so Message is always the default text
	/// Exception supplies.
	/// </summary>
	public class APITimeoutException : Exception
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public APITimeoutException()
		{
		}
	}

	/// <summary>
	/// The message is passed to the base Exception, so it appears as Message wherever this
	/// exception is caught or logged.
	/// </summary>
	public class APIFatalException : Exception
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public APIFatalException(string message) : base(message)
		{
		}
    }
}
