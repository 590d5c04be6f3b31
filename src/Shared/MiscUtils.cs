namespace EldaTro
{
	/// <summary>
	/// Small helpers the core imports with "using static".
	/// </summary>
	public static class MiscUtils
	{
		/// <summary>
		/// The MIME type for a file path's extension (case ignored); "application/octet-stream"
		/// for an unknown or missing extension.
		/// </summary>
		public static string GetMimeTypeForFileExtension(string path)
		{
			switch (System.IO.Path.GetExtension(path ?? "").ToLowerInvariant())
			{
				case ".jpg": case ".jpeg": return "image/jpeg";
				case ".png": return "image/png";
				case ".gif": return "image/gif";
				case ".tif": case ".tiff": return "image/tiff";
				case ".bmp": return "image/bmp";
				case ".heic": return "image/heic";
				case ".pdf": return "application/pdf";
				case ".eps": return "application/postscript";
				case ".mov": return "video/quicktime";
				case ".mp4": return "video/mp4";
				default: return "application/octet-stream";
			}
		}
	}
}
