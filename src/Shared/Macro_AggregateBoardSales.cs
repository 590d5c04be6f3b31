using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace EldaTro.Shared
	{
	public class Macro_AggregateBoardSales : Macro
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void Aggregate()
			{
			// Board sales are the sales of the assets on each board, totalled per board, from the
			// imported sales; the boards' lists then show them.
			var boards = App.CUR.Boards.ToList();
			var sales = App.CUR.Sales.AsList;
			App.CUR.Sales.BoardSaleAggregates = await Task.Run(() => ByBoard(boards, sales)).ConfigureAwait(false);
			BeginDo(() => boards.ForEach(board => App.CUR.Boards.NotifyItemChanged(board, false)));
			}

		/// <summary>
		/// The sales of each board's assets (by their agency numbers) totalled: the board's
		/// catalogue assets are its known assets, the others its unknown ones; every asset with a
		/// download or Connect transaction counts once in HasDownload.
		/// </summary>
		public static System.Collections.Generic.Dictionary<Guid, AssetsSaleAggregate> ByBoard(System.Collections.Generic.IEnumerable<Board> boards, System.Collections.Generic.IEnumerable<Sale> sales)
			{
			var byAsset = Macro_AggregateAssetSales.ByAsset(sales);
			var result = new System.Collections.Generic.Dictionary<Guid, AssetsSaleAggregate>();
			foreach ( Board board in boards )
				{
				var aggregate = new AssetsSaleAggregate();
				foreach ( string masterID in board.AssetMasterIDs ?? new System.Collections.Generic.List<string>() )
					{
					Asset asset = App.CUR?.Assets?.ByMasterID(masterID);
					if (asset != null)
						aggregate.AddAsset(asset);
					else
						(aggregate.UnknownAssetMasterIDs ??= new System.Collections.Generic.List<string>()).Add(masterID);
					if (!byAsset.TryGetValue(masterID, out AssetSaleAggregate assetSales))
						continue;
					aggregate.Aggregate(assetSales);
					if (assetSales.Downloads + assetSales.ConnectTransactions > 0)
						aggregate.HasDownload++;
					}
				result[board.ID] = aggregate;
				}
			return result;
			}
		}
	}
