using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using SkiaSharp;

namespace EldaTro.Shared
{
	/// <summary>
	/// Background job that imports media files as assets into a batch.
	/// </summary>
	public class Macro_AddAssets : Macro
	{
		public Macro_AddAssets() : base("AddAssets") { }

		/// <summary>
		/// Why a file is not added.
		/// </summary>
		public enum Refusal { None, Unreadable, TooFewPixels, TooManyPixels, TooManyBytes, BatchFull }

		/// <summary>
		/// The files of the last run that were not added, with the reason.
		/// </summary>
		public List<(string Path, Refusal Reason)> Refused { get; } = new List<(string, Refusal)>();

		/// <summary>
		/// Imports the media files into the batch in the background: a metadata spreadsheet (.csv,
		/// .txt) among them gives the values of its rows' files. One History item records the run.
		/// Nothing runs while another import runs.
		/// </summary>
		public void Request(Batch batch, IList<string> paths)
		{
			if (batch == null || paths == null || paths.Count == 0)
				return;
			DoAsync(() => Run(batch, paths));
		}

		async Task Run(Batch batch, IList<string> paths)
		{
			var history = new HistoryItem(HistoryItemType.AddAssets) { StartedAt = DateTime.Now, BatchName = batch.Name, Action = batch.Name };
			lock (Refused)
				Refused.Clear();

			var metadata = new CSV_MetadataGroup(batch.Type);
			var sheets = paths.Where(p => p.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) || p.EndsWith(".txt", StringComparison.OrdinalIgnoreCase)).ToList();
			if (sheets.Count > 0)
				await metadata.loadFilesSerially(sheets).ConfigureAwait(false);

			var media = paths.Where(Img.IsMediaFile).ToList();
			int added = 0;
			for (int i = 0; i < media.Count && !IsCancelled; i++)
			{
				string path = media[i];
				ReportProgress(Path.GetFileName(path));
				ReportProgress(i * 100 / media.Count);
				Refusal refusal = batch.Assets.Count() >= Env.MaxBatchAssetCount ? Refusal.BatchFull : Refusal.None;
				MediaFileInfo info = null;
				if (refusal == Refusal.None)
				{
					info = ReadFile(path);
					refusal = info == null ? Refusal.Unreadable : CheckLimits((AssetType)batch.Type, info.FileSize, info.Width, info.Height, path);
				}
				if (refusal != Refusal.None)
				{
					lock (Refused)
						Refused.Add((path, refusal));
					continue;
				}
				info.Apply(metadata.Find(path));

				Asset asset = Asset.NewForFile(batch, path);
				asset.SetFileInfo(info, false);
				if (App.CUR.Admin.CopyFileOnImport(batch.Type))
					File.Copy(path, Img.GetPath(ImgSize.FullRes, asset.ID, asset.ImgType), true);
				App.CUR.Assets.Add(asset);
				batch.AddAsset(asset.ID, true);
				AssetsKeywordPaneVM.TakeFileKeywords(asset);
				Macros.GenerateThumbs.Request(asset);
				history.FileSize += info.FileSize;
				added++;
			}
			ReportProgress(100);

			App.CUR.Batches.NotifyItemChanged(batch, true);
			history.EndedAt = DateTime.Now;
			history.Result = added + " / " + media.Count;
			App.CUR.History.Add(history);

			List<(string Path, Refusal Reason)> refused;
			lock (Refused)
				refused = Refused.ToList();
			if (refused.Count > 0)
				AlertBridge.ShowErrorAlert(string.Join("\n", refused.Select(r => (Path.GetFileName(r.Path) + " " + Rsc.GetString("ImportRefused" + r.Reason, "")).Trim())));
		}

		/// <summary>The import strip hides when the run ends, so a failure is shown in an alert.</summary>
		protected override bool ActionLineStays => false;

		/// <summary>
		/// Env's limits for a file of the asset type: stills between the minimum and maximum
		/// pixel counts and within the image bytes; raster illustrations likewise with their own
		/// limits (vector files have no pixels to check); videos within the video bytes.
		/// </summary>
		public static Refusal CheckLimits(AssetType type, long bytes, int width, int height, string path)
		{
			long pixels = (long)width * height;
			bool vector = Img.TypeOfFile(path) is ImgType.eps or ImgType.pdf;
			switch (type)
			{
				case AssetType.CreativeVideo:
				case AssetType.EditorialVideo:
					return bytes > Env.MaxVideoBytes ? Refusal.TooManyBytes : Refusal.None;
				case AssetType.CreativeIllustration:
					if (bytes > Env.MaxIllustrationBytes)
						return Refusal.TooManyBytes;
					if (vector)
						return Refusal.None;
					return pixels < Env.MinRasterIllustrationPixels ? Refusal.TooFewPixels : pixels > Env.Stock_MaxIllustrationRasterPixels ? Refusal.TooManyPixels : Refusal.None;
				default:
					if (bytes > Env.MaxImageBytes)
						return Refusal.TooManyBytes;
					return pixels < Env.MinImagePixels ? Refusal.TooFewPixels : pixels > Env.MaxImagePixels ? Refusal.TooManyPixels : Refusal.None;
			}
		}

		/// <summary>
		/// Reads a media file: size and hash; for an image its pixel size (from its header) and
		/// metadata; for a video what ffprobe reports. Null when the file cannot be read.
		/// </summary>
		public static MediaFileInfo ReadFile(string path)
		{
			try
			{
				var info = new MediaFileInfo { FileSize = new FileInfo(path).Length };
				using (var stream = File.OpenRead(path))
					info.FileHash = MD5.HashData(stream);
				info.Format = Path.GetExtension(path).TrimStart('.').ToLowerInvariant();
				if (Img.IsVideoFile(path))
				{
					var probe = new NReco.VideoInfo.FFProbe { ToolPath = RuntimeExeItem.FFProbe.ToolFolder, FFProbeExeName = RuntimeExeItem.FFProbe.ExeName };
					var media = probe.GetMediaInfo(path);
					var video = media.Streams.FirstOrDefault(s => s.CodecType == "video");
					info.ClipLength = media.Duration;
					info.Width = video?.Width ?? 0;
					info.Height = video?.Height ?? 0;
					info.VideoCodec = video?.CodecName;
					info.VideoFramerate = video?.FrameRate ?? 0;
					return info;
				}
				if (Img.TypeOfFile(path) is ImgType.jpg or ImgType.png)
				{
					using (var codec = SKCodec.Create(path))
					{
						if (codec == null)
							return null;
						info.Width = codec.Info.Width;
						info.Height = codec.Info.Height;
					}
				}
				Img.ExtractMetaData(path, out info.DateTimeOriginal, out info.Title, out info.Description, out info.Keywords, out info.Country, out info.PosterTime, out info.City, out info.ProvinceState);
				return info;
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is NReco.VideoConverter.FFMpegException || e is System.ComponentModel.Win32Exception)
			{
				Global.ReportError(path + ": " + e.Message);
				return null;
			}
		}
	}
}
