/*
 * Legacy selected terms kept as string IDs; reading consumes nothing from the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class V2SelTerms : V2PersistableObject
	{
		#region DATA

		public List<string> TermIDs;

		#endregion

		#region PERSISTENCE

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
		}

		// Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void LoadSelectionsFromString(string selTermIDs)
		{
			// Empty entries are dropped, so "a,,b," adds "a" and "b". TermIDs must already exist,
			// because it is never created here.
			foreach(var TermID in selTermIDs.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries))
				TermIDs.Add(TermID);
		}

		#endregion
	}
}
