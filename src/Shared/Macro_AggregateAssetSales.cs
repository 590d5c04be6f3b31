namespace EldaTro.Shared
{
	using System.Runtime.CompilerServices;
	using System.Security.Cryptography;

	using UtilityPack;

	/// <summary>
	/// Macro that totals sales per asset; Aggregate does the work.
	/// </summary>
	public class Macro_AggregateAssetSales : Macro
	{

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Aggregate()
		{
		}
	}
}
