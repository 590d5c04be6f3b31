/*
 * A legacy term reference collection whose read only logs a trace and consumes no bytes.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class V2TermRefs : V2PersistableObject
	{
		#region DATA

		#endregion

		#region PERSISTENCE

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
			LogTraceArgMethodDef(Dbg.FmtNone);
			Dbg.Nop();
		}

		#endregion
	}
}
