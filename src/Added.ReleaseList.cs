using System;
using System.IO;
using AppKit;
using EldaTro.Shared;

namespace EldaTro
{
	/// <summary>
	/// What the list panes share about their grids: the preview mode their mode control shows.
	/// </summary>
	public static class Grids
	{
		/// <summary>
		/// The preview mode of the list panes; info until the user picks another.
		/// </summary>
		public static PreviewMode PreviewMode { get; set; } = PreviewMode.Info;
	}

	/// <summary>
	/// The table of a grid as the panes that observe its notifications drive it.
	/// </summary>
	public static class GridTableExtensions
	{
		extension(NSDMTableView grid)
		{
			/// <summary>
			/// How many rows the grid's data source holds.
			/// </summary>
			public int ItemCount => (int)grid.RowCount;
		}

		/// <summary>
		/// The grid's content changed: the table reloads its rows.
		/// </summary>
		public static void RaiseGridChanged(this NSDMTableView grid)
		{
			grid.ReloadData();
		}

		/// <summary>
		/// The grid's selection changed: the table redraws its rows' highlight.
		/// </summary>
		public static void RaiseSelectionChanged(this NSDMTableView grid)
		{
			grid.NeedsDisplay = true;
		}

		/// <summary>
		/// Type-select, as the table's own does: selects the first row, from the one after the
		/// selection on, with a shown column whose text starts with the typed character (ignoring
		/// case).
		/// </summary>
		public static void SelectItem(this char typed, NSDMTableView grid)
		{
			NSTableColumn[] columns = grid.TableColumns();
			int count = (int)grid.RowCount;
			if (columns.Length == 0 || count == 0)
				return;
			int start = (int)grid.SelectedRow + 1;
			for (int i = 0; i < count; i++)
			{
				int row = (start + i) % count;
				foreach (NSTableColumn column in columns)
					if (!column.Hidden && ObjCRuntime.Runtime.TrySend(grid.DataSource, "tableView:objectValueForTableColumn:row:", new object[] { grid, column, (nint)row }, out object value)
						&& value?.ToString()?.StartsWith(typed.ToString(), StringComparison.OrdinalIgnoreCase) == true)
					{
						grid.SelectRow(row, false);
						return;
					}
			}
		}
	}
}

namespace EldaTro.Properties
{
	/// <summary>
	/// The pages the program shows in its web views.
	/// </summary>
	public class Server
	{
		public static Server Default { get; } = new Server();

		/// <summary>
		/// The preview page shell (style and scripts) shipped in the Content folder, before a
		/// selection fills it.
		/// </summary>
		public string CarouselHtml
		{
			get
			{
				string path = Path.Combine(AppContext.BaseDirectory, "Content", "StyleAndScripts.html");
				return File.Exists(path) ? File.ReadAllText(path) : "";
			}
		}
	}
}
