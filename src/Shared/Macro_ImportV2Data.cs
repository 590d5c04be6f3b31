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

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Macro_ImportV2Data()
		{
		}
	}
}
