using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class V2Tag : V2PersistableObject
	{
		#region DATA

		public Guid ID;

		public enum LanguageCode : int
		{
			Unknown = -1,

			EN_US,
			EN_GB,
			FR,
			DE,
			ES,
			PT_BR,
			JA,
			EL,
			IT,
			PL,
			PT_PT,
			CN,
			RU,
			Reserved1,
			Reserved2,
			Reserved3,
			Reserved4,
			Reserved5,
		}

		public LanguageCode Language;
		public string Text;
		public V2TermRefs TermRefs;

		/// <summary>
		/// Plain numeric cast, so both enums must keep the same values in the same order.
		/// </summary>
		public Language ConvertedLanguage => (Language)Language;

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
