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

		/// <summary>
		/// A column is wanted only if its group lies within the metamodel's export boundaries.
		/// </summary>
		public bool IsWanted
			=> Metamodel.ExportBroundaries.IsBetween(Group);

		public bool IsAllowed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExportField(long group, ColumnID columnID, string header, ExportAccess access, PropertyGetter<T> value, FieldDef fieldDef = FieldDef.undefined)
		{
		}
	}
}
