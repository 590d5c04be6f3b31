using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;

namespace EldaTro.Shared
{
	/// <summary>
	/// Background job that adds release files.
	/// </summary>
	public class Macro_AddReleases : Macro
	{
		public Macro_AddReleases() : base("AddReleases") { }

		/// <summary>
		/// The files of the last run that were not added.
		/// </summary>
		public List<string> Refused { get; } = new List<string>();

		/// <summary>
		/// Adds each file as a release of the type, named after the file, with its thumbnail; a
		/// file outside Env's release limits is reported, not added. One History item records the
		/// run.
		/// </summary>
		public void Request(ReleaseType type, IList<string> paths, Guid? token = null)
		{
			if (paths == null || paths.Count == 0)
				return;
			DoAsync(() =>
			{
				var history = new HistoryItem(HistoryItemType.AddReleases) { StartedAt = DateTime.Now, Action = type.ToString() };
				lock (Refused)
					Refused.Clear();
				int added = 0;
				foreach (string path in paths)
				{
					if (IsCancelled)
						break;
					ReportProgress(Path.GetFileName(path));
					if (!WithinLimits(path))
					{
						lock (Refused)
							Refused.Add(path);
						continue;
					}
					var release = new Release { Type = type, FilePath = path, Name = Path.GetFileNameWithoutExtension(path), AddedAt = DateTime.Now };
					App.CUR.Releases.Add(release);
					WriteThumb(path, release.LargeThumbFilePath);
					history.FileSize += new FileInfo(path).Length;
					added++;
				}
				history.EndedAt = DateTime.Now;
				history.Result = added + " / " + paths.Count;
				App.CUR.History.Add(history);
				if (Refused.Count > 0)
					AlertBridge.ShowErrorAlert(string.Join("\n", Refused.Select(Path.GetFileName)));
				return System.Threading.Tasks.Task.CompletedTask;
			});
		}

		/// <summary>
		/// Env's release limits: at most MaxReleaseMegabytes, an image of at least MinReleasePixels;
		/// a PDF that the platform opens with a page (it throws on a file that is no PDF).
		/// </summary>
		public static bool WithinLimits(string path)
		{
			if (!File.Exists(path) || new FileInfo(path).Length > Env.MaxReleaseMegabytes * 1024L * 1024L)
				return false;
			if (Img.TypeOfFile(path) == ImgType.pdf)
			{
				try
				{
					return new PdfKit.PdfDocument(Foundation.NSUrl.FromFilename(path)).PageCount > 0;
				}
				catch (Exception)
				{
					return false;
				}
			}
			using (var codec = SKCodec.Create(path))
				return codec != null && (long)codec.Info.Width * codec.Info.Height >= Env.MinReleasePixels;
		}

		/// <summary>
		/// The release's thumbnail: its image scaled to at most MaxReleaseWidthOrHeight on the
		/// longer side, as a JPEG; a PDF's picture is its first page, as the platform renders it.
		/// </summary>
		static void WriteThumb(string path, string thumbPath)
		{
			if (Img.TypeOfFile(path) == ImgType.pdf)
			{
				Env.Platform.ExtractPdfThumb(path, thumbPath);
				path = thumbPath;
			}
			using (var bitmap = SKBitmap.Decode(path))
			{
				if (bitmap == null)
					return;
				float scale = Math.Min(1f, (float)Env.MaxReleaseWidthOrHeight / Math.Max(bitmap.Width, bitmap.Height));
				using (var scaled = bitmap.Resize(new SKImageInfo(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale))), SKSamplingOptions.Default))
				using (var image = SKImage.FromBitmap(scaled))
				using (var data = image.Encode(SKEncodedImageFormat.Jpeg, 85))
				using (var file = File.Create(thumbPath))
					data.SaveTo(file);
			}
		}
	}
}
