/*
 * Models a contribution's metadata fields and can build one from an Asset and a keyword list. The
 * asset constructor throws NotImplementedException for two product families and for any asset type
 * other than image or video, before it assigns anything. It then copies the product path, the
 * keywords, the title and the description, and walks the asset's metadata properties by kind to
 * fill a handful of fields. Of the many properties, that constructor sets only id, keywords,
 * headline, caption, camera_shot_date, created_date, city, country_of_shoot, frame_rate, source
 * and iptc_category. The parameterless constructor leaves every property at its default.
 */
using System;
using System.Collections.Generic;

using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EldaTro.Shared
{
	public class ESP_Contribution_PUT
	{
		#region Properties
		/// <summary>
		/// id comes from asset.ProdReference.ProdPath in the asset constructor, not from any
		/// metadata property.
		/// </summary>
		private string _id;
		public string id
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _id; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _id = value; }
			}

		/// <summary>
		/// headline starts as asset.Title and is overwritten by each title or add-media title
		/// property whose status is OK, so the last such property met in the metadata loop wins.
		/// </summary>
		private string _headline;
		public string headline
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _headline; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _headline = value; }
			}

		/// <summary>
		/// caption starts as asset.Desc and is replaced by any caption, description, extended
		/// English description or add-media caption property with OK status; a property with any
		/// other status leaves the earlier value in place.
		/// </summary>
		private string _caption;
		public string caption
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _caption; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _caption = value; }
			}

		/// <summary>
		/// camera_shot_date is the shot-created property passed through
		/// DeepTools.FormatTimestamp_API; the value is unboxed to DateTime first, so a null value
		/// or one of another type throws during construction.
		/// </summary>
		private string _camera_shot_date;
		public string camera_shot_date
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _camera_shot_date; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _camera_shot_date = value; }
			}

		/// <summary>
		/// created_date follows the same unboxing and formatting rule as camera_shot_date, taken
		/// from the created-at property.
		/// </summary>
		private string _created_date;
		public string created_date
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _created_date; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _created_date = value; }
			}

		/// <summary>
		/// keywords holds the caller's list itself, not a copy, so later changes to that list show
		/// up here.
		/// </summary>
		private List<ESP_SubmissionTermUpdate> _keywords;
		public List<ESP_SubmissionTermUpdate> keywords
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _keywords; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _keywords = value; }
			}

		private string _poster_timecode;
		public string poster_timecode
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _poster_timecode; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _poster_timecode = value; }
			}

		private List<string> _content_warnings;
		public List<string> content_warnings
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _content_warnings; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _content_warnings = value; }
			}

		/// <summary>
		/// country_of_shoot takes the property value's ToString(); a null value leaves the field
		/// null because of the ?. call.
		/// </summary>
		private string _country_of_shoot;
		public string country_of_shoot
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _country_of_shoot; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _country_of_shoot = value; }
			}

		private string _file_name;
		public string file_name
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _file_name; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _file_name = value; }
			}

		private string _mime_type;
		public string mime_type
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _mime_type; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _mime_type = value; }
			}

		private string _raster_file_name;
		public string raster_file_name
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _raster_file_name; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _raster_file_name = value; }
			}

		private string _raster_mime_type;
		public string raster_mime_type
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _raster_mime_type; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _raster_mime_type = value; }
			}

		/// <summary>
		/// nominate_for_signature_plus is a nullable bool, so an instance that never sets it holds
		/// null rather than false; the same holds for rank and for the editorial, exclusive and
		/// ready-for-sale flags further down.
		/// </summary>
		private bool? _nominate_for_signature_plus;
		public bool? nominate_for_signature_plus
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _nominate_for_signature_plus; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _nominate_for_signature_plus = value; }
			}

		private string _event_id;
		public string event_id
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _event_id; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _event_id = value; }
			}

		private string _mastered_to_compression;
		public string mastered_to_compression
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _mastered_to_compression; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _mastered_to_compression = value; }
			}

		private string _clip_type;
		public string clip_type
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _clip_type; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _clip_type = value; }
			}

		private string _media_format;
		public string media_format
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _media_format; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _media_format = value; }
			}

		private string _frame_composition;
		public string frame_composition
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _frame_composition; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _frame_composition = value; }
			}

		/// <summary>
		/// frame_rate is text, not a number: the asset constructor writes the
		/// numerator-over-denominator ratio with up to three decimals in invariant culture, so the
		/// decimal separator is always a dot.
		/// </summary>
		private string _frame_rate;
		public string frame_rate
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _frame_rate; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _frame_rate = value; }
			}

		private string _frame_size;
		public string frame_size
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _frame_size; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _frame_size = value; }
			}

		private string _original_frame_composition;
		public string original_frame_composition
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _original_frame_composition; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _original_frame_composition = value; }
			}

		private string _original_frame_rate;
		public string original_frame_rate
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _original_frame_rate; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _original_frame_rate = value; }
			}

		private string _original_frame_size;
		public string original_frame_size
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _original_frame_size; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _original_frame_size = value; }
			}

		private string _original_media_format;
		public string original_media_format
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _original_media_format; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _original_media_format = value; }
			}

		private string _alternate_id;
		public string alternate_id
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _alternate_id; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _alternate_id = value; }
			}

		/// <summary>
		/// rank is a nullable int, so an unset rank (null) stays distinct from a rank of zero.
		/// </summary>
		private int? _rank;
		public int? rank
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _rank; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _rank = value; }
			}

		/// <summary>
		/// city is copied with ?.ToString(), so a null property value stays null.
		/// </summary>
		private string _city;
		public string city
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _city; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _city = value; }
			}

		private string _province_state;
		public string province_state
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _province_state; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _province_state = value; }
			}

		private string _content_provider_name;
		public string content_provider_name
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _content_provider_name; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _content_provider_name = value; }
			}

		private string _content_provider_title;
		public string content_provider_title
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _content_provider_title; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _content_provider_title = value; }
			}

		private string _credit_line;
		public string credit_line
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _credit_line; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _credit_line = value; }
			}

		private string _copyright;
		public string copyright
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _copyright; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _copyright = value; }
			}

		private string _parent_source;
		public string parent_source
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _parent_source; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _parent_source = value; }
			}

		private string _risk_category;
		public string risk_category
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _risk_category; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _risk_category = value; }
			}

		private string _collection_code;
		public string collection_code
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _collection_code; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _collection_code = value; }
			}

		private List<string> _site_destination;
		public List<string> site_destination
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _site_destination; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _site_destination = value; }
			}

		private string _preferred_license_model;
		public string preferred_license_model
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _preferred_license_model; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _preferred_license_model = value; }
			}

		private bool? _editorial_use_only;
		public bool? editorial_use_only
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _editorial_use_only; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _editorial_use_only = value; }
			}

		private bool? _exclusive_to_getty;
		public bool? exclusive_to_getty
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _exclusive_to_getty; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _exclusive_to_getty = value; }
			}

		private bool? _ready_for_sale;
		public bool? ready_for_sale
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _ready_for_sale; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _ready_for_sale = value; }
			}

		private bool? _exclusive_coverage;
		public bool? exclusive_coverage
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _exclusive_coverage; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _exclusive_coverage = value; }
			}

		private string _media_type;
		public string media_type
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _media_type; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _media_type = value; }
			}

		private string _visual_color;
		public string visual_color
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _visual_color; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _visual_color = value; }
			}

		private string _release_information;
		public string release_information
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _release_information; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _release_information = value; }
			}

		/// <summary>
		/// source is filled from the source-file property, not from the property kind named source,
		/// which the constructor skips.
		/// </summary>
		private string _source;
		public string source
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _source; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _source = value; }
			}

		private string _source_code;
		public string source_code
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _source_code; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _source_code = value; }
			}

		private string _shot_speed;
		public string shot_speed
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _shot_speed; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _shot_speed = value; }
			}

		private string _pixel_aspect_ratio;
		public string pixel_aspect_ratio
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _pixel_aspect_ratio; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _pixel_aspect_ratio = value; }
			}

		private string _pulled_reason;
		public string pulled_reason
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _pulled_reason; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _pulled_reason = value; }
			}

		/// <summary>
		/// iptc_category is copied from the IPTC category property; the IPTC subjects category kind
		/// is skipped, and the constructor never sets iptc_subjects.
		/// </summary>
		private string _iptc_category;
		public string iptc_category
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _iptc_category; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _iptc_category = value; }
			}

		private string _iptc_caption_writer;
		public string iptc_caption_writer
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _iptc_caption_writer; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _iptc_caption_writer = value; }
			}

		private string _special_instructions;
		public string special_instructions
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _special_instructions; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _special_instructions = value; }
			}

		private string _recorded_date;
		public string recorded_date
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _recorded_date; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _recorded_date = value; }
			}

		private List<string> _iptc_subjects;
		public List<string> iptc_subjects
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _iptc_subjects; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _iptc_subjects = value; }
			}
		#endregion

		#region Constructors
		/// <summary>
		/// Leaves every property at its default; callers assign the fields they need.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ESP_Contribution_PUT()
			{
			}

		/// <summary>
		/// asset must be non-null with non-null ProdReference and Data, or the first switch throws
		/// NullReferenceException; keyw is stored as given.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ESP_Contribution_PUT(Asset asset, List<ESP_SubmissionTermUpdate> keyw)
			{
			/// <remarks>
			/// Not all assets can be handled this this vesion of the API
			/// </remarks>
			switch(asset.ProdReference.ProdId)
				{
				// The product family check runs first, so an asset from either of these two
				// families throws even when its type is supported; every other family falls
				// through to the type check.
				case ProductFamilyKind_.GettyImages:
					throw new NotImplementedException($"Getty not implemented yet");
				case ProductFamilyKind_.ShutterStock:
					throw new NotImplementedException($"Shutterstock not implemented yet");
				default:
					break;
				}

			switch(asset.Data.Type)
				{
				// Image and video pass through without changes and take the same path through the
				// metadata loop below.
				case AssetKind_.Image:
					{
					break;
					}
				case AssetKind_.Video:
					{
					break;
					}
				// Zip and every other type stop construction here, before any property is
				// assigned.
				case AssetKind_.Zip:
					throw new NotImplementedException($"Shutterstock not implemented yet");
				default:
					throw new NotImplementedException($"{asset.Data.Type} not implemented");
				}

			id = asset.ProdReference.ProdPath;
			keywords = keyw;

			// The serialized keywords only feed the text passed to Bro.FullInfo_App; a null keyw
			// serializes to the text "null" rather than throwing.
			string keyw_str =JsonSerializer.Serialize(keyw);
			Bro.FullInfo_App($"Keywords={keyw_str}");
		
			// Title and description are assigned before the loop, so they act as fallbacks that
			// OK-status metadata can overwrite.
			headline = asset.Title;
			caption = asset.Desc;

			// Each metadata property is handled by its kind; the enumeration order of
			// Properties.Values decides which of several caption or title sources is kept.
			foreach(var prop in asset.Data.Properties.Values)
				{
                switch(prop.PropKind)
					{
					case MetaPropKind_.shot_created_at_:
						camera_shot_date = DeepTools.FormatTimestamp_API((DateTime)prop.Value);
						break;

					case MetaPropKind_.city_:
						city = prop.Value?.ToString();
						break;

					// The frame rate is the numerator over the denominator, set once both are known.
					case MetaPropKind_.video_rate_num_:
					case MetaPropKind_.video_rate_den_:
						var rates = asset.Data.Properties;
						if (rates.TryGetValue(MetaPropKind_.video_rate_num_, out var rateNum) && rates.TryGetValue(MetaPropKind_.video_rate_den_, out var rateDen))
							frame_rate = (Convert.ToDouble(rateNum.Value) / Convert.ToDouble(rateDen.Value)).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
						break;

					case MetaPropKind_.source_file_:
						source = prop.Value?.ToString();
						break;

					case MetaPropKind_.iptc_category_:
						iptc_category = prop.Value?.ToString();
						break;

					case MetaPropKind_.country_of_shoot_:
						country_of_shoot = prop.Value?.ToString();
						break;

					case MetaPropKind_.created_at_:
						created_date = DeepTools.FormatTimestamp_API((DateTime)prop.Value);
						break;

					// All four kinds compete for caption. With an OK description met before an OK
					// caption, the caption text is kept; a non-OK status only passes the status to
					// Bro.Warning_App and keeps the prior caption.
					case MetaPropKind_.caption_:
					case MetaPropKind_.description_:
					case MetaPropKind_.extended_description_en_:
					case MetaPropKind_.add_media_caption_:
						{
						switch(prop.Status)
							{
							case MetaCsvStatus.OK:
								caption = prop.Value?.ToString();
								break;

							default:
							Bro.Warning_App($"status={prop.Status}");
							break;
							}
						break;
						}

					// Title and add-media title feed the headline under the same status rule as
					// the caption.
					case MetaPropKind_.title_:
					case MetaPropKind_.add_media_title_:
						{
						switch(prop.Status)
							{
							case MetaCsvStatus.OK:
								headline = prop.Value?.ToString();
								break;

							default:
							Bro.Warning_App($"status={prop.Status}");
							break;
							}
						break;
						}

					// GPS data has no target field and is skipped without any report.
					case MetaPropKind_.gps_:
						{
						break;
						}

					// These kinds, and rating below, are matched but mapped to no field, so they
					// are dropped without the report that unmatched kinds get.
					case MetaPropKind_.bit_rate_:
					case MetaPropKind_.duration_:
					case MetaPropKind_.thumbnails_available_:
					case MetaPropKind_.iptc_subjects_category_:
					case MetaPropKind_.source_:
						{
						break;
                        }
					case MetaPropKind_.rating_:
						{
						break;
						}
						
					// Any other kind is passed to Bro.Important_App with the kind as argument and
					// then skipped, so unmatched metadata does not stop construction.
					default:
						Bro.Important_App("?= {0}", prop.PropKind);
						break;
                    }
                }
			}
		#endregion
		}
	}
