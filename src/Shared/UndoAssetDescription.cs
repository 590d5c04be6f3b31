/*
 * An undoable change of asset descriptions. Unless ClearFirst is set, doing it passes the new
 * text, the current culture's list separator and the existing description to the join helper. Undo
 * sets the saved description back unchanged.
 */
using System.Globalization;

namespace EldaTro.Shared
{
	public partial class UndoAssetDescription : UndoAssetField<string>
	{
		protected bool ClearFirst;

		protected override int FieldNameRscID { get { return 7516; } }

		protected override string GetValue(Asset record) { return record.Description; }

		protected override void SetValue(Asset record, string value) { record.Description = value; }

		protected override void SetDoValue(Asset record, string value)
		{
			record.Description = ClearFirst ? value : StringUtils.JoinIfNonEmpty(value, CultureInfo.CurrentCulture.TextInfo.ListSeparator, record.Description);
		}
	}
}
