using System;
using System.Collections.Generic;
using System.IO;

namespace EldaTro.Shared
{
	/// <summary>
	/// What the import of a media file sets on an asset, and the file metadata it keeps.
	/// </summary>
	public partial class Asset
	{
		/// <summary>
		/// The title, caption, keywords and country read from the file's IPTC/XMP metadata.
		/// </summary>
		public string IptcObjectName => _this.IptcObjectName;
		public string IptcCaption => _this.IptcCaption;
		public string IptcKeywords => _this.IptcKeywords;
		public string IptcCountry => _this.IptcCountry;

		/// <summary>
		/// The keywords the import read (file or sheet), for the asset's keywords.
		/// </summary>
		public string TempKeywords => _this.TempKeywords;

		/// <summary>
		/// The video's codec and frame rate, as ffprobe read them.
		/// </summary>
		public string VideoCodec => _this.VideoCodec;
		public double VideoFramerate => _this.VideoFramerate;


		/// <summary>
		/// The kind of image file the catalogue keeps for the asset: its copy and thumbnails.
		/// </summary>
		public ImgType ImgType => Img.TypeOfFile(_this.FileOrigPath);

		/// <summary>
		/// The file the asset's pictures are made from: the catalogue's copy when there is one,
		/// else the original file.
		/// </summary>
		public string SourceFilePath
		{
			get
			{
				string copy = Img.GetPath(ImgSize.FullRes, ID, ImgType);
				return File.Exists(copy) ? copy : _this.FileOrigPath;
			}
		}

		/// <summary>
		/// The asset's file, as a batch's is its first asset's.
		/// </summary>
		public override string URL => FileOrigPath;

		/// <summary>
		/// A new asset of the batch for the media file.
		/// </summary>
		public static Asset NewForFile(Batch batch, string path)
		{
			var asset = new Asset();
			asset._this.ID = Guid.NewGuid();
			asset._this.BatchID = batch.ID;
			asset._this.Type = (AssetType)batch.Type;
			asset._this._Status = (int)DefaultStatus;
			asset._this.FileOrigPath = path;
			asset._this.AddedAt = DateTime.Now;
			return asset;
		}

		/// <summary>
		/// Sets what was read from the file: its size, hash, pixel size, metadata and, for a video,
		/// its clip. Fields the file leaves empty keep their values. A re-read sets UpdatedAt.
		/// </summary>
		public void SetFileInfo(MediaFileInfo info, bool reImport)
		{
			_this.FileSize = info.FileSize;
			_this.FileHash = info.FileHash;
			_this.ImageWidth = info.Width;
			_this.ImageHeight = info.Height;
			_this.Format = info.Format;
			_this.ExifDateTimeOriginal = info.DateTimeOriginal ?? _this.ExifDateTimeOriginal;
			_this.ShootDate ??= info.DateTimeOriginal?.Date;
			_this.IptcObjectName = info.Title ?? _this.IptcObjectName;
			_this.IptcCaption = info.Description ?? _this.IptcCaption;
			_this.IptcKeywords = info.Keywords ?? _this.IptcKeywords;
			_this.IptcCountry = info.Country ?? _this.IptcCountry;
			_this.Title = info.Title ?? _this.Title;
			_this.Description = info.Description ?? _this.Description;
			_this.TempKeywords = info.Keywords ?? _this.TempKeywords;
			_this.City = info.City ?? _this.City;
			_this.ProvinceState = info.ProvinceState ?? _this.ProvinceState;
			_this.ShootCountry = EldaTroApp.Countries.GetCountry(info.Country) ?? _this.ShootCountry;
			_this.Copyright = info.Copyright ?? _this.Copyright;
			_this.CreditLine = info.CreditLine ?? _this.CreditLine;
			_this.AlternateId = info.AlternateId ?? _this.AlternateId;
			_this.ClipLength = info.ClipLength;
			_this.VideoCodec = info.VideoCodec;
			_this.VideoFramerate = info.VideoFramerate;
			if (info.PosterTime > TimeSpan.Zero)
				_this.PosterTimecode = info.PosterTime.ToString(@"hh\:mm\:ss");
			_this.UpdatedAt = reImport ? DateTime.Now : _this.UpdatedAt;
		}
	}

	/// <summary>
	/// What the import reads from a media file (and from the metadata spreadsheet row that comes
	/// with it).
	/// </summary>
	public class MediaFileInfo
	{
		public long FileSize;
		public byte[] FileHash;
		public int Width;
		public int Height;
		public string Format;
		public DateTime? DateTimeOriginal;
		public string Title;
		public string Description;
		public string Keywords;
		public string Country;
		public string City;
		public string ProvinceState;
		public string Copyright;
		public string CreditLine;
		public string AlternateId;
		public TimeSpan PosterTime;
		public TimeSpan ClipLength;
		public string VideoCodec;
		public double VideoFramerate;

		/// <summary>
		/// A metadata spreadsheet row's values take the place of the file's own.
		/// </summary>
		public void Apply(CSV_Metadata row)
		{
			if (row == null)
				return;
			Title = NonEmpty(row.Title) ?? Title;
			Description = NonEmpty(row.Description) ?? Description;
			Keywords = NonEmpty(row.Keywords) ?? Keywords;
			City = NonEmpty(row.City) ?? City;
			ProvinceState = NonEmpty(row.ProvinceState) ?? ProvinceState;
			Copyright = NonEmpty(row.Copyright) ?? Copyright;
			AlternateId = NonEmpty(row.AlternateId) ?? AlternateId;
		}

		static string NonEmpty(string text) => string.IsNullOrWhiteSpace(text) ? null : text;
	}
}
