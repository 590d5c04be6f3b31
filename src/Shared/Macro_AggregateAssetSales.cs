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
			App.CUR.Sales.AssetSaleAggregates = ByAsset(App.CUR.Sales.AsList);
		}

		/// <summary>
		/// The sales of each asset number totalled: a sale of a regular statement is a download, one
		/// of a Connect statement a Connect transaction. Deleted sales (without a statement) are left out.
		/// </summary>
		public static System.Collections.Generic.Dictionary<string, AssetSaleAggregate> ByAsset(System.Collections.Generic.IEnumerable<Sale> sales)
		{
			var result = new System.Collections.Generic.Dictionary<string, AssetSaleAggregate>();
			foreach (Sale sale in sales)
			{
				if (sale.Statement == null || string.IsNullOrEmpty(sale.AssetMasterID))
					continue;
				if (!result.TryGetValue(sale.AssetMasterID, out AssetSaleAggregate aggregate))
					result[sale.AssetMasterID] = aggregate = new AssetSaleAggregate();
				bool connect = sale.StatementType == StatementType.Connect;
				aggregate.Aggregate(sale, connect ? 0 : 1);
				if (connect)
				{
					aggregate.ConnectTransactions++;
					aggregate.GrossRoyaltyConnect += sale.GrossRoyalty;
				}
			}
			return result;
		}
	}
}
