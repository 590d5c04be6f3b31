using System;
using System.IO;
using System.Linq;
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
		/// The program's language with the same locale (from Refs), or null when it has none
		/// (EN_GB, EL, PL, PT_PT, the reserved codes) or Refs is not loaded.
		/// </summary>
		public Language ConvertedLanguage => Locale == null ? null : App.CUR?.Refs?.Languages?.FirstOrDefault(language => language.Locale == Locale);

		/// <summary>
		/// Locale of each LanguageCode, Unknown first.
		/// </summary>
		private static readonly string[] Locales = { null, "en-US", "en-GB", "fr-FR", "de-DE", "es-ES", "pt-BR", "ja-JP", "el-GR", "it-IT", "pl-PL", "pt-PT", "zh-CN", "ru-RU", null, null, null, null, null };

		private string Locale => (int)Language + 1 >= 0 && (int)Language + 1 < Locales.Length ? Locales[(int)Language + 1] : null;

		#endregion

		#region PERSISTENCE

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
			// The fields in their declared order: ID (16 bytes), language (an int), text, then the
			// term references as a collection record.
			ID=new Guid(reader.ReadBytes(16));
			Language=(LanguageCode)reader.ReadInt32();
			Text=reader.ReadString();
			TermRefs=new V2TermRefs();
			TermRefs.Unpersist(reader,persistID);
		}

		#endregion
	}
}
