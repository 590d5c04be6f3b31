namespace EldaTro.Shared
{
	using System.Runtime.CompilerServices;

	/// <summary>
	/// One export column: its group, header, access level and how to read the value.
	/// </summary>
	public class ExportField<T> where T : class
	{
		public long Group;
		public ColumnID ColumnID;
		public string Header;
		public ExportAccess Access;
		public PropertyGetter<T> Value;
		public FieldDef FieldDef;
		public int Size;

		/// <summary>
		/// A column is wanted only if its group lies within Export's group bits, from
		/// Group_Asset_General up to Group_Activity_Export.
		/// </summary>
		public bool IsWanted
			=> Group >= Export.Group_Asset_General && Group <= Export.Group_Activity_Export;

		public bool IsAllowed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExportField(long group, ColumnID columnID, string header, ExportAccess access, PropertyGetter<T> value, FieldDef fieldDef = FieldDef.undefined)
		{
			Group = group;
			ColumnID = columnID;
			Header = header;
			Access = access;
			Value = value;
			FieldDef = fieldDef;
		}

		/// <summary>
		/// Export column read by a getter, with its header and size hint.
		/// </summary>
		public ExportField(long group, PropertyGetter<T> value, string header, int size = 0)
		{
			Group = group;
			Value = value;
			Header = header;
			Size = size;
		}
	}
}
