using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	/// <summary>
	/// What the platform-neutral core asks of the program's user interface (Env.Platform).
	/// </summary>
	public interface IPlatform
	{
		/// <summary>
		/// Reveals the file whose path string.Format(fileFormat, args) gives in the file browser.
		/// </summary>
		void ShowInOS(string fileFormat, params object[] args);

		/// <summary>Keeps the computer awake while long work runs (the host's power assertion).</summary>
		void PreventOSSystemSleep(string reason) { }

		/// <summary>Lets the computer sleep again.</summary>
		void AllowOSSystemSleep() { }

		/// <summary>
		/// Opens the URL string.Format(urlFormat, args) gives in the web browser.
		/// </summary>
		void ShowInBrowser(string urlFormat, params object[] args);

		/// <summary>
		/// Opens the batch form, for the batch given or for a new one.
		/// </summary>
		void DoBatch(Batch batch = null, Brief brief = null, MediaType mediaType = MediaType.Undefined);

		/// <summary>
		/// Opens the release form for the release given.
		/// </summary>
		void DoRelease(Release release, bool noCopy = false);

		/// <summary>
		/// Opens the export form for the items given, or for every item of the type when null.
		/// </summary>
		void DoExport(ExportType type = ExportType.Any, IEnumerable<PersistableObject> items = null);

		/// <summary>
		/// Makes the text the clipboard's content.
		/// </summary>
		void StoreToClipboard(string str);

		/// <summary>
		/// Runs the action later on the main (user-interface) thread.
		/// </summary>
		void InvokeOnMainThread(Action action);

		/// <summary>
		/// The main window, as the thumbnail sizing code sees it; by default one without a
		/// thumbnail list.
		/// </summary>
		IMainWindowView MainWindow => NoThumbListView.Instance;
	}
}
