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
		}
	}
}
