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
#if V2_READERS // The legacy term and tag sets need V2Terms.cs and V2Tags.cs, which are not in the build.
		public V2Terms V2Terms;
		public V2Tags V2Tags;
#endif

		/// <summary>
		/// True when the legacy v2 release hierarchy can be read. Its readers (V2Terms, V2Tags and
		/// the other V2* classes) are not in the build, so it cannot be yet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool Has_V2Hierarchy()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Macro_ImportV2Data()
		{
		}
	}
}
