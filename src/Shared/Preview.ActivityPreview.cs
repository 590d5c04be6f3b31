/*
 * Holds the activity preview's entry points, which take the StringBuilder the preview page is
 * built into along with the view section, preview size and last sync date, plus private table
 * helpers and the Target type, which pairs a threshold number with a text.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared;

public class ActivityPreview
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendHTML(StringBuilder html, ViewSectionID viewSectionID, PreviewSizeID previewSizeID,
    DateTime lastSyncDate)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void AppendCharts(StringBuilder html, ViewSectionID viewSectionID, PreviewSizeID previewSizeID,
    DateTime lastSyncDate)
  {
  }



  private class Target
  {
    public int Treshold;
    public string Text;
  }

  private static int TargetYear
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendActivityTable(StringBuilder html, DateTime lastSyncDate)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void AppendKeywordTable(StringBuilder html)
  {
  }
}
