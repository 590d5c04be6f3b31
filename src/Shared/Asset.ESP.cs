using System;
using System.Collections.Generic;
using System.IO;

namespace EldaTro.Shared
{
	/// <summary>
	/// The asset as the contributor service's calls read it: its metadata, its file and where it
	/// stands on the service.
	/// </summary>
	public partial class Asset
	{
		/// <summary>Same as Description.</summary>
		public string Desc => Description;

		/// <summary>The asset's status as stored.</summary>
		public AssetStatus UploadStatus { get => (AssetStatus)_this._Status; set => _this._Status = (int)value; }

		/// <summary>The name the file has in the upload bucket: the asset's ID and the file's extension.</summary>
		public string S3KeyName => ID.ToString("N") + Path.GetExtension(FileOrigPath ?? "");
		/// <summary>Same as S3KeyName.</summary>
		public string ObjectOnBucket => S3KeyName;
		/// <summary>The raster file of a vector or video asset; null when the asset has none.</summary>
		public string ContentsFilePath => _this.RasterOrigPath;
		/// <summary>The asset's file on disk, else its raster file, and that file's name (the asset's name).</summary>
		public string FileOrRasterOrigPath => _this.FileOrigPath ?? _this.RasterOrigPath;
		public string FileOrRasterOrigName => Path.GetFileName(FileOrRasterOrigPath);
		public new string Name => FileOrRasterOrigName;

		/// <summary>When the service took the asset in: its submitted contribution's date; null before that.</summary>
		public DateTime? UploadedAt { get => _this.RawUploadedAt; set => _this.RawUploadedAt = value; }

		/// <summary>The sales of the asset's agency number, as Macros.AggregateAssetSales totals them.</summary>
		AssetSaleAggregate Sales => App.CUR?.Sales?.AssetSaleAggregate(MasterID);
		public int Downloads => Sales?.Downloads ?? 0;
		public decimal Royalty => Sales?.GrossRoyalty ?? 0;
		public DateTime? LastDownloadedAt => Sales?.LastDownloadedAt;

		/// <summary>The content address of the asset's file: its hash.</summary>
		public string IPFSAddress => FileHash == null ? null : Convert.ToHexString(FileHash).ToLowerInvariant();

		/// <summary>
		/// Where the contribution goes: the ESPID of the asset's batch.
		/// </summary>
		public string ReleaseOrBatchESPID => System.Linq.Enumerable.FirstOrDefault(App.CUR?.Batches ?? (IEnumerable<Batch>)Array.Empty<Batch>(), b => b.ID == BatchID)?.ESPID;

		/// <summary>The asset's product on the service: its family and the contribution's ID.</summary>
		public AssetProdReference ProdReference => new AssetProdReference { ProdId = ProductFamilyKind_.IStock, ProdPath = ESPID };

		/// <summary>The asset's kind and its metadata, by kind.</summary>
		public AssetData Data => new AssetData(this);

		/// <summary>The shoot date and place, for AssetData.</summary>
		internal DateTime? ShootDateValue => _this.ShootDate;
		internal Country ShootCountryValue => _this.ShootCountry;
		internal string CityValue => _this.City;

		/// <summary>The term IDs the contributor service suggests for the asset's image (prefetched).</summary>
		public List<int> VisualSuggestions { get => _this.VisualSuggestions; set => _this.VisualSuggestions = value; }

		/// <summary>
		/// Takes the asset's recent views and interactions as the recent-activity service reports
		/// them; a count that changed keeps its change and the time it was seen.
		/// </summary>
		public void SetRecentActivity(ESPUI_asset activity, DateTime now)
		{
			if (activity.view_count != _this.RecentViews)
				(_this.ViewChanges, _this.RecentViews, _this.LastViewDate) = (activity.view_count - _this.RecentViews, activity.view_count, now);
			if (activity.interaction_count != _this.RecentInteractions)
				(_this.InteractionChanges, _this.RecentInteractions, _this.LastInteractionDate) = (activity.interaction_count - _this.RecentInteractions, activity.interaction_count, now);
		}
	}

	/// <summary>The product family of an asset.</summary>
	public enum ProductFamilyKind_ { IStock, GettyImages, ShutterStock }

	/// <summary>The kind of file of an asset.</summary>
	public enum AssetKind_ { Image, Video, Zip }

	/// <summary>The metadata kinds an asset carries.</summary>
	public enum MetaPropKind_
	{
		shot_created_at_, city_, video_rate_num_, video_rate_den_, source_file_, iptc_category_, country_of_shoot_,
		created_at_, caption_, description_, extended_description_en_, add_media_title_, title_, add_media_caption_,
		gps_, bit_rate_, duration_, thumbnails_available_, iptc_subjects_category_, source_, rating_,
	}

	/// <summary>Whether a metadata value was read well.</summary>
	public enum MetaCsvStatus { OK, Invalid }

	/// <summary>An asset's product reference.</summary>
	public class AssetProdReference
	{
		public ProductFamilyKind_ ProdId;
		public string ProdPath;
	}

	/// <summary>One metadata value of an asset.</summary>
	public class AssetMetaProp
	{
		public MetaPropKind_ PropKind;
		public object Value;
		public MetaCsvStatus Status = MetaCsvStatus.OK;
	}

	/// <summary>
	/// An asset's kind and the metadata values it has (empty ones are left out).
	/// </summary>
	public class AssetData
	{
		public AssetKind_ Type;
		public Dictionary<MetaPropKind_, AssetMetaProp> Properties = new Dictionary<MetaPropKind_, AssetMetaProp>();

		public AssetData(Asset asset)
		{
			Type = asset.AssetType == AssetType.CreativeVideo || asset.AssetType == AssetType.EditorialVideo ? AssetKind_.Video : AssetKind_.Image;
			Add(MetaPropKind_.title_, asset.Title);
			Add(MetaPropKind_.caption_, asset.Description);
			Add(MetaPropKind_.city_, asset.CityValue);
			Add(MetaPropKind_.country_of_shoot_, asset.ShootCountryValue?.ESPCode);
			if (asset.ShootDateValue != null)
				Add(MetaPropKind_.shot_created_at_, asset.ShootDateValue.Value);
			Add(MetaPropKind_.source_file_, Path.GetFileName(asset.FileOrigPath ?? ""));
		}

		void Add(MetaPropKind_ kind, object value)
		{
			if (value == null || value is string text && text.Length == 0)
				return;
			Properties[kind] = new AssetMetaProp { PropKind = kind, Value = value };
		}
	}
}
