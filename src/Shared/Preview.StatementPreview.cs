using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared;

/// <summary>
/// Builds the HTML preview for statements; every member only appends to the caller's StringBuilder
/// and returns nothing.
/// </summary>
public class StatementPreview
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  protected static void AppendTableLine(StringBuilder html, int labelID, int tooltipID, string value, string suffix = "")
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSingleInfo(StringBuilder html, Statement statement)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendMultiInfo(StringBuilder html, IList<Statement> statements)
  {
  }

  /// <summary>
  /// Holds the money totals and item count of one payout, kept as decimal so currency sums stay
  /// exact.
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
