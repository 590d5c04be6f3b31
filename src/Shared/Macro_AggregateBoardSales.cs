using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace EldaTro.Shared
	{
	public class Macro_AggregateBoardSales : Macro
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void Aggregate()
			{
			DateTime today = DateTime.UtcNow.Date;

			// Fills the board with random figures, skipping about 92% of assets; sales data is
			// cleared first.
			await Task.Run( () =>
											{
											Random randy = new Random();
											Session.Data.Sales.Clear();
											foreach ( Asset asset in Session.Data.Portfolio )
												{
												double d = randy.NextDouble();
												if ( d < 0.92 )
													continue;

												int saleNum = randy.Next(0,8);
												int statementNum = randy.Next(0,20);
												// Loops saleNum+1 times, so an asset that is not
												// skipped gets between one and eight sales.
												for ( int i = saleNum; i >= 0; i-- )
													{
													Sale sale = Session.Data.Sales.SalesSet(asset.Hash);   //Be smart, it returns an existing set

													// With d below 1, the size is at most 9 × (10 +
													// statementNum), which is under 261.
													sale.SalesSize = (long)(d*(double)( randy.Next(0,10)*( 10+statementNum ) ));

													if (sale.SalesSize < 0)
														sale.SalesSize = 0;

													sale.SupplierFee = randy.Next() % 20;
													sale.SupplierCost = randy.Next() % 15;
													sale.EldaTroRevenue = randy.Next() % 10;
													sale.EldaTroCost = randy.Next() % 5;

													sale.Added(statementNum);
													}
												}
											} ).ConfigureAwait(false);

			Session.ApplicationWindow.UpdateBoardSales();
			}
		}
	}
