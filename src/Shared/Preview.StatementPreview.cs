/*
 * Renders statements as HTML tables. One statement shows its contract and period, item count,
 * gross royalty, net payment and file name. Several statements show their count and summed
 * figures, collected first in a Payout holder that acts as an accumulator before the rows are
 * written.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared;

public class StatementPreview
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  protected static void AppendTableLine(StringBuilder html, int labelID, int tooltipID, string value, string suffix = "")
  {
    BatchPreview.AppendInfoRow(html, Rsc.GetString(labelID), string.IsNullOrEmpty(value) ? value : value + suffix);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSingleInfo(StringBuilder html, Statement statement)
  {
    if (statement == null)
      return;
    html.Append("<table class='info'>");
    BatchPreview.AppendInfoRow(html, Rsc.GetString("StatementContract", null), statement.ContractAndPeriod);
    BatchPreview.AppendInfoRow(html, Rsc.GetString("StatementItemCount", null), statement.ItemCount.ToString());
    // Gross royalty is formatted here from the decimal, while net payment uses the statement's own
    // string form.
    BatchPreview.AppendInfoRow(html, Rsc.GetString("StatementGrossRoyalty", null), statement.Actual_GrossRoyalty.ToStringMonetaryAmount());
    BatchPreview.AppendInfoRow(html, Rsc.GetString("StatementNetPayment", null), statement.Totals_NetPaymentStr);
    BatchPreview.AppendInfoRow(html, Rsc.GetString("StatementFile", null), statement.FileOrigName);
    html.Append("</table>");
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendMultiInfo(StringBuilder html, IList<Statement> statements)
  {
    // Item count, gross royalty and net payment are summed over all statements; an empty list
    // gives zeros throughout.
    var payout = new Payout();
    foreach (Statement statement in statements)
    {
      payout.ItemCount += statement.ItemCount;
      payout.Totals_Gross += statement.Actual_GrossRoyalty;
      payout.Totals_NetPayment += statement.Totals_NetPayment;
    }
    html.Append("<table class='info'>");
    BatchPreview.AppendInfoRow(html, Rsc.GetString("StatementCount", null), statements.Count.ToString());
    BatchPreview.AppendInfoRow(html, Rsc.GetString("StatementItemCount", null), payout.ItemCount.ToString());
    BatchPreview.AppendInfoRow(html, Rsc.GetString("StatementGrossRoyalty", null), payout.Totals_Gross.ToStringMonetaryAmount());
    BatchPreview.AppendInfoRow(html, Rsc.GetString("StatementNetPayment", null), payout.Totals_NetPayment.ToStringMonetaryAmount());
    html.Append("</table>");
  }

  /// <summary>
  /// Holder for payout totals; every field is public and starts at zero.
  /// </summary>
  protected class Payout
  {
    public int ItemCount;
    public decimal Totals_Gross;
    public decimal Totals_NetEarnings;
    public decimal Totals_NetPayment;
    public decimal Totals_EstimatedTaxOnAmount;
    public decimal Totals_EstimatedTaxOnAmountInCurrency;
    public decimal ContributorsNetPayment;
    public decimal ContributorsPercentage;
    public decimal ExchangeRate;
  }
}
