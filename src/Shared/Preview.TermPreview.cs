/*
 * Writes a term's details as HTML tables. Its text and use count go in an info table, and its
 * downloads and royalty go in a separate stats table. A null term writes nothing.
 */
using System.Text;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared;

public class TermPreview
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSingleInfo(StringBuilder html, Term term)
  {
    if (term == null)
      return;
    html.Append("<table class='info'>");
    BatchPreview.AppendInfoRow(html, Rsc.GetString("TermText", null), term.Text);
    // Counts are written with ToString, so a zero shows as 0 rather than blank.
    BatchPreview.AppendInfoRow(html, Rsc.GetString("TermUseCount", null), term.UseCount.ToString());
    html.Append("</table>");
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSingleStats(StringBuilder html, Term term)
  {
    if (term == null)
      return;
    html.Append("<table class='stats'>");
    BatchPreview.AppendInfoRow(html, Rsc.GetString("TermDownloads", null), term.Downloads.ToString());
    BatchPreview.AppendInfoRow(html, Rsc.GetString("TermRoyalty", null), term.RoyaltyStr);
    html.Append("</table>");
  }
}
