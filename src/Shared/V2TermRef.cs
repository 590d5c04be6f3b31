/*
 * A legacy term reference whose read consumes no bytes and sets nothing.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class V2TermRef : V2PersistableObject
	{
		#region DATA

		#endregion

		#region PERSISTENCE

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
		}

		#endregion
	}
}
