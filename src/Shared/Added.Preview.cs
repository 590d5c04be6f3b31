using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EldaTro.Shared
{
	/// <summary>
	/// The icons a choice item can show beside its text.
	/// </summary>
	public enum Glyphs
	{
		Resource_R,
		Upload_A,
		Info_Outline,
	}

	/// <summary>
	/// Commands a preview page posts about the files on disk.
	/// </summary>
	public enum LocalFileCommand
	{
		OpenFileBrowserForAssets,
	}

	/// <summary>
	/// The settings and stores the preview panes use, forwarded to the running program's data
	/// (App.CUR and its Options).
	/// </summary>
	public static partial class AppSettings
	{
		/// <summary>
		/// The size the preview pane last showed in.
		/// </summary>
		public static PreviewSizeID PreviewSizeID
		{
			get => App.CUR?.Options?.PreviewSizeID ?? default;
			set { if (App.CUR?.Options != null) App.CUR.Options.PreviewSizeID = value; }
		}

		/// <summary>
		/// The stats page's scroll position, as the page last reported it.
		/// </summary>
		public static double StatsScroll
		{
			get => App.CUR?.Options?.StatsScroll ?? 0;
			set { if (App.CUR?.Options != null) App.CUR.Options.StatsScroll = value; }
		}

		/// <summary>
		/// Whether hidden video frames count for the preview's frame slider.
		/// </summary>
		public static bool ShowHiddenPreviewFrames
		{
			get => App.CUR?.Options?.ShowHiddenPreviewFrames ?? false;
			set { if (App.CUR?.Options != null) App.CUR.Options.ShowHiddenPreviewFrames = value; }
		}

		/// <summary>
		/// The batches of the open account.
		/// </summary>
		public static Batches BatchStore => App.CUR?.Batches;

		/// <summary>
		/// The imported statements, their sales and the catalogue's terms of the open account.
		/// </summary>
		public static Statements StatementStore => App.CUR?.Statements;
		public static Sales SaleStore => App.CUR?.Sales;
		public static Terms TermStore => App.CUR?.Terms;


		/// <summary>
		/// Writes a preview page to the program's preview folder (under the temporary folder) and
		/// gives the file's path, for a web browser view to load. Each page gets its own file.
		/// </summary>
		public static string GetResourcePath(string html)
		{
			string folder = Path.Combine(Path.GetTempPath(), "EldaTro", "Preview");
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".html");
			File.WriteAllText(path, html ?? "");
			return path;
		}
	}

	/// <summary>
	/// A preview page around the HTML of a preview's body.
	/// </summary>
	public static class PreviewPage
	{
		/// <summary>
		/// The body HTML inside the program's page of styles and scripts (Content/StyleAndScripts.html,
		/// which holds the scripts the body's links call); without that file, inside a plain page.
		/// </summary>
		public static string Wrap(string body)
		{
			string shellPath = Path.Combine(AppContext.BaseDirectory, "Content", "StyleAndScripts.html");
			string shell = File.Exists(shellPath) ? File.ReadAllText(shellPath) : null;
			if (shell != null && shell.Contains("<body></body>"))
				return shell.Replace("<body></body>", "<body>" + body + "</body>");
			return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body>" + body + "</body></html>";
		}
	}

	/// <summary>
	/// Which sections of the main window show: the primary one, and the one the user prefers when
	/// a view can be switched (Batch or Asset).
	/// </summary>
	public static partial class Studio
	{
		static ViewSectionID primarySection = ViewSectionID.Batches;
		static ViewSectionID? preferredSection;

		/// <summary>
		/// Raised after the primary or the preferred section changed.
		/// </summary>
		public static event VM.EventHandler SectionChanged;

		public static ViewSectionID PrimarySection
		{
			get => primarySection;
			set
			{
				if (primarySection == value) return;
				primarySection = value;
				SectionChanged?.Invoke();
			}
		}

		/// <summary>
		/// Null while the user has not preferred a section.
		/// </summary>
		public static ViewSectionID? PreferredSection
		{
			get => preferredSection;
			set
			{
				if (preferredSection == value) return;
				preferredSection = value;
				SectionChanged?.Invoke();
			}
		}
	}

	/// <summary>
	/// The thumbnail size setting: the size slider's starting value.
	/// </summary>
	public static class Prefs2
	{
		public static int ThumbSize = 128;
	}

	/// <summary>
	/// Text and control sizes that follow the thumbnail size: the font grows with the thumbnails
	/// between 8 and 18 points, the icons and control heights with the font.
	/// </summary>
	public static class Fmt
	{
		public static float FontSize(float thumbSize) => Math.Min(18F, Math.Max(8F, thumbSize / 12F));
		public static float SmallIconSize(float thumbSize) => FontSize(thumbSize);
		public static float LargeIconSize(float thumbSize) => FontSize(thumbSize) * 2;
		public static float ComponentHeight(float thumbSize) => FontSize(thumbSize) + 8;
	}

	/// <summary>
	/// The main window as the thumbnail sizing code sees it.
	/// </summary>
	public interface IMainWindowView
	{
		IThumbListView ListView { get; }
	}

	/// <summary>
	/// A list that shows items as a grid of thumbnails.
	/// </summary>
	public interface IThumbListView
	{
		/// <summary>
		/// The panel the thumbnails are in; null when none is shown.
		/// </summary>
		ThumbPanel GetThumbPanel();
		void GetThumbNrRowsAndColumns(out int nrRows, out int nrColumns);
		int GetAssetCount();
	}

	/// <summary>
	/// The size of a thumbnail panel's inside, and the error it shows instead of thumbnails (or null).
	/// </summary>
	public class ThumbPanel
	{
		public System.Drawing.Size ClientSize;
		public string ErrorText;
	}

	/// <summary>
	/// A main window without a thumbnail list: no panel, no rows or columns, no items.
	/// </summary>
	public class NoThumbListView : IMainWindowView, IThumbListView
	{
		public static readonly NoThumbListView Instance = new NoThumbListView();

		public IThumbListView ListView => this;

		public ThumbPanel GetThumbPanel() => null;

		public void GetThumbNrRowsAndColumns(out int nrRows, out int nrColumns)
		{
			nrRows = 0;
			nrColumns = 0;
		}

		public int GetAssetCount() => 0;
	}
}
