using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
	{
	public class Macro_RecalcStatements : Macro
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RequestIfNeeded()
			{
			// Does nothing unless a recalculation is flagged (the admin flag RecalcStatements, bit
			// 2048 of AdminFlags.Flags).
			if (App.CUR?.Admin?.Flags == null || !App.CUR.Admin.Flags.RecalcStatements)
				return;


			this.Complete();
			}



		/// <summary>
		/// Works out each statement's totals from the sales that refer to it; true once all are done.
		/// </summary>
		private static bool RecalcAll()
			{
			var salesByStatement = App.CUR.Sales.AsList.Where(sale => sale.Statement != null).ToLookup(sale => sale.Statement.ID);
			foreach (Statement statement in App.CUR.Statements.AsList)
				{
				Recalc(statement, salesByStatement[statement.ID]);
				App.CUR.Statements.NotifyItemChanged(statement, true);
				}
			return true;
			}

		/// <summary>
		/// A statement's totals, from its sales: their count, gross royalty and license fees.
		/// </summary>
		public static void Recalc(Statement statement, IEnumerable<Sale> sales)
			{
			statement.ItemCount = sales.Count();
			statement.Actual_GrossRoyalty = sales.Sum(sale => sale.GrossRoyalty);
			statement.Actual_LicenseFee = sales.Sum(sale => sale.LicenseFee);
			}



		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void Complete()
			{
			if (this.Lock())
				{
				while (true)
					{
					// A recalculation would work in slices and return true once finished; each
					// unfinished pass yields for 100 ms so progress can appear. One pass works out
					// every statement from its sales.
					bool completed = RecalcAll();
					if (completed)
						break;

					this.ReportProgress("Recalculating statement...");
					await Task.Delay(100).ConfigureAwait(false);    //Hand off the thread, let the progress message appear
					}


				App.CUR.Admin.Flags.RecalcStatements = false;
				// The totals (statement count, net profit, best seller) would then be pushed to the
				// portfolio preferences service, which is not wired; Statement has no net-profit getter.

				this.Unlock();
				}
			}
		}
	}
