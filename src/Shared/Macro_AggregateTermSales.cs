using System;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Concurrent;

namespace EldaTro.Shared
{
    public class Macro_AggregateTermSales : Macro
    {
        public void Aggregate()
        {
            this.DoAsync(async () =>
            {
                // Term sales are the sales of the assets carrying each term, totalled per term.
                var byAsset = Macro_AggregateAssetSales.ByAsset(App.CUR.Sales.AsList);
                var byTerm = new System.Collections.Generic.Dictionary<int, AssetsSaleAggregate>();
                foreach (Asset asset in App.CUR.Assets.AsList)
                {
                    if (asset.TermRefs == null || asset.MasterID == null || !byAsset.TryGetValue(asset.MasterID, out AssetSaleAggregate assetSales))
                        continue;
                    foreach (int termID in System.Linq.Enumerable.Distinct(asset.TermRefs))
                    {
                        if (!byTerm.TryGetValue(termID, out AssetsSaleAggregate termSales))
                            byTerm[termID] = termSales = new AssetsSaleAggregate();
                        termSales.AddAsset(asset);
                        termSales.Aggregate(assetSales);
                    }
                }
                App.CUR.Sales.TermSaleAggregates = byTerm;
                await Task.CompletedTask;
            });
        }
    }

}
