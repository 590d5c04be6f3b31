// Stand-in for the NReco ffmpeg wrappers (NReco.VideoConverter, NReco.VideoInfo), which no
// package registry serves. Only the members the program calls. The real work is handed on to the
// ffmpeg and ffprobe programs (Debian's ffmpeg package), found in the tool folder the caller sets
// or else on the PATH.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace NReco.VideoConverter
{
	/// <summary>A failure ffmpeg reported: the end of its error output.</summary>
	public class FFMpegException : Exception
	{
		public FFMpegException(string message) : base(message)
		{
		}
	}

	/// <summary>Runs ffmpeg.</summary>
	public class FFMpegConverter
	{
		/// <summary>The folder of the ffmpeg program; empty: the PATH's.</summary>
		public string FFMpegToolPath { get; set; }

		public string FFMpegExeName { get; set; } = "ffmpeg";

		/// <summary>Writes the frame at frameTime seconds (the first one when null) as a JPEG.</summary>
		public void GetVideoThumbnail(string inputFile, string outputJpegFile, float? frameTime = null)
		{
			string seek = frameTime.HasValue ? "-ss " + frameTime.Value.ToString("0.###", CultureInfo.InvariantCulture) + " " : "";
			ToolRunner.Run(ToolRunner.Exe(FFMpegToolPath, FFMpegExeName),
				"-hide_banner -loglevel error -y " + seek + "-i " + ToolRunner.Quote(inputFile) + " -frames:v 1 -f image2 " + ToolRunner.Quote(outputJpegFile));
			if (!File.Exists(outputJpegFile))
				throw new FFMpegException("no frame at " + frameTime);
		}

		/// <summary>The file's length and streams, as ffprobe (beside ffmpeg) reads them.</summary>
		public NReco.VideoInfo.MediaInfo GetMetadata(string inputFile) =>
			new NReco.VideoInfo.FFProbe { ToolPath = FFMpegToolPath }.GetMediaInfo(inputFile);
	}

	/// <summary>Starts a tool and waits for it, as the wrappers do.</summary>
	internal static class ToolRunner
	{
		internal static string Exe(string folder, string name) => string.IsNullOrEmpty(folder) ? name : Path.Combine(folder, name);

		internal static string Quote(string path) => "\"" + path.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

		/// <summary>Returns the tool's standard output; a non-zero exit throws with its error output.</summary>
		internal static string Run(string exe, string arguments)
		{
			var info = new ProcessStartInfo(exe, arguments)
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			using (Process process = Process.Start(info))
			{
				var error = process.StandardError.ReadToEndAsync();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				if (process.ExitCode != 0)
					throw new FFMpegException(error.Result);
				return output;
			}
		}
	}
}

namespace NReco.VideoInfo
{
	/// <summary>Runs ffprobe.</summary>
	public class FFProbe
	{
		/// <summary>The folder of the ffprobe program; empty: the PATH's.</summary>
		public string ToolPath { get; set; }

		public string FFProbeExeName { get; set; } = "ffprobe";

		/// <summary>The file's container and streams as ffprobe reads them.</summary>
		public MediaInfo GetMediaInfo(string inputFile)
		{
			string json = NReco.VideoConverter.ToolRunner.Run(NReco.VideoConverter.ToolRunner.Exe(ToolPath, FFProbeExeName),
				"-v error -print_format json -show_format -show_streams " + NReco.VideoConverter.ToolRunner.Quote(inputFile));
			return new MediaInfo(JsonDocument.Parse(json).RootElement);
		}
	}

	/// <summary>What ffprobe reports of a media file.</summary>
	public class MediaInfo
	{
		public TimeSpan Duration { get; }
		public StreamInfo[] Streams { get; }

		internal MediaInfo(JsonElement root)
		{
			if (root.TryGetProperty("format", out JsonElement format))
			{
				if (double.TryParse(StreamInfo.Text(format, "duration"), NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
					Duration = TimeSpan.FromSeconds(seconds);
			}
			var streams = new System.Collections.Generic.List<StreamInfo>();
			if (root.TryGetProperty("streams", out JsonElement list))
				foreach (JsonElement stream in list.EnumerateArray())
					streams.Add(new StreamInfo(stream));
			Streams = streams.ToArray();
		}

		/// <summary>One stream of a media file.</summary>
		public class StreamInfo
		{
			public string CodecName { get; }
			public string CodecType { get; }
			public int Width { get; }
			public int Height { get; }
			public float FrameRate { get; }

			internal StreamInfo(JsonElement stream)
			{
				CodecName = Text(stream, "codec_name");
				CodecType = Text(stream, "codec_type");
				Width = stream.TryGetProperty("width", out JsonElement w) ? w.GetInt32() : 0;
				Height = stream.TryGetProperty("height", out JsonElement h) ? h.GetInt32() : 0;
				// ffprobe gives the rate as a fraction, such as 25/1 or 30000/1001.
				string[] rate = (Text(stream, "r_frame_rate") ?? "0/1").Split('/');
				if (rate.Length == 2 && float.TryParse(rate[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float num)
					&& float.TryParse(rate[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float den) && den != 0)
					FrameRate = num / den;
			}

			internal static string Text(JsonElement element, string name) => element.TryGetProperty(name, out JsonElement value) ? value.ToString() : null;
		}
	}
}
