using System;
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
			// Does nothing unless a recalculation is flagged.
			if (!Session.Data.IsRecalcNeeded)
				return;


			this.Complete();
			}



		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void Complete()
			{
			if (this.Lock())
				{
				while (true)
					{
					// Recalc works in slices and returns true once finished; each unfinished pass
					// yields for 100 ms so progress can appear.
					bool completed = Session.Data.Statements.Recalc();
					if (completed)
						break;

					this.ReportProgress(message: "Recalculating statement...", percent: 0.0);
					await Task.Delay(100).ConfigureAwait(false);    //Hand off the thread, let the progress message appear
					}


				Session.Data.IsRecalcNeeded = false;
				decimal netProfit = Session.Data.Statements.Sum(s => s.Value.NetProfit);
				// Max throws InvalidOperationException when there are no statements.
				decimal bestSeller = Session.Data.Statements.Max(s => s.Value.NetProfit);

				Session.DataSource.UpdatePortfolioPreferences(Session.Data.Portfolio.Count, netProfit, bestSeller);

				this.Unlock();
				}
			}
		}
	}
