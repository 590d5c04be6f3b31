using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using AppKit;
using CoreGraphics;
using Foundation;
using EldaTro.Shared;

namespace EldaTro
{
	/// <summary>
	/// Helpers that the pane adapters import statically: the program's folder, column identifiers
	/// and the look of grid rows.
	/// </summary>
	public static class FastMetaDataShared
	{
		/// <summary>
		/// The folder the program runs from; its Content folder holds the preview page.
		/// </summary>
		public static string cwd => AppContext.BaseDirectory.TrimEnd('/');

		/// <summary>
		/// A column identifier read back as its enum value (by name or number); an unknown one
		/// gives the default value.
		/// </summary>
		public static T GetEnumValue<T>(this string identifier) where T : struct, Enum
		{
			return Enum.TryParse(identifier, out T value) ? value : default;
		}

		/// <summary>
		/// Row background: 1 is the selected row of the focused grid, anything else the plain row.
		/// </summary>
		public static NSColor RowSelectionHighlightColor(this object item, int focus)
		{
			return focus == 1 ? NSColor.AlternateSelectedControl : NSColor.ControlBackground;
		}

		public static NSColor RowSelectionTextColor(this object item, bool focused)
		{
			return focused ? NSColor.White : NSColor.ControlText;
		}

		public static NSFont RowSelectionFont(this object item, bool focused)
		{
			return NSFont.SystemFontOfSize(NSFont.SystemFontSize);
		}

		/// <summary>
		/// The preview of one grid item as HTML.
		/// </summary>
		public static string HtmlTable(this object item)
		{
			StringBuilder html = new StringBuilder();
			switch (item)
			{
				case Batch batch:
					BatchPreview.AppendSingleInfo(html, batch);
					break;
				case HistoryItem historyItem:
					return Tools.ToPreviewHTML(historyItem.Action, historyItem, "");
			}
			return html.ToString();
		}
	}

	/// <summary>
	/// Display constants shared by the status strips.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// Counts are shown with thousands separators.
		/// </summary>
		public const string ThousandDisplayFormat = "N0";
		/// <summary>
		/// The toolbar's batch list refreshes at most this often, in milliseconds.
		/// </summary>
		public const int BatchListRefreshThrottleInterval = 500;
	}

	/// <summary>
	/// The running program's data host, as the grids reach their view settings.
	/// </summary>
	public static class Globals
	{
		public static App Appl => App.CUR;
	}

	/// <summary>
	/// A pane's preview as its controller drives it.
	/// </summary>
	public class PreviewPane<T> : IPreviewPane where T : class
	{
		public readonly PreviewVM<T> VM;

		public PreviewPane(PreviewVM<T> vm)
		{
			VM = vm;
		}

		public void Show(PreviewMode mode) => VM.SetPreviewMode(mode);
	}

	/// <summary>
	/// A text field used as a label.
	/// </summary>
	public class LabelVM : ILabelVM
	{
		protected NSTextField TextField;

		public LabelVM(NSTextField textField)
		{
			TextField = textField;
		}

		public string Text { set { TextField.StringValue = value ?? ""; } }
		public bool Visible { set { TextField.Hidden = !value; } }
	}

	/// <summary>
	/// A text view used as a label.
	/// </summary>
	public class TextViewLabelVM : ILabelVM
	{
		protected NSTextView TextView;

		public TextViewLabelVM(NSTextView textView)
		{
			TextView = textView;
		}

		public string Text { set { TextView.Value = value ?? ""; } }
		public bool Visible { set { TextView.Hidden = !value; } }
	}

	/// <summary>
	/// The table view of every section's grid.
	/// </summary>
	[Register("NSDMTableView")]
	public class NSDMTableView : NSTableView
	{
		/// <summary>
		/// A grid that only shows and selects rows, without editing.
		/// </summary>
		public bool SelectionOnly { get; set; }

		public object SelectedItem => (DataSource as IGridItems)?.SelectedObject;
	}

	/// <summary>
	/// The header of a section's grid, which knows the grid's section.
	/// </summary>
	public class NSDMTableHeaderView : NSTableHeaderView
	{
		public ViewSectionID ColumnID { get; set; }

		public NSDMTableHeaderView(CGRect frame) : base(frame)
		{
		}
	}

	/// <summary>
	/// A grid column: its identifier is the ColumnID's name, which is also its sort key.
	/// </summary>
	public class NSDMCustomTableColumn : NSTableColumn
	{
		public ColumnID ColumnID { get; }
		public bool FirstColumn { get; }

		public NSDMCustomTableColumn(ColumnID columnID, bool firstColumn) : base(columnID.ToString())
		{
			ColumnID = columnID;
			FirstColumn = firstColumn;
			SortDescriptorPrototype = new NSSortDescriptor(columnID.ToString(), true);
			LocalizeHeader();
		}

		/// <summary>
		/// The header shows the column's caption, else its property name.
		/// </summary>
		public void LocalizeHeader()
		{
			string caption = ColumnBase.GetColumnByID(ColumnID)?.Caption;
			Title = string.IsNullOrEmpty(caption) ? ColumnID.GetPropertyName() : caption;
		}
	}

	/// <summary>
	/// An item of a grid header's menu; it remembers the view and point the menu was opened on.
	/// </summary>
	public class NSDMHeaderMenuItem : NSMenuItem
	{
		public NSView Owner { get; set; }
		public CGPoint OwnerLocation { get; set; }

		public NSDMHeaderMenuItem(string title) : base(title)
		{
		}
	}

	/// <summary>
	/// Notification observers that an object registers, so that all of them can be removed at once.
	/// </summary>
	public static class ObserverExtensions
	{
		static readonly ConditionalWeakTable<NSObject, List<NSObject>> Observers = new ConditionalWeakTable<NSObject, List<NSObject>>();

		public static void AddNotificationObserver(this NSObject owner, Action handler, string name)
		{
			NSObject observer = NSNotificationCenter.DefaultCenter.AddObserver(new NSString(name), notification => handler());
			Observers.GetOrCreateValue(owner).Add(observer);
		}

		static readonly ConditionalWeakTable<NSObject, List<Action>> Detachers = new ConditionalWeakTable<NSObject, List<Action>>();

		/// <summary>
		/// Runs detach when the owner's observers are removed (its pane unloads): for handlers on
		/// jobs and lists that outlive the pane.
		/// </summary>
		public static void OnRemoveObservers(this NSObject owner, Action detach) => Detachers.GetOrCreateValue(owner).Add(detach);

		public static void RemoveObservers(this NSObject owner)
		{
			if (Detachers.TryGetValue(owner, out List<Action> detachers))
			{
				foreach (Action detach in detachers)
					detach();
				detachers.Clear();
			}
			if (!Observers.TryGetValue(owner, out List<NSObject> observers))
				return;
			foreach (NSObject observer in observers)
				NSNotificationCenter.DefaultCenter.RemoveObserver(observer);
			observers.Clear();
		}
	}

	/// <summary>
	/// Keys of the panes' own texts, looked up through the string tables.
	/// </summary>
	public static class LocalizationKeys
	{
		public const string OpenItems = "OpenItems";
		public const string OpenFolder = "OpenFolder";
		public const string Cancel = "Cancel";
		public const string NoneCaption = "NoneCaption";
		public const string EntitiesCaption = "EntitiesCaption";

		/// <summary>
		/// The text the string tables hold for the key; "" when they hold none.
		/// </summary>
		public static string Localized(this string key) => Rsc.GetString(key, "");
	}

	/// <summary>
	/// Where the program keeps its settings.
	/// </summary>
	public static class Application
	{
		/// <summary>
		/// The preview page's base address: the Content folder shipped with the program, so its
		/// style sheet and scripts resolve.
		/// </summary>
		public static NSUrl SettingsFolderURI => NSUrl.FromFilename(FastMetaDataShared.cwd + "/Content/StyleAndScripts.html");
	}

	/// <summary>
	/// A grid item's fields as name/value pairs, for copying rows.
	/// </summary>
	public static class NSDMListViewController
	{
		public static IEnumerable<KeyValuePair<string, string>> ToAttributes(object item)
		{
			if (item == null)
				yield break;
			foreach (var property in item.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
				yield return new KeyValuePair<string, string>(property.Name, Convert.ToString(property.GetValue(item)));
		}
	}

	/// <summary>
	/// Opening and revealing files and folders named by a path or file URL.
	/// </summary>
	public static class UrlExtensions
	{
		public static NSUrl AsURL(this string path) => string.IsNullOrEmpty(path) ? null : NSUrl.FromFilename(path);

		/// <summary>
		/// Opens the file with its program; nothing for no file.
		/// </summary>
		public static void Perform(this NSUrl url)
		{
			if (url != null)
				NSWorkspace.SharedWorkspace.OpenUrl(url);
		}

		/// <summary>
		/// Shows the file in the file manager; nothing for no file.
		/// </summary>
		public static void RevealInFinder(this NSUrl url)
		{
			if (url != null)
				MacPlatform.Default.ShowInOS("{0}", url.Path);
		}

		/// <summary>
		/// Puts the text on the pasteboard; false when that failed.
		/// </summary>
		public static bool TrySetClipboardText(this string text)
		{
			try
			{
				MacPlatform.Default.StoreToClipboard(text);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}

namespace EldaTro.Properties
{
	/// <summary>
	/// The user's choices the panes remember, kept in the program's options.
	/// </summary>
	public class Settings
	{
		public static Settings Default { get; } = new Settings();

		/// <summary>
		/// Whether the navigation panel (the list of sections) shows; the main window always has it.
		/// </summary>
		public bool UI_NavPanel { get; set; } = true;

		/// <summary>
		/// Whether double-click opens items (true) or reveals their folder (false); null asks.
		/// </summary>
		public bool? OpenItemOrFolderDefault
		{
			get { int value = App.CUR?.Options?.OpenItemOrFolderDefault ?? 0; return value == 0 ? (bool?)null : value == 1; }
			set { if (App.CUR?.Options != null) App.CUR.Options.OpenItemOrFolderDefault = value == null ? 0 : value.Value ? 1 : 2; }
		}

		/// <summary>
		/// The options are written with the rest of the settings at quit.
		/// </summary>
		public void Save()
		{
			if (App.CUR?.Options != null) App.CUR.Options.IsDiskDirty = true;
		}
	}
}
