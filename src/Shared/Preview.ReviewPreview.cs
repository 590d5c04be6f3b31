/*
 * Writes one review as HTML, with its ID as a heading followed by paragraphs, and every text
 * passed through Enc.
 */
using System.Text;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared;

public class ReviewPreview
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSingleInfo(StringBuilder html, Review review)
  {
    // The review's status, batch and note, then each reason's title and description.
    html.Append("<h1>").Append(Enc(review.ESPID)).Append("</h1>");
    html.Append("<p>").Append(Enc(review.StatusStr)).Append(" · ").Append(Enc(review.BatchName)).Append("</p>");
    // A null or empty note leaves its paragraph out entirely.
    if (!string.IsNullOrEmpty(review.Note))
      html.Append("<p>").Append(Enc(review.Note)).Append("</p>");
    // A null reason list yields no reason paragraphs instead of failing.
    foreach (Reason reason in review.Reasons ?? new System.Collections.Generic.List<Reason>())
      html.Append("<p><b>").Append(Enc(reason.Title)).Append("</b> ").Append(Enc(reason.Description)).Append("</p>");
  }

  /// <summary>
  /// Maps null to an empty string before encoding, so a missing field prints nothing.
  /// </summary>
  static string Enc(string text) => System.Net.WebUtility.HtmlEncode(text ?? "");
}
