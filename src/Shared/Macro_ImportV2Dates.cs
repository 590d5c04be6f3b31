namespace EldaTro.Shared
{
	using System.Net.Http.Json;
	using System.Runtime.CompilerServices;
	using System.Text.Json;

	using UtilityPack;

	public class Macro_ImportV2Dates : Macro
	{

		/// <summary>
		/// Entry point that reads release dates into the tool.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Import()
		{
			// A server-side switch can skip the import.
			if (App.CUR?.Options?.SkipImportV2Dates == true)
				return;

			// The legacy dates are read through V2AssetDates (V2AssetDate), which is not in the
			// build, so there is nothing to import yet.
		}
	}
}
