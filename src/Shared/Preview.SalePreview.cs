/*
 * Renders sales as HTML tables. One sale shows its asset, date, type, royalty, fee and territory.
 * Several sales show their count and the summed royalty and fee. Rows go through
 * BatchPreview.AppendInfoRow.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared;

public class SalePreview
{
  /// <summary>
  /// Looks the label up by numeric resource ID rather than by name.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  protected static void AppendTableLine(StringBuilder html, int labelID, int tooltipID, string value)
  {
    BatchPreview.AppendInfoRow(html, Rsc.GetString(labelID), value);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSingleInfo(StringBuilder html, Sale sale)
  {
    if (sale == null)
      return;
    html.Append("<table class='info'>");
    BatchPreview.AppendInfoRow(html, Rsc.GetString("SaleAsset", null), sale.AssetMasterID);
    // Dates are written in yyyy-MM-dd form, without a time part.
    BatchPreview.AppendInfoRow(html, Rsc.GetString("SaleDate", null), sale.SalesDate.ToString("yyyy-MM-dd"));
    BatchPreview.AppendInfoRow(html, Rsc.GetString("SaleType", null), sale.TypeStr);
    BatchPreview.AppendInfoRow(html, Rsc.GetString("SaleGrossRoyalty", null), sale.GrossRoyaltyStr);
    BatchPreview.AppendInfoRow(html, Rsc.GetString("SaleLicenseFee", null), sale.LicenseFeeStr);
    BatchPreview.AppendInfoRow(html, Rsc.GetString("SaleTerritory", null), sale.Territory);
    html.Append("</table>");
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendMultiInfo(StringBuilder html, IList<Sale> sales)
  {
    // Totals are summed as decimal so amounts add without binary rounding: royalties of 1.10 and
    // 2.25 give 3.35. An empty list yields a count of 0 and zero totals.
    decimal royalty = 0, fee = 0;
    foreach (Sale sale in sales)
    {
      royalty += sale.GrossRoyalty;
      fee += sale.LicenseFee;
    }
    html.Append("<table class='info'>");
    BatchPreview.AppendInfoRow(html, Rsc.GetString("SaleCount", null), sales.Count.ToString());
    BatchPreview.AppendInfoRow(html, Rsc.GetString("SaleGrossRoyalty", null), royalty.ToStringMonetaryAmount());
    BatchPreview.AppendInfoRow(html, Rsc.GetString("SaleLicenseFee", null), fee.ToStringMonetaryAmount());
    html.Append("</table>");
  }
}
