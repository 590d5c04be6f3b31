using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// Small helpers of the import code.
	/// </summary>
	public static class ImportExtensions
	{
		/// <summary>
		/// Whether the character is one of those given.
		/// </summary>
		public static bool IsIn(this char ch, params char[] chars) => Array.IndexOf(chars, ch) >= 0;
	}

	/// <summary>
	/// Alerts the import code shows.
	/// </summary>
	public static class AlertBridge
	{
		public static void ShowErrorAlert(string message)
		{
			Env.Platform?.ShowAlertDialog(message, AlertStyle.Critical, Rsc.GetString("OK", "OK"));
		}
	}

	/// <summary>
	/// The record of metadata files read: the start of each goes to the program's log.
	/// </summary>
	public static class Mchk
	{
		public static void SendMetadataSaveFirstFive(string path)
		{
			try
			{
				foreach (string line in File.ReadLines(path).Take(5))
					Trace.WriteLine("Metadata " + Path.GetFileName(path) + ": " + line);
			}
			catch (IOException e)
			{
				Global.ReportError(e.Message);
			}
		}
	}

	public partial class CSV_MetadataHeader
	{
		/// <summary>
		/// Reads the header line. In a .csv file its semicolons separate the column names as tabs
		/// do elsewhere. An empty file has no header: null.
		/// </summary>
		public static async Task<CSV_MetadataHeader> PrepareCsvHeaderAndAdvanceReader(StreamReader reader, bool isCsv)
		{
			string line = await reader.ReadLineAsync().ConfigureAwait(false);
			if (line == null)
				return null;
			return new CSV_MetadataHeader(isCsv && !line.Contains('\t') ? line.Replace(';', '\t') : line);
		}
	}

	public partial class CSV_Metadata
	{
		/// <summary>
		/// Reads the next row; null at the end of the file. Empty lines are skipped; a tab-separated
		/// row is read as the semicolon row it stands for.
		/// </summary>
		public static async Task<CSV_Metadata> PrepareForColumnsHeaderUsing(StreamReader reader, CSV_MetadataHeader header, BatchType type, string path)
		{
			if (header == null)
				return null;
			string line;
			do
			{
				line = await reader.ReadLineAsync().ConfigureAwait(false);
				if (line == null)
					return null;
			}
			while (line.Trim().Length == 0);
			if (line.Contains('\t'))
				line = string.Join(";", line.Split('\t').Select(f => f.Contains(';') || f.Contains('"') ? "\"" + f.Replace("\"", "\"\"") + "\"" : f));
			return new CSV_Metadata(header, line);
		}

		/// <summary>
		/// A row whose file name carries neither platform mark (_C_R_ or _V_R_) belongs to no
		/// platform.
		/// </summary>
		public bool PlatformNone => ParentSource.IndexOf("_C_R_") < 0 && ParentSource.IndexOf("_V_R_") < 0;
	}

	public partial class CSV_MetadataGroup
	{
		/// <summary>
		/// The rows read, in file order.
		/// </summary>
		public IReadOnlyList<CSV_Metadata> Items => MetadataItems;

		/// <summary>
		/// The row for a media file: the one whose file name is the file's name without its
		/// extension, ignoring case; null when there is none.
		/// </summary>
		public CSV_Metadata Find(string mediaPath)
		{
			string name = Path.GetFileNameWithoutExtension(mediaPath);
			return MetadataItems.FirstOrDefault(m => string.Equals(m.FileName, name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
