using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class V2Term : V2PersistableObject
	{
		#region PERSISTENCE

		// Types

		public enum EnumType : int
		{
			/// <summary>
			/// Undefined is -1, so CvTerm is 0 and CatTerm is 1.
			/// </summary>
			Undefined = -1,

			CvTerm,
			CatTerm,

			Reserved1,
			Reserved2,
			Reserved3,
		}

		#endregion

		#region DATA

		public string ID;
		public EnumType Type;
		public string Text;

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
			// The fields in their declared order: ID, type (an int) and text.
			ID=reader.ReadString();
			Type=(EnumType)reader.ReadInt32();
			Text=reader.ReadString();
		}

		#endregion
	}
}
