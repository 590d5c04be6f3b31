/*
 * Collects one group's assets and adds up their sales figures in one object, such as the aggregate
 * Board looks up by its ID. Assets arrive one at a time through AddAsset. Sale figures arrive
 * through Aggregate, which sums another SaleAggregate's counters into the ones this class
 * inherits. The two paths share no state, so the asset list and the totals can be filled in either
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class AssetsSaleAggregate : SaleAggregate
    {
        /// <summary>
        /// Counts the assets added so far, duplicates included. It is 0 until the first AddAsset,
        /// because the list is created only then.
        /// </summary>
        public int UseCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return Assets?.Count ?? 0;
            }
        }

        /// <summary>
        /// Null until the first AddAsset, so any reader must allow for null, as UseCount does.
        /// </summary>
        protected List<Asset> Assets = null;
        public List<string> UnknownAssetMasterIDs = null;
        /// <summary>
        /// Aggregate does not update this. Board.STR divides it by the board's count of asset IDs,
        /// so 3 over 4 IDs gives 0.75.
        /// </summary>
        public int HasDownload = 0;
        public int RecentViews = 0;
        public int RecentInteractions = 0;

        public decimal RPI
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                decimal rpi = 0;

                return rpi;
            }
        }

        public decimal STR
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                decimal result = 0;

                return result;
            }
        }

        public decimal DownloadsPerMonth
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public decimal RoyaltyPerMonth
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return 0;
            }
        }

        public IEnumerable<Asset> SortedAssets
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                IOrderedEnumerable<Asset> orderedEnum = null;

                return (
                    from i in orderedEnum
                    select i);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddAsset(Asset asset)
        {
            // Creates the list on first use and appends the asset with no duplicate check.
            Assets ??= new List<Asset>();
            Assets.Add(asset);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Aggregate(SaleAggregate aggregate)
        {
            // Keeps the later download time. An unset own time counts as DateTime.MinValue, so any
            // incoming time replaces it. An incoming null makes the lifted comparison false and
            // leaves the current value.
            if (aggregate.LastDownloadedAt > (LastDownloadedAt ?? System.DateTime.MinValue))
                LastDownloadedAt = aggregate.LastDownloadedAt;
            // Every counter from here on is summed, SumRoyaltyRate included, so it is a total, not
            // an average. HasDownload, RecentViews and RecentInteractions are not merged.
            Downloads += aggregate.Downloads;
            ConnectTransactions += aggregate.ConnectTransactions;
            DownloadsUS += aggregate.DownloadsUS;
            DownloadsNonUS += aggregate.DownloadsNonUS;
            DownloadsPremium += aggregate.DownloadsPremium;
            DownloadsSubscription += aggregate.DownloadsSubscription;
            DownloadsCredits += aggregate.DownloadsCredits;
            DownloadsIStock += aggregate.DownloadsIStock;
            DownloadsGetty += aggregate.DownloadsGetty;
            DownloadsThinkStock += aggregate.DownloadsThinkStock;
            DownloadsPhotosCom += aggregate.DownloadsPhotosCom;
            DownloadsPartnerPortal += aggregate.DownloadsPartnerPortal;
            GrossRoyalty += aggregate.GrossRoyalty;
            GrossRoyaltyConnect += aggregate.GrossRoyaltyConnect;
            GrossRoyaltyUS += aggregate.GrossRoyaltyUS;
            GrossRoyaltyNonUS += aggregate.GrossRoyaltyNonUS;
            GrossRoyaltyPremium += aggregate.GrossRoyaltyPremium;
            GrossRoyaltySubscription += aggregate.GrossRoyaltySubscription;
            GrossRoyaltyCredits += aggregate.GrossRoyaltyCredits;
            GrossRoyaltyIStock += aggregate.GrossRoyaltyIStock;
            GrossRoyaltyGetty += aggregate.GrossRoyaltyGetty;
            GrossRoyaltyThinkStock += aggregate.GrossRoyaltyThinkStock;
            GrossRoyaltyPhotosCom += aggregate.GrossRoyaltyPhotosCom;
            GrossRoyaltyPartnerPortal += aggregate.GrossRoyaltyPartnerPortal;
            SumRoyaltyRate += aggregate.SumRoyaltyRate;
        }
    }
}
