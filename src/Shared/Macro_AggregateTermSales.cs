/*
 * Totals the sales per term: each asset's sales, found by its master ID in the per-asset totals
 * from Macro_AggregateAssetSales.ByAsset, are added to the aggregate of every term the asset
 * carries, and the finished dictionary replaces Sales.TermSaleAggregates.
 */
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
                // Term sales are the sales of the assets carrying each term, totalled per term; every
                // asset carrying the term counts in its use.
                var byAsset = Macro_AggregateAssetSales.ByAsset(App.CUR.Sales.AsList);
                var byTerm = new System.Collections.Generic.Dictionary<int, AssetsSaleAggregate>();
                foreach (Asset asset in App.CUR.Assets.AsList)
                {
                    if (asset.TermRefs == null)
                        continue;
                    AssetSaleAggregate assetSales = null;
                    // An asset without a master ID, or without sales, still counts as an asset of
                    // its terms but adds no sales.
                    if (asset.MasterID != null)
                        byAsset.TryGetValue(asset.MasterID, out assetSales);
                    // Distinct keeps a term listed twice on one asset from counting that asset and
                    // its sales twice.
                    foreach (int termID in System.Linq.Enumerable.Distinct(asset.TermRefs))
                    {
                        if (!byTerm.TryGetValue(termID, out AssetsSaleAggregate termSales))
                            byTerm[termID] = termSales = new AssetsSaleAggregate();
                        termSales.AddAsset(asset);
                        if (assetSales != null)
                            termSales.Aggregate(assetSales);
                    }
                }
                App.CUR.Sales.TermSaleAggregates = byTerm;
                await Task.CompletedTask;
            });
        }
    }

}
