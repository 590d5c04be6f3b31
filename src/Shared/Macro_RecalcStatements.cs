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
			// Does nothing unless a recalculation is flagged (the admin flag RecalcStatements, bit
			// 2048 of AdminFlags.Flags, which has no getter).
			if (App.CUR?.Admin?.Flags == null || (App.CUR.Admin.Flags.Flags & 2048) == 0)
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
					// A recalculation would work in slices and return true once finished; each
					// unfinished pass yields for 100 ms so progress can appear. The statements
					// (App.CUR.Statements) have no recalculation step, so the first pass finishes.
					bool completed = true;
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
