using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
#if SERVERMODE
    [Serializable]
#endif
    public class Sales : PersistableRootCollection<Sale>
    {
        public Dictionary<string, AssetSaleAggregate> AssetSaleAggregates
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        protected Dictionary<string, AssetSaleAggregate> _AssetAggregates;
        public Dictionary<int, AssetsSaleAggregate> TermSaleAggregates
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        protected Dictionary<int, AssetsSaleAggregate> _TermAggregates;
        public Dictionary<Guid, AssetsSaleAggregate> BoardSaleAggregates
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        protected Dictionary<Guid, AssetsSaleAggregate> _BoardAggregates;

        protected override int PersistID
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return -1; }
        }
        protected override string NameForFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return "Sales"; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Sales()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Add(Sale sale)
        {
            bool wasAdded = false;

            var sale2 = items.Find((Sale item) => { return item == sale || (item.AssetHash == sale.AssetHash && item.AssetID == sale.AssetID); });
            if (sale2 == null)
            {
                items.Add(sale);
                wasAdded = true;
            }
            else if (sale2 != sale)
            {
                if (sale != null)
                {
                    Sale sale3 = sale2;
                    sale3.ImportXlsAssignAndFreeStringProperties(sale);
                    sale2.uiState = sale.uiState;

                    var asset = AssetHashTransformer.TransformAssetHashToAsset(sale.AssetHash, sale.AssetUploadDate);
                    bool isITEM = asset == AssetHash.Image || asset == AssetHash.Video || asset == AssetHash.Illustration;
                    bool isStockXLSSite = _SalesFileSiteMap.GetSaleFileType(sale.SalesFileSiteCode) == SalesFileType.StockXLS;

                    bool wasUpdated = false;
                    if (sale2.uiState.IsReleaseRecord
                        || sale3.AssetHash != sale2.AssetHash
                        || isITEM
                        || sale3.RoyaltyDate > sale2.RoyaltyDate
                        || (sale3.RoyaltyDate == sale2.RoyaltyDate && !isStockXLSSite))
                    {
                        sale3.uiState.ClearReleaseRecordStatus();
                        sale2.uiState = sale3.uiState;

                        wasUpdated = sale2.ReplaceAssignAndFreeWhenStringPropertiesAreDifferent(sale3, true);
                       
                        if (wasUpdated && (sale3.AssetHash == "IEU" || sale3.AssetHash == "VEU") && sale3.XL > 0)
                        {
                            //IEU VEU xl sale because there is now only xl for them
                            sale2.SalesDate = sale2.RoyaltyDate;
                        }
                    }

                    if (wasUpdated && asset != AssetHash.None)
                        sale2.uiState.ClearReleaseRecordStatus();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(Sale sale)
        {
            items.Remove(sale);
        }
    }
}
