/*
 * Defines the JSON shapes for a contribution service. Response classes are filled by the
 * deserializer through write-only snake_case properties. ESP_ContributionCreate derives a create
 * request from an Asset and an upload bucket. ESP_ContributionUpdateMetadata wraps an
 * ESP_Contribution_PUT built from an asset and its keywords.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

using Path = System.IO.Path;

namespace EldaTro.Shared
{
	//------------------------------------------------------------------
	public class ESP_Contributions : List<ESP_Contribution>, IAPI_Response
	{
		/// <summary>
		/// The setter lets deserialization store the response's message, but no getter exposes it.
		/// </summary>
		private string _message;
		public string message { set { _message = value; } }

		public string ErrorStr { get; }
	}
	//------------------------------------------------------------------
	public class ESP_ContributionIngestionResult : ESP_Response
	{
		private string _contribution_id;
		public string contribution_id { set { _contribution_id = value; } }
	}
	//------------------------------------------------------------------
	public class ESP_ContributionCreate
	{
		/// <summary>
		/// Every field has a getter and a setter, so the request serializes under these snake_case
		/// names.
		/// </summary>
		private string _submission_batch_id;
		private string _upload_bucket;
		private string _file_name;
		private string _mime_type;
		private string _raster_file_name;
		private string _raster_mime_type;

		public string submission_batch_id { get { return _submission_batch_id; } set { _submission_batch_id = value; } }
		public string upload_bucket { get { return _upload_bucket; } set { _upload_bucket = value; } }
		public string file_name { get { return _file_name; } set { _file_name = value; } }
		public string mime_type { get { return _mime_type; } set { _mime_type = value; } }
		public string raster_file_name { get { return _raster_file_name; } set { _raster_file_name = value; } }
		public string raster_mime_type { get { return _raster_mime_type; } set { _raster_mime_type = value; } }

		//----------------------------
		public ESP_ContributionCreate(Asset asset, string bucket)
		{
			upload_bucket = bucket;
			file_name = asset.S3KeyName;
			// Reads the backing field just set through the property.
			mime_type = MimeTypes.GetMimeType(_file_name);

			// A non-empty ContentsFilePath supplies a separate raster file, and only its file name
			// is sent. For example, C:\work\scan.tif gives raster_file_name scan.tif, and the MIME
			// type is looked up from that name.
			if (!String.IsNullOrEmpty(asset.ContentsFilePath))
			{
				raster_file_name = Path.GetFileName(asset.ContentsFilePath);
				raster_mime_type = MimeTypes.GetMimeType(_raster_file_name);
			}
			else
			{
				// With no contents path, the raster fields repeat the main file's name and MIME
				// type.
				raster_file_name = _file_name;
				raster_mime_type = _mime_type;
			}
		}
	}
	//------------------------------------------------------------------
	public class ESP_ContributionUpdateMetadata
	{
		private ESP_Contribution_PUT _contribution;
		public ESP_Contribution_PUT contribution { get { return _contribution; } set { _contribution = value; } }

		//-------------------
		public ESP_ContributionUpdateMetadata(Asset asset, List<ESP_SubmissionTermUpdate> keywords)
		{
			// When serialized, the PUT payload is nested under the contribution property.
			contribution = new ESP_Contribution_PUT(asset, keywords);
		}
	}
}
