/*
 * Wraps one contribution record as its serialized fields and derives typed values from them on
 * demand: local times, status flags, a numeric ID, a shoot country, nomination and warning flags,
 * a collection and a views band. Each derived property recomputes on every read and nothing is
 * cached. The ID and collection results also depend on the global EldaTroApp.esp_settings.ID, so
 * the same record can yield different values under different settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	public class ESP_Contribution : ESP_Response
	{
		#region SERIALIZED PROPERTIES
		public string id { 
			get; set; }

		/// <summary>
		/// Numeric text; IStockID converts it with Convert.ToInt64, so non-numeric text throws
		/// FormatException on that read.
		/// </summary>
		public string master_id { 
			get; set; }

		public string istock_master_id {
			get; set; }

		public string submission_batch_id {
			get; set; }
		
		public string upload_bucket { 
			get; set; }
		
		public string headline { 
			get; set; }
		
		public string caption { 
			get; set; }
		
		public string poster_timecode { 
			get; set; }
		
		public string collection_cfw_name { 
			get; set; }
		
		public string country_of_shoot { 
			get; set; }
		
		public string mime_type { 
			get; set; }
		
		public string file_name { 
			get; set; }
		
		public string file_path { 
			get; set; }
		
		public string raster_file_name { 
			get; set; }
		
		public string raster_mime_type { 
			get; set; }
		
		public string thumbnail_url { 
			get; set; }
		
		/// <summary>
		/// Takes precedence over reviewer_nominated_for_signature_plus in NominatedForSPlus
		/// whenever it is non-null.
		/// </summary>
		public bool? nominate_for_signature_plus {
			get; set;
		}
		
		public bool? reviewer_nominated_for_signature_plus {
			get; set;
		}
		
		public string event_id {
			get; set;
		}
		
		public bool? submittable {
			get; set;
		}
		
		/// <summary>
		/// Raw status text, matched case-sensitively by IsSubmittedQueuedOrAccepted,
		/// UploadIsInvalid, MetadataExtractionDone and Status.
		/// </summary>
		public string status {
			get; set;
		}
		
		public string esp_media_type {
			get; set;
		}
		
		public string storage_url {
			get; set;
		}
		
		public string raster_storage_url {
			get; set;
		}
		
		public string extracted_poster_timecode {
			get; set;
		}
		
		public List<string> content_warnings { 
			get; set; }
		
		public List<ESP_SubmissionTermUpdate> keywords { 
			get; set; }
		
		public bool? file_uploaded {
			get; set;
		}
		
		public bool? extracted_metadata_present {
			get; set;
		}
		
		public bool? metadata_extraction_timeout {
			get; set;
		}
		
		public int? image_height {
			get; set;
		}
		
		public int? image_width {
			get; set;
		}
		
		public string image_orientation {
			get; set;
		}
		
		public bool? audio {
			get; set;
		}
		
		public string clip_length {
			get; set;
		}
		
		public string frame_composition {
			get; set;
		}
		
		public string frame_rate {
			get; set;
		}
		
		public string frame_size {
			get; set;
		}
		
		public string mastered_to_compression {
			get; set;
		}
		
		public string clip_type {
			get; set;
		}
		
		public string media_format {
			get; set;
		}
		
		public string original_frame_composition {
			get; set;
		}
		
		public string original_frame_rate {
			get; set;
		}
		
		public string original_frame_size {
			get; set;
		}
		
		public string original_media_format {
			get; set;
		}
		
		public string brief_notes {
			get; set;
		}
		
		public string asset_views {
			get; set;
		}
		
		public bool? is_for_sale {
			get; set;
		}
		
		public string alternate_id {
			get; set;
		}
		
		public int? rank {
			get; set;
		}
		
		/// <summary>
		/// Read by ShootCountry as a fallback when country_of_shoot is empty, expecting a "City,
		/// Country" pair.
		/// </summary>
		public string city {
			get; set;
		}
		
		public string province_state {
			get; set;
		}
		
		public string content_provider_name {
			get; set;
		}
		
		public string content_provider_title {
			get; set;
		}
		
		public string credit_line {
			get; set;
		}
		
		public string copyright {
			get; set;
		}
		
		public string parent_source {
			get; set;
		}
		
		public string risk_category {
			get; set;
		}
		
		public string collection_code {
			get; set;
		}
		
		public List<string> site_destination {
			get; set;
		}
		
		public string preferred_license_model {
			get; set;
		}
		
		public bool? editorial_use_only {
			get; set;
		}
		
		public bool? exclusive_to_getty {
			get; set;
		}
		
		public bool? exclusive_coverage {
			get; set;
		}
		
		public bool? ready_for_sale {
			get; set;
		}
		
		public string media_type {
			get; set;
		}
		
		public string visual_color {
			get; set;
		}
		
		public string release_information {
			get; set;
		}
		
		public string source {
			get; set;
		}
		
		public string source_code {
			get; set;
		}
		
		public string shot_speed {
			get; set;
		}
		
		public string pixel_aspect_ratio {
			get; set;
		}
		
		public string special_instructions {
			get; set;
		}
		
		public string pulled_reason {
			get; set;
		}
		
		public string iptc_category {
			get; set;
		}
		
		public List<string> iptc_subjects {
			get; set;
		}
		
		public string camera_shot_date {
			get; set;
		}
		
		/// <summary>
		/// Kept as text and parsed only when CreatedDate is read.
		/// </summary>
		public string created_date {
			get; set;
		}
		
		public DateTime? submitted_at {
			get; set;
		}
		
		public DateTime? created_at {
			get; set;
		}
		
		public DateTime? updated_at {
			get; set;
		}
		
		public DateTime? published_at {
			get; set;
		}
		
		public DateTime? metadata_extraction_started_at {
			get; set;
		}
		
		public DateTime? recorded_date {
			get; set;
		}
		#endregion


		#region CALCULATED PROPERTIES
		/// <summary>
		/// ToLocalTime treats a value of Unspecified kind as UTC and returns a Local-kind value
		/// unchanged; null stays null.
		/// </summary>
		public DateTime? SubmittedAt {
			get {
				return this.submitted_at?.ToLocalTime();
			}
		}
		
		public DateTime? CreatedAt {
			get {
				return this.created_at?.ToLocalTime();
			}
		}
		
		public DateTime? UpdatedAt {
			get {
				return this.updated_at?.ToLocalTime();
			}
		}
		
		public DateTime? PublishedAt {
			get {
				return this.published_at?.ToLocalTime();
			}
		}
		
		public DateTime? RecordedDate {
			get {
				return this.recorded_date?.ToLocalTime();
			}
		}
		
		/// <summary>
		/// A null status compares unequal to every literal, so this returns false.
		/// </summary>
		public bool IsSubmittedQueuedOrAccepted {
			get {
				return (this.status == "submitted" || this.status == "queued" || this.status == "accepted");
			}
		}
		
		public bool UploadIsInvalid {
			get {
				return (this.status == "file_upload_failed" || this.status == "metadata_extraction_failed_type");
			}
		}
		
		public bool MetadataExtractionDone {
			get {
				return this.status == "metadata_extraction_success";
			}
		}
		
		/// <summary>
		/// Convert.ToInt64 turns a null master_id into 0, so the result is then 0 or 1000000000.
		/// Example: master_id "12345" with a settings ID starting "W" gives 1000012345. The prefix
		/// test here differs from IstockCollection, which needs the ID to equal "W" exactly.
		/// </summary>
		public long IStockID {
			get {
				if (EldaTroApp.esp_settings.ID.StartsWith("W")) {
					return Convert.ToInt64(this.master_id) + 1000000000;
				} else {
					return Convert.ToInt64(this.master_id);
				}
			}
		}
		
		/// <summary>
		/// Statuses outside the five listed, such as "metadata_extraction_success" or
		/// "file_upload_failed", map to AssetStatus.None, as does any status NonEmptyString
		/// rejects.
		/// </summary>
		public AssetStatus Status {
			get {
				if (NonEmptyString(this.status)) {
					switch (this.status) {
						case "analyzed":
							return AssetStatus.Analyzed;
						case "submitted":
							return AssetStatus.Submitted;
						case "queued":
							return AssetStatus.Queued;
						case "accepted":
							return AssetStatus.Accepted;
						case "rejected":
							return AssetStatus.Rejected;
						default:
							return AssetStatus.None;
					}
				} else {
					return AssetStatus.None;
				}
			}
		}
		
		/// <summary>
		/// Unlike the timestamp properties, the parsed value is not converted to local time.
		/// Convert.ToDateTime parses with the current culture and throws FormatException on an
		/// empty or malformed string; only null yields null.
		/// </summary>
		public DateTime? CameraShotDate {
			get {
				if (this.camera_shot_date != null) {
					return Convert.ToDateTime(this.camera_shot_date);
				} else {
					return null;
				}
			}
		}
		
		public DateTime? CreatedDate {
			get {
				if (this.created_date != null) {
					return Convert.ToDateTime(this.created_date);
				} else {
					return null;
				}
			}
		}
		
		/// <summary>
		/// The fallback passes the text after the comma unchanged, so "Paris, France" looks up "
		/// France" with its leading space. A city with no comma or more than one, such as "Paris,
		/// Ile, France", gives null.
		/// </summary>
		public Country ShootCountry {
			get {
				List<string> chunks;
				
				if (NonEmptyString(this.country_of_shoot)) {
					return EldaTroApp.Countries.GetCountry(this.country_of_shoot);
				} else if (this.city != null) {
					chunks = this.city.Split(',').ToList();
					
					if (chunks.Count == 2) {
						Country result = EldaTroApp.Countries.GetCountry(chunks[1]);
						if (result != null) {
							return result;
						}
					}
				}
				
				return null;
			}
		}
		
		/// <summary>
		/// The contributor flag wins even when false: nominate false with reviewer true returns
		/// false. The reviewer flag counts only when the contributor flag is null.
		/// </summary>
		public bool NominatedForSPlus {
			get {
				if (this.nominate_for_signature_plus == null && this.reviewer_nominated_for_signature_plus == null) {
					return false;
				} else if (this.nominate_for_signature_plus == null) {
					return this.reviewer_nominated_for_signature_plus == true;
				} else {
					return this.nominate_for_signature_plus == true;
				}
			}
		}
		
		/// <summary>
		/// A null list gives a fresh AssetContentWarnings with no flags set by this code.
		/// </summary>
		public AssetContentWarnings ContentWarnings {
			get {
				AssetContentWarnings result = new AssetContentWarnings();
				
				if (this.content_warnings == null)
					return result;
				
				foreach (string warning in this.content_warnings) {
					switch (warning) {
						case "RACE":
							result.ContainsRace = true;
							break;
						case "GENDER":
							result.ContainsGender = true;
							break;
						case "VIOLENCE":
							result.ContainsViolence = true;
							break;
						case "DRUG_OR_ALCOHOL_USE":
							result.ContainsDrugSubstances = true;
							break;
						case "NUDITY_BODY_PARTS":
							result.ContainsPartialNudity = true;
							break;
						case "NUDITY_BREAST":
							result.ContainsBreastNudity = true;
							break;
						case "NUDITY_FRONTAL":
							result.ContainsFullNudity = true;
							break;
						case "SEX_ACTIVITY":
							result.ContainsSexualActivity = true;
							break;
						// Any unrecognized code, including a lowercase variant or a null element,
						// sets all eight flags at once.
						default:
							result.ContainsRace = true;
							result.ContainsGender = true;
							result.ContainsViolence = true;
							result.ContainsDrugSubstances = true;
							result.ContainsPartialNudity = true;
							result.ContainsBreastNudity = true;
							result.ContainsFullNudity = true;
							result.ContainsSexualActivity = true;
							break;
					}
				}
				
				return result;
			}
		}
		
		/// <summary>
		/// An exact settings ID of C, R, M, B or W decides the result and collection_code is
		/// ignored. Any other ID, including null, falls through to collection_code, where null or
		/// an unlisted code gives None.
		/// </summary>
		public AssetIstockCollection IstockCollection {
			get {
				switch (EldaTroApp.esp_settings.ID) {
					case "C":
						return AssetIstockCollection.Collection_C;
					case "R":
						return AssetIstockCollection.Collection_R;
					case "M":
						return AssetIstockCollection.Collection_M;
					case "B":
						return AssetIstockCollection.Collection_B;
					case "W":
						return AssetIstockCollection.Signature_plus;
					default:
						switch (collection_code) {
							case "XC":
								return AssetIstockCollection.Collection_C;
							case "XR":
								return AssetIstockCollection.Collection_R;
							case "XM":
								return AssetIstockCollection.Collection_M;
							case "XB":
								return AssetIstockCollection.Collection_B;
							case "XW":
								return AssetIstockCollection.Signature_plus;
							default:
								return AssetIstockCollection.None;
						}
				}
			}
		}
		
		/// <summary>
		/// Null becomes "" and so Undefined. Matching is exact text, commas included: "1,000-2,999"
		/// gives Cat2, but "1000-2999" gives Undefined, as does "0".
		/// </summary>
		public AssetViewsIndication ViewsIndication {
			get {
				switch (this.asset_views ?? "") {
					case "0":
						return AssetViewsIndication.Undefined;
					case "100-999":
						return AssetViewsIndication.Cat1;
					case "1,000-2,999":
						return AssetViewsIndication.Cat2;
					case "3,000-4,999":
						return AssetViewsIndication.Cat3;
					case "5,000-6,999":
						return AssetViewsIndication.Cat4;
					case "7,000-9,999":
						return AssetViewsIndication.Cat5;
					case "10,000-14,999":
						return AssetViewsIndication.Cat6;
					case "15,000-24,999":
						return AssetViewsIndication.Cat7;
					default:
						return AssetViewsIndication.Undefined;
				}
			}
		}
		#endregion
		
		
		
		#region OTHER METHODS
		public void ReadAssetFromESP(Asset asset) {
			
		}
		#endregion
	}
}
