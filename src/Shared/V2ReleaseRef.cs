/*
 * A legacy reference to a release by ID; reading defers to the base and sets no ReleaseID here.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class V2ReleaseRef : V2PersistableObject
	{
		#region DATA

		public int ReleaseID;

		#endregion

		#region PERSISTENCE

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
			base.UnpersistData(reader,persistID);
		}

		#endregion
	}
}
