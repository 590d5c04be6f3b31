/*
 * A legacy reference to a tag, with its selected terms; its read consumes no bytes, so both fields
 * stay unset.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class V2TagRef : V2PersistableObject
	{
		#region DATA

		public Guid TagID;
		public V2SelTerms SelTerms;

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
