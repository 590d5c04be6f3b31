using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// How far an asset's files have come: the catalogue keeps its thumbnails, and its own copy of
	/// the file.
	/// </summary>
	public enum AssetState
	{
		NoThumbs,
		Thumbs,
		ThumbsWithCatalog,
	}

	/// <summary>
	/// File extensions of media kinds the editor treats apart.
	/// </summary>
	public static class MediaExt
	{
		public const string FlashVideo = ".flv";
		public const string QuickTimeFormat = ".mov";
	}

	/// <summary>
	/// What the asset editor asks of an asset.
	/// </summary>
	public static class AssetEditorExtensions
	{
		extension(AssetType)
		{
			/// <summary>
			/// The editor's names of the still types.
			/// </summary>
			public static AssetType CreativeImage => AssetType.CreativeStill;
			public static AssetType EditorialImage => AssetType.EditorialStill;
		}

		extension(AssetType type)
		{
			/// <summary>
			/// Whether assets of this type are video clips.
			/// </summary>
			public bool IsVideo() => type == AssetType.CreativeVideo || type == AssetType.EditorialVideo;
		}

		extension(Asset asset)
		{
			/// <summary>
			/// The extension of the asset's original file, with its dot.
			/// </summary>
			public string FileExt => Path.GetExtension(asset.SourceFilePath ?? "") ?? "";

			/// <summary>
			/// Whether the asset's pictures come from the catalogue's own copy of the file.
			/// </summary>
			public bool IsCatalogImage => File.Exists(Img.GetPath(ImgSize.FullRes, asset.ID, asset.ImgType));

			/// <summary>
			/// Whether the catalogue holds the asset's thumbnails, and its copy of the file.
			/// </summary>
			public AssetState State => !File.Exists(Img.GetPath(ImgSize.SmallThumb, asset.ID, ImgType.jpg)) ? AssetState.NoThumbs
				: asset.IsCatalogImage ? AssetState.ThumbsWithCatalog : AssetState.Thumbs;

			/// <summary>
			/// The file the asset's pictures are made from.
			/// </summary>
			public string GetSourceFilePath() => asset.SourceFilePath;
		}

		extension(AssetDigest digest)
		{
			/// <summary>
			/// The selected assets the editor shows: the editable ones, then those it only shows.
			/// </summary>
			public List<Asset> SelectedAssetsExaminable => (digest.EditableAssets ?? new List<Asset>()).Concat(digest.IgnoredAssets ?? new List<Asset>()).ToList();

			/// <summary>
			/// The asset the editor's picture shows: the first editable one, else the first shown.
			/// </summary>
			public Asset ActiveAsset => digest.EditableAsset ?? digest.IgnoredAsset;

			/// <summary>
			/// The editable assets, counted by type.
			/// </summary>
			public List<Asset> CreativeReadAssets => digest.EditableAssets ?? new List<Asset>();

			/// <summary>
			/// Selected assets the editor does not edit.
			/// </summary>
			public List<Asset> NotShownAssets => digest.IgnoredAssets ?? new List<Asset>();
		}

		extension(ThumbVM thumb)
		{
			/// <summary>
			/// Shows the file's picture; a video clip gets its frame slider.
			/// </summary>
			public string SourcePath
			{
				set
				{
					thumb.IsVideo = Img.IsVideoFile(value);
					thumb.FilePath = value;
				}
			}

			/// <summary>
			/// The clip position the picture shows.
			/// </summary>
			public TimeSpan? CurrentThumb => thumb.Timecode;
		}
	}

	/// <summary>
	/// A poster frame chosen in the editor, to be kept for the asset.
	/// </summary>
	public class SaveThumbJob
	{
		public Asset Asset;
		public TimeSpan? Thumb;
	}

	/// <summary>
	/// Keeps the editor's changes to assets: each one goes through the undo history.
	/// </summary>
	public class AssetLogic
	{
		/// <summary>
		/// Sets the asset's poster frame to the chosen position, as one undo step.
		/// </summary>
		public void AddSaveJob(SaveThumbJob job)
		{
			if (job?.Asset == null || job.Asset.PosterFrame == job.Thumb)
				return;
			UndoHandler.Default.PushAndDo(new UndoAssetPosterTimecode(new[] { job.Asset }, job.Thumb));
		}
	}

	public static partial class AppSettings
	{
		/// <summary>
		/// True once the catalogue and its settings are loaded.
		/// </summary>
		public static bool IsLoaded => App.CUR?.Options != null;

		/// <summary>
		/// Where the editor's changes to assets go.
		/// </summary>
		public static AssetLogic AssetLogic { get; } = new AssetLogic();
	}

	public static partial class Studio
	{
		/// <summary>
		/// Runs the action on the main thread.
		/// </summary>
		public static void SwitchToMainThread(Action action) => UIThread.Invoke(action);
	}

	/// <summary>
	/// File kinds by name.
	/// </summary>
	public static class FileHelper
	{
		/// <summary>
		/// Whether the extension (with its dot) is of an image file the program reads.
		/// </summary>
		public static bool DotExtensionIsImage(string path) => Img.IsMediaFile(path) && !Img.IsVideoFile(path);
	}

	/// <summary>
	/// Pictures made from media files.
	/// </summary>
	public static class GraphicsHelper
	{
		/// <summary>
		/// The JPEG bytes of the video's frame at frameTime seconds (ffmpeg); null when there is none.
		/// </summary>
		public static Task<object> BitmapFileFromViewFormFileTimecode(string path, float frameTime) => Task.Run<object>(() =>
		{
			string jpeg = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
			try
			{
				new NReco.VideoConverter.FFMpegConverter().GetVideoThumbnail(path, jpeg, frameTime);
				return File.ReadAllBytes(jpeg);
			}
			catch (Exception)
			{
				return null;
			}
			finally
			{
				Img.DeleteIfExists(jpeg);
			}
		});
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// One shown item of a list view model: the file its picture comes from.
	/// </summary>
	public class ListItemVM
	{
		public string Source { get; set; }
	}

	/// <summary>
	/// How a release stands with an asset in the editor's release list.
	/// </summary>
	public enum ReleaseStatus
	{
		Selected,
	}

	/// <summary>
	/// The assets the editor shows now (its last digest).
	/// </summary>
	public static class AssetSelection
	{
		/// <summary>
		/// The digest the editor last showed; null before it showed one.
		/// </summary>
		public static AssetDigest Digest { get; set; }

		/// <summary>
		/// The edited assets.
		/// </summary>
		public static List<Asset> Assets => Digest?.EditableAssets ?? new List<Asset>();

		/// <summary>
		/// Counts the edited assets by type again.
		/// </summary>
		public static void UpdateCounts()
		{
			if (Digest != null)
				Digest.EditableAssetCounts = Assets.GroupBy(a => a.AssetType).ToDictionary(g => g.Key, g => g.Count());
		}
	}

	/// <summary>
	/// The editor's release list on releases and assets.
	/// </summary>
	public static class AssetReleaseExtensions
	{
		extension(Asset asset)
		{
			/// <summary>
			/// Refers the asset to the release (a status), or drops the reference (null).
			/// </summary>
			public void SetRelease(Guid releaseID, ReleaseStatus? status)
			{
				var ids = asset.ReleaseIDs.Where(id => id != releaseID);
				asset.ReleaseIDs = (status == null ? ids : ids.Append(releaseID)).ToArray();
			}
		}
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// How the asset preview names an asset's batch.
	/// </summary>
	public enum ShowBatchesAs
	{
		BriefCode,
		Description,
		ProjectCode,
	}

	/// <summary>
	/// An asset's standing with the agency, as the preview marks it.
	/// </summary>
	public enum AccountStatus
	{
		None,
		Popular,
	}

	/// <summary>
	/// Marks of an asset the preview shows.
	/// </summary>
	[Flags]
	public enum AssetFeature
	{
		None = 0,
		IsPopular = 1,
	}

	/// <summary>
	/// One picture file of an asset: its extension.
	/// </summary>
	public class ThumbnailFile
	{
		public string Extension = "";
	}

	public partial class AssetPreview
	{
		/// <summary>
		/// The fields the preview lists.
		/// </summary>
		static class FieldDefs
		{
			public const FieldDef ShootCountry = FieldDef.country_of_shoot;
			public const FieldDef PosterTimecode = FieldDef.poster_timecode;
		}

		/// <summary>
		/// What the preview page reads of the program: link prefixes, the hidden fields, the batches.
		/// </summary>
		static class State
		{
			public static class Props
			{
				public const string DetailURLPrefix = "#";
				public const string ThemeRootURL = "";
			}

			public static class ViewOptions
			{
				public static readonly HashSet<string> HiddenFieldNames = new HashSet<string>();
			}

			public static class Batches
			{
				public static IEnumerable<Batch> Records => App.CUR?.Batches ?? Enumerable.Empty<Batch>();
			}
		}

		/// <summary>
		/// Escaping of text inside an HTML attribute.
		/// </summary>
		static class Quill
		{
			public static string AttribEscaped(string text) => System.Net.WebUtility.HtmlEncode(text ?? "");
		}

		/// <summary>
		/// The shooting place's parts below the country.
		/// </summary>
		static class AssetModel
		{
			public static IEnumerable<string> GetShootingPosNames(Asset asset) => new[] { asset.ProvinceState, asset.City };
		}

		/// <summary>
		/// The asset's picture files.
		/// </summary>
		static class Instance
		{
			public static class Files
			{
				public static AssetFiles Get(Guid id) => new AssetFiles(id);
			}
		}

		/// <summary>
		/// The picture files of one asset; the smallest thumbnail first.
		/// </summary>
		public class AssetFiles
		{
			public AssetFiles(Guid id) { }
			public AssetThumbnails Thumbnails { get; } = new AssetThumbnails();
		}

		public class AssetThumbnails
		{
			public ThumbnailFile Smallest { get; } = new ThumbnailFile { Extension = ".jpg" };
		}

		/// <summary>
		/// The style class and the icon of an agency status.
		/// </summary>
		public static string ColorPairForAccountStatus(AccountStatus status) => status == AccountStatus.Popular ? "text-warning" : "text-black-50";
		public static string IconDescriptionForAccountStatus(AccountStatus status) => status == AccountStatus.Popular ? "ic-medal" : "ic-circle";
	}

	/// <summary>
	/// What the asset preview asks of assets and text.
	/// </summary>
	public static class AssetPreviewExtensions
	{
		extension(Asset asset)
		{
			/// <summary>
			/// Assets name their batch by its brief code.
			/// </summary>
			public ShowBatchesAs ShowBatchesAs => ShowBatchesAs.BriefCode;
			public string BriefCode => App.CUR?.Batches?.FirstOrDefault(b => b.ID == asset.BatchID)?.BriefCode;
			public string ProjectCode => App.CUR?.Batches?.FirstOrDefault(b => b.ID == asset.BatchID)?.EventID;
			/// <summary>
			/// When the asset was added to the catalogue.
			/// </summary>
			public DateTime? UploadDate => asset.AddedAt;
			public AccountStatus AccountStatus => AccountStatus.None;
			public ThumbnailFile Thumbnail => new ThumbnailFile { Extension = ".jpg" };
			public AssetFeature Features => AssetFeature.None;
			public bool Favorite => false;
		}

		extension(FieldDef def)
		{
			public string Name => def.ToString();
		}

		extension(Country country)
		{
			/// <summary>
			/// The resource number of the country's name.
			/// </summary>
			public int RscID => country.Index;
		}

		extension(AssetType type)
		{
			/// <summary>
			/// The type's name for one asset.
			/// </summary>
			public string Singularization() => Rsc.GetString("AssetType_" + type, "");
		}

		extension(string text)
		{
			/// <summary>
			/// The first line of the text, as a list shows it.
			/// </summary>
			public string TruncatedForList() => (text ?? "").Split('\n')[0];

			/// <summary>
			/// The kind of file of an extension, without its dot.
			/// </summary>
			public string FileType() => (text ?? "").TrimStart('.').ToLowerInvariant();
		}

	}

	public static partial class StringUtils
	{
		/// <summary>
		/// The non-empty parts joined by commas, each once.
		/// </summary>
		public static string ToNonredundantCommaList(string first, IEnumerable<string> rest) =>
			string.Join(", ", new[] { first }.Concat(rest ?? Enumerable.Empty<string>()).Where(s => !string.IsNullOrEmpty(s)).Distinct());
	}
}
