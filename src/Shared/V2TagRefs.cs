/*
 * A legacy list of tag references; reading consumes nothing, and a child read only logs a trace
 * with a "This method was called!" message.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class V2TagRefs : V2PersistableObject
	{
		#region DATA

		public List<V2TagRef> TagRefs;

		#endregion

		#region PERSISTENCE

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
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
