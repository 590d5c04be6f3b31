namespace EldaTro.Shared
{
	using System.Collections.Generic;
	using System.Net.Http.Json;
	using System.Runtime.CompilerServices;
	using System.Text.Json;
	using CSharp2Json;
	using UtilityPack;

	/// <summary>
	/// Imports release data together with the term and tag sets used to resolve it.
	/// </summary>
	public class Macro_ImportV2Data : Macro
	{
		/// <summary>
		/// Release families can be imported only if their tier has already been calculated)
		/// </summary>
		public static bool CanBeImported
			=> Has_V2Hierarchy();

		/// <summary>
		/// Imported releases keyed by their integer identifier.
		/// </summary>
		public Dictionary<int, Release> ImportedReleases;
		public V2Terms V2Terms;
		public V2Tags V2Tags;

		/// <summary>
		/// True when the legacy v2 release hierarchy can be read: the term and tag sets that
		/// resolve it (the V2Terms and V2Tags files) are both in the legacy data folder
		/// (V2PersistableRootObject.DataFilesPath).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool Has_V2Hierarchy()
		{
			return new V2Terms().FileExists && new V2Tags().FileExists;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Macro_ImportV2Data()
		{
		}
	}
}
