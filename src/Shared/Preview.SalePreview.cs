using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared;

/// <summary>
/// Builds sale previews for one sale or a selection of several sales.
/// </summary>
public class SalePreview
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  protected static void AppendTableLine(StringBuilder html, int labelID, int tooltipID, string value)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSingleInfo(StringBuilder html, Sale sale)
  {
  }

  /// <summary>
  /// Takes a list so several selected sales can be shown together in one panel.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendMultiInfo(StringBuilder html, IList<Sale> sales)
  {
  }
}
