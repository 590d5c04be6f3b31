using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class V2Terms : V2PersistableRootObject
	{
		#region DATA

		public Dictionary<string,V2Term> Terms;

		protected override int PersistID => Defs.ObjID_Terms;
		protected override string NameForFile => this.GetType().Name;

		#endregion

		#region PERSISTENCE

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
			// Does not call base; only checks the ID, in debug builds.
			Debug.Assert(persistID==PersistID);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnChildUnpersist<T>(T item)
		{
			// Only V2Term children are expected; any other type hits Dbg.Break. The V2Term case
			// takes no further action.
			switch(item)
			{
				case V2Term V2Term:
				break;

				default:
				Dbg.Break();
				break;
			}
		}

		#endregion
	}
}
