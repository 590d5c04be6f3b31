/*
 * Renders release details as HTML into a StringBuilder. A single release becomes an info table of
 * its fields plus a thumbnail. A selection becomes model and property counts, a name list and a
 * delete button. Rows go through BatchPreview.AppendInfoRow with labels taken from Rsc.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared;

public class ReleasePreview
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendSingleInfo(StringBuilder html, Release release)
  {
    if (release == null)
      return;

    html.Append("<table class='info'>");
    BatchPreview.AppendInfoRow(html, Rsc.GetString("ModelName", null), release.Name);
    BatchPreview.AppendInfoRow(html, Rsc.GetString("Type", null), release.TypeStr);
    BatchPreview.AppendInfoRow(html, Rsc.GetString("Filename", null), release.FileName);
    BatchPreview.AppendInfoRow(html, Rsc.GetString("Gender", null), release.GenderStr);
    // A missing birth date passes null as the row value rather than an empty string.
    BatchPreview.AppendInfoRow(html, Rsc.GetString("BirthDate", null), release.BirthDate?.ToString("yyyy-MM-dd"));
    BatchPreview.AppendInfoRow(html, Rsc.GetString("Enhanced", null), release.EnhancedStr);
    BatchPreview.AppendInfoRow(html, Rsc.GetString("UseCount", null), release.LiveUseCount.ToString());
    BatchPreview.AppendInfoRow(html, Rsc.GetString("AddedAt", null), BatchPreview.FormatDate(release.AddedAt));
    html.Append("</table>");
    // The thumbnail path is HTML-encoded because it sits inside a single-quoted src attribute;
    // without thumbnails no image is emitted.
    if (release.ThumbsExist)
      html.Append("<img class='preview' src='file://" + System.Net.WebUtility.HtmlEncode(release.LargeThumbFilePath) + "'/>");
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendMultiInfo(StringBuilder html, IList<Release> releases)
  {
    if (releases == null || releases.Count == 0)
      return;

    html.Append("<table class='info'>");
    BatchPreview.AppendInfoRow(html, Rsc.GetString("ModelReleases", null), releases.Count(r => r.Type == ReleaseType.Model).ToString());
    // Every type other than Model counts as property, so the two rows always add up to
    // releases.Count.
    BatchPreview.AppendInfoRow(html, Rsc.GetString("PropertyReleases", null), releases.Count(r => r.Type != ReleaseType.Model).ToString());
    html.Append("</table>");

    html.Append("<ul>");
    // Each item shows the name, falling back to the file name, then to an empty entry.
    foreach (Release release in releases)
      html.Append("<li>" + System.Net.WebUtility.HtmlEncode(release.Name ?? release.FileName ?? "") + "</li>");
    html.Append("</ul>");
    AppendActionButton(html, releases, ReleaseGridCommand.Delete, Rsc.GetString("Delete", null));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendActionButton(StringBuilder html, IList<Release> releases, ReleaseGridCommand cmd, string label)
  {
    // The button posts only the command as its int value and the number of selected releases, so
    // three selected releases give arg:3; which releases are meant is left to whatever handles the
    // action.
    html.Append(
      "<button class='btn btn-outline-secondary btn-sm mx-1 longSelection' " +
      "onclick='postActionWithArg(\"ReleaseGridCommand\", {cmd:" + ((int)cmd) + ", arg:" + releases.Count + "});'>" +
      System.Net.WebUtility.HtmlEncode(label) + "</button>");
  }
}
