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

		/// <summary>Shuts the computer down (after an upload, when the user asked for it).</summary>
		void ShutdownSystem() { }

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
		/// Shows an alert with one button, on the main thread, without waiting for it.
		/// </summary>
		void ShowAlertDialog(string message, AlertStyle style, string okText) { }

		/// <summary>
		/// Writes the large and small thumbnails of an asset's picture.
		/// </summary>
		void CreateScaledDownThumbs(System.Guid id, ImgType imgType) { }

		/// <summary>
		/// Writes a JPEG of the PDF's first page.
		/// </summary>
		void ExtractPdfThumb(string pdfPath, string thumbPath) { }

		/// <summary>
		/// Asks for statement files and imports them.
		/// </summary>
		void DoAddStatements() { }


		/// <summary>
		/// Runs the action later on the main (user-interface) thread.
		/// </summary>
		void InvokeOnMainThread(Action action);

		/// <summary>
		/// The main window, as the thumbnail sizing code sees it; by default one without a
		/// thumbnail list.
		/// </summary>
		IMainWindowView MainWindow => NoThumbListView.Instance;

		/// <summary>
		/// Asks the question with those buttons and returns the index of the one chosen (-1 when
		/// none); with no buttons it only shows the message.
		/// </summary>
		int AskDialog(string title, string message, string[] buttons);

		/// <summary>
		/// The section the main window shows.
		/// </summary>
		UISection CurrentSection { get; }

		/// <summary>
		/// Shows the section in the main window, with the item selected.
		/// </summary>
		void GotoUISection(UISection section, PersistableObject selectedItem = null);

		/// <summary>
		/// Adds release files of the type the user picks (an open panel) to the catalogue.
		/// </summary>
		void DoAddReleases(ReleaseType releaseType, System.Guid? token = null);

		/// <summary>
		/// Opens the Assets window on the assets.
		/// </summary>
		void DoAssets(IDataGridVM<Asset> dataGridVM, IList<Asset> assets);

		/// <summary>
		/// Opens the paste form: fields of the source asset to paste on the targets.
		/// </summary>
		void DoPaste(Asset sourceAsset, IList<Asset> targetAssets);

		/// <summary>
		/// Opens the move form: the assets go to an existing or a new batch.
		/// </summary>
		void DoMove(IList<Asset> assets);

		/// <summary>
		/// Reads the asset's file again.
		/// </summary>
		void DoReImport(Asset asset);
	}
}
