using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Sale aggregate for a single asset.
    /// </summary>
    public class AssetSaleAggregate : SaleAggregate
    {
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void Aggregate(Sale sale, int downloads)
	    {
		    base.Aggregate (sale, downloads);

		    // Set after the base aggregation, so a per-asset aggregate always reports a round
		    // count of 1, whatever the base set.
		    RoundCount = 1;
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public AssetSaleAggregate ()
	    {
	    }
    }
}
