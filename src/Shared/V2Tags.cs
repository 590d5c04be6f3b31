using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class V2Tags : V2PersistableRootObject
	{
		#region DATA

		public Dictionary<Guid,V2Tag> Tags;

		protected override int PersistID => Defs.ObjID_Tags;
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
			// Only V2Tag children are expected; any other type hits Dbg.Break. The V2Tag case takes
			// no further action.
			switch(item)
			{
				case V2Tag V2Tag:
				break;

				default:
				Dbg.Break();
				break;
			}
		}

		#endregion
	}
}
