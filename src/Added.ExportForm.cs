using System;
using System.IO;

using AppKit;

// What ExportFormController's window set-up calls: focus, the format names and the desktop folder.

namespace LocalShared
{
	/// <summary>
	/// Keyboard focus within a window.
	/// </summary>
	public static class Screen
	{
		/// <summary>
		/// Makes the view its window's first responder; a view not in a window is left alone.
		/// </summary>
		public static void TransferTo(NSView view)
		{
			view?.Window?.MakeFirstResponder(view);
		}
	}

	/// <summary>
	/// Folders of the user.
	/// </summary>
	public static class Folders
	{
		/// <summary>
		/// The user's desktop folder; null where the user has none.
		/// </summary>
		public static string Desktop
		{
			get
			{
				string path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
				return string.IsNullOrEmpty(path) ? null : path;
			}
		}
	}
}

namespace Source
{
	/// <summary>
	/// Export texts looked up by name.
	/// </summary>
	public static class Export
	{
		/// <summary>
		/// The names of the export formats; the resource tables are not part of the program, so
		/// each is "".
		/// </summary>
		public static class Phrases
		{
			public static string XML => EldaTro.Shared.Phrases.Lookup("XML");
			public static string JSON => EldaTro.Shared.Phrases.Lookup("JSON");
			public static string HTML => EldaTro.Shared.Phrases.Lookup("HTML");
			public static string CSV => EldaTro.Shared.Phrases.Lookup("CSV");
		}
	}
}
