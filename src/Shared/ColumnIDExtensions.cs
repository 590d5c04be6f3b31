using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	/// <summary>
	/// What a grid needs to know of a column: the item property it shows and sorts by, and which
	/// columns each section's grid has.
	/// </summary>
	public static class ColumnIDExtensions
	{
		/// <summary>
		/// A column's property is its definition's, else the part of its name after the section
		/// prefix ("Batch_Name" shows Name).
		/// </summary>
		public static string GetPropertyName(this ColumnID? column)
		{
			return column == null ? "" : column.Value.GetPropertyName();
		}

		public static string GetPropertyName(this ColumnID column)
		{
			return ColumnBase.GetColumnByID(column)?.Property ?? PropertyNameOf(column.ToString());
		}

		public static string PropertyNameOf(string columnName)
		{
			if (string.IsNullOrEmpty(columnName))
				return "";
			int prefix = columnName.IndexOf('_');
			return prefix < 0 ? columnName : columnName.Substring(prefix + 1);
		}

		/// <summary>
		/// The columns a section's grid shows, in their default order.
		/// </summary>
		public static IEnumerable<ColumnID> Columns(this ViewSectionID section)
		{
			IEnumerable<ColumnID?> columns = section switch
			{
				ViewSectionID.Batches => BatchGrid.PossibleColumns,
				ViewSectionID.History => HistoryGrid.PossibleColumns,
				ViewSectionID.Releases => ReleaseGrid.PossibleColumns,
				ViewSectionID.Assets or ViewSectionID.UploadsNew or ViewSectionID.UploadsQueue => AssetGrid.PossibleColumns,
				ViewSectionID.Reviews => ReviewGrid.PossibleColumns,
				ViewSectionID.Boards => BoardGrid.PossibleColumns,
				ViewSectionID.Statements => StatementGrid.PossibleColumns,
				ViewSectionID.Sales => SaleGrid.PossibleColumns,
				ViewSectionID.Terms => TermGrid.PossibleColumns,
				ViewSectionID.Briefs => BriefGrid.PossibleColumns,
				_ => Enumerable.Empty<ColumnID?>(),
			};
			// Columns the user moved keep the order kept in the view settings.
			List<ViewColumn> saved = App.CUR?.Options?.CurrentViewSetting?.ViewColumns?.Columns ?? new List<ViewColumn>();
			return columns.Where(c => c != null).Select(c => c.Value)
				.OrderBy(c => saved.FindIndex(v => v.ColumnDefID == c) is int i && i >= 0 ? i : int.MaxValue).ToList();
		}
	}
}
