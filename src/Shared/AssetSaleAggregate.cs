/*
 * Folds sales one at a time into running totals of downloads and gross royalty, kept overall and
 * split by region, site and product type, and tracks the latest download date.
 */
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class AssetSaleAggregate : SaleAggregate
    {
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void Aggregate(Sale sale, int downloads)
	    {
		    // Adds the sale's downloads and gross royalty to the totals, and to the split by
		    // region, site and product type where the sale names one.
		    Downloads += downloads;
		    // Gross royalty is added once per sale, not once per download.
		    GrossRoyalty += sale.GrossRoyalty;
		    // Keeps the latest sales date; a sale with an equal date leaves the value unchanged.
		    if (!LastDownloadedAt.HasValue || sale.SalesDate > LastDownloadedAt.Value)
			    LastDownloadedAt = sale.SalesDate;

		    // Regions other than US and NonUS count only in the overall totals.
		    switch (sale.Region)
		    {
			    case SaleRegion.US:
				    DownloadsUS += downloads;
				    GrossRoyaltyUS += sale.GrossRoyalty;
				    break;
			    // Example: a non-US sale with rate 20 and 3 downloads adds 3 to DownloadsNonUS and
			    // 60 to SumRoyaltyRate.
			    case SaleRegion.NonUS:
				    DownloadsNonUS += downloads;
				    GrossRoyaltyNonUS += sale.GrossRoyalty;
				    // AverageRoyaltyRate divides by the non-US downloads, so only non-US rates
				    // are summed, once per download.
				    SumRoyaltyRate += sale.RoyaltyRate * downloads;
				    break;
		    }

		    // Sales from any other site reach only the overall totals.
		    switch (sale.Site)
		    {
			    case SaleSite.iStock: DownloadsIStock += downloads; GrossRoyaltyIStock += sale.GrossRoyalty; break;
			    case SaleSite.Getty: DownloadsGetty += downloads; GrossRoyaltyGetty += sale.GrossRoyalty; break;
			    case SaleSite.Thinkstock: DownloadsThinkStock += downloads; GrossRoyaltyThinkStock += sale.GrossRoyalty; break;
			    case SaleSite.PhotosCom: DownloadsPhotosCom += downloads; GrossRoyaltyPhotosCom += sale.GrossRoyalty; break;
			    case SaleSite.PartnerPortal: DownloadsPartnerPortal += downloads; GrossRoyaltyPartnerPortal += sale.GrossRoyalty; break;
		    }

		    switch (sale.ProductType)
		    {
			    case SaleProductType.CreditPack: DownloadsCredits += downloads; GrossRoyaltyCredits += sale.GrossRoyalty; break;
			    case SaleProductType.iStockSubscription: DownloadsSubscription += downloads; GrossRoyaltySubscription += sale.GrossRoyalty; break;
			    // Both premium product types add to the same premium counters.
			    case SaleProductType.PremiumAccessTimeLimited:
			    case SaleProductType.PremiumPackStills: DownloadsPremium += downloads; GrossRoyaltyPremium += sale.GrossRoyalty; break;
		    }
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public AssetSaleAggregate ()
	    {
	    }
    }
}
