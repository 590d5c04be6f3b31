using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using SkiaSharp;

namespace EldaTro.Tests
{
	/// <summary>
	/// Media files the tests make: JPEGs with hand-built EXIF (APP1) and IPTC (APP13) segments,
	/// PNGs, a short video made with ffmpeg and metadata spreadsheets.
	/// </summary>
	public static class MediaFiles
	{
		public static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "eldatro-media-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		static byte[] Encode(int width, int height, SKEncodedImageFormat format)
		{
			using var bitmap = new SKBitmap(width, height);
			using (var canvas = new SKCanvas(bitmap))
			{
				canvas.Clear(SKColors.SkyBlue);
				canvas.DrawCircle(width / 2, height / 2, Math.Min(width, height) / 3, new SKPaint { Color = SKColors.Orange });
			}
			using var image = SKImage.FromBitmap(bitmap);
			return image.Encode(format, 80).ToArray();
		}

		public static string Png(string folder, string name, int width, int height)
		{
			string path = Path.Combine(folder, name);
			File.WriteAllBytes(path, Encode(width, height, SKEncodedImageFormat.Png));
			return path;
		}

		/// <summary>
		/// A JPEG whose EXIF holds the date taken and whose IPTC holds the given fields (record 2
		/// dataset numbers: 5 object name, 120 caption, 25 keyword, 90 city, 95 province/state,
		/// 101 country).
		/// </summary>
		public static string Jpeg(string folder, string name, int width, int height, string dateTaken = null, params (int Dataset, string Value)[] iptc)
		{
			byte[] jpeg = Encode(width, height, SKEncodedImageFormat.Jpeg);
			var segments = new List<byte>();
			if (dateTaken != null)
				segments.AddRange(Segment(0xE1, Exif(dateTaken)));
			if (iptc.Length > 0)
				segments.AddRange(Segment(0xED, Photoshop(iptc)));
			string path = Path.Combine(folder, name);
			File.WriteAllBytes(path, jpeg.Take(2).Concat(segments).Concat(jpeg.Skip(2)).ToArray());
			return path;
		}

		static byte[] Segment(byte marker, byte[] body) =>
			new byte[] { 0xFF, marker, (byte)((body.Length + 2) >> 8), (byte)(body.Length + 2) }.Concat(body).ToArray();

		static byte[] BE16(int v) => new[] { (byte)(v >> 8), (byte)v };
		static byte[] BE32(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

		/// <summary>
		/// "Exif\0\0", a big-endian TIFF header, IFD0 with the Exif IFD pointer, the Exif IFD with
		/// DateTimeOriginal (0x9003) as 20 ASCII bytes.
		/// </summary>
		static byte[] Exif(string dateTaken)
		{
			var tiff = new List<byte>();
			tiff.AddRange(Encoding.ASCII.GetBytes("MM")); tiff.AddRange(BE16(42)); tiff.AddRange(BE32(8));
			tiff.AddRange(BE16(1)); tiff.AddRange(BE16(0x8769)); tiff.AddRange(BE16(4)); tiff.AddRange(BE32(1)); tiff.AddRange(BE32(26)); tiff.AddRange(BE32(0));
			tiff.AddRange(BE16(1)); tiff.AddRange(BE16(0x9003)); tiff.AddRange(BE16(2)); tiff.AddRange(BE32(20)); tiff.AddRange(BE32(44)); tiff.AddRange(BE32(0));
			tiff.AddRange(Encoding.ASCII.GetBytes(dateTaken.PadRight(19).Substring(0, 19))); tiff.Add(0);
			return Encoding.ASCII.GetBytes("Exif\0\0").Concat(tiff).ToArray();
		}

		/// <summary>
		/// "Photoshop 3.0", one 8BIM resource 0x0404 holding the IPTC datasets (UTF-8 declared).
		/// </summary>
		static byte[] Photoshop((int Dataset, string Value)[] iptc)
		{
			var data = new List<byte> { 0x1C, 1, 90, 0, 3, 0x1B, 0x25, 0x47 };
			foreach (var (dataset, value) in iptc)
			{
				byte[] text = Encoding.UTF8.GetBytes(value);
				data.AddRange(new byte[] { 0x1C, 2, (byte)dataset }); data.AddRange(BE16(text.Length)); data.AddRange(text);
			}
			if (data.Count % 2 == 1)
				data.Add(0);
			var body = new List<byte>(Encoding.ASCII.GetBytes("Photoshop 3.0\0"));
			body.AddRange(Encoding.ASCII.GetBytes("8BIM")); body.AddRange(BE16(0x0404)); body.AddRange(new byte[] { 0, 0 });
			body.AddRange(BE32(data.Count)); body.AddRange(data);
			return body.ToArray();
		}

		/// <summary>
		/// A one-page PDF of the size in points, drawn as the PNGs are.
		/// </summary>
		public static string Pdf(string folder, string name, int width, int height)
		{
			string path = Path.Combine(folder, name);
			using (var stream = File.Create(path))
			using (var document = SKDocument.CreatePdf(stream))
			{
				using (var image = SKImage.FromEncodedData(Encode(width, height, SKEncodedImageFormat.Png)))
					document.BeginPage(width, height).DrawImage(image, 0, 0);
				document.EndPage();
			}
			return path;
		}

		/// <summary>
		/// A two-second 320x240 video made by ffmpeg's test source.
		/// </summary>
		public static string Video(string folder, string name)
		{
			string path = Path.Combine(folder, name);
			var info = new ProcessStartInfo("ffmpeg", $"-hide_banner -loglevel error -y -f lavfi -i testsrc=duration=2:size=320x240:rate=10 -c:v mpeg4 \"{path}\"") { UseShellExecute = false };
			using (var process = Process.Start(info))
				process.WaitForExit();
			return path;
		}
	}
}
