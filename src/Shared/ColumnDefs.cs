/*
 * Keeps a dictionary of column definitions keyed by column ID, which the constructor creates empty
 * before calling the method that fills it.
 */
namespace EldaTro.Shared
{
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	
	public class ColumnDefs
	{
		private Dictionary<ColumnID, ColumnBase> defs;
		
		public Dictionary<ColumnID, ColumnBase> Defs
		{
			get { return defs; }
			[MethodImpl(MethodImplOptions.NoInlining)] protected set { defs = value; }
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColumnDefs()
		{
			// The dictionary is assigned first so that CreateDefs always works on a non-null map.
			Defs = new Dictionary<ColumnID, ColumnBase>();
			CreateDefs();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CreateDefs()
		{
		}
		
	}
}
