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
			// Board sales are the sales of the assets on each board, totalled per board. App holds
			// no sales and no boards yet, so there is nothing to total; sales data is left as it is.
			}
		}
	}
