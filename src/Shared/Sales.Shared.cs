using System;
using System.Collections.Generic;
using System.Linq;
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
            set { _AssetAggregates = value; }
        }
        protected Dictionary<string, AssetSaleAggregate> _AssetAggregates;
        public Dictionary<int, AssetsSaleAggregate> TermSaleAggregates
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _TermAggregates = value; }
        }
        protected Dictionary<int, AssetsSaleAggregate> _TermAggregates;
        public Dictionary<Guid, AssetsSaleAggregate> BoardSaleAggregates
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _BoardAggregates = value; }
        }
        protected Dictionary<Guid, AssetsSaleAggregate> _BoardAggregates;

        /// <summary>
        /// The sales of the asset with the agency number, as Macros.AggregateAssetSales last totalled
        /// them (totalled here at the first call after a start); null for an asset without sales.
        /// </summary>
        public AssetSaleAggregate AssetSaleAggregate(string masterID) =>
            masterID != null && (_AssetAggregates ??= Macro_AggregateAssetSales.ByAsset(AsList)).TryGetValue(masterID, out AssetSaleAggregate aggregate) ? aggregate : null;

        /// <summary>
        /// The sales of the assets carrying the term, as Macros.AggregateTermSales last totalled
        /// them; null before that or for a term no asset carries.
        /// </summary>
        public AssetsSaleAggregate TermSaleAggregate(int termID) =>
            _TermAggregates != null && _TermAggregates.TryGetValue(termID, out AssetsSaleAggregate aggregate) ? aggregate : null;

        /// <summary>
        /// The sales of the board's assets, as Macros.AggregateBoardSales last totalled them; null
        /// before that or for a board without sales.
        /// </summary>
        public AssetsSaleAggregate BoardSaleAggregate(Guid boardID) =>
            _BoardAggregates != null && _BoardAggregates.TryGetValue(boardID, out AssetsSaleAggregate aggregate) ? aggregate : null;

        protected override int PersistID
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return PersistID_Sales; }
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
            // A sale with the ID of one already in the collection replaces that one in place; any
            // other sale is appended. Adding the same object again changes nothing.
            var sale2 = this.FirstOrDefault((Sale item) => { return item == sale || item.ID == sale.ID; });
            if (sale2 != sale)
                base.Add(sale);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(Sale sale)
        {
            base.Remove(sale);
            _AssetAggregates = null; // the assets' totals are worked out again at their next read
        }
    }
}
