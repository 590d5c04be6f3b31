/*
 * A legacy list of release IDs; reading defers to the base and fills nothing. A child read only
 * logs a trace with a "This method was called!" message.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class V2ReleaseRefs : V2PersistableObject
	{
		#region DATA

		public List<int> ReleaseIDs;

		#endregion

		#region PERSISTENCE

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
			base.UnpersistData(reader,persistID);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnChildUnpersist<T>(T item)
		{
			LogTraceArgMethodDef(Dbg.FmtNone);
			LogTraceArgMethodEnd(false,"This method was called!");
		}

		#endregion
	}
}
