/*
 * Grid support for reviews. It exposes the column list and context-menu list and routes each
 * ReviewGridCommand to an Exec method. A command not listed in the switch does nothing.
 */
using AppKit;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared {
   public static partial class ReviewGrid {
    public static IEnumerable<ColumnID?> PossibleColumns {
      get {
        return ManagedColumns;
      }
    }

    public static IEnumerable<GridCommand> ContextMenu {
      get { return ReviewGridContextMenu; }
    }

    /// <summary>
    /// The three copy commands share one path, and the grid view model is passed on to
    /// GenerateCellValuesFromReview.
    /// </summary>
    public static void CommandExec(ReviewGridCommand command, IList<Review> reviews, string param="", IDataGridVM<Review> dataGridVM=null) {
      switch (command) {      
      case ReviewGridCommand.Delete:
        ExecDelete(reviews);
        break;
      case ReviewGridCommand.GoToBatch:
        ExecGoToBatch(reviews, param);
        break;
      case ReviewGridCommand.ViewOnESPSite:
        ExecViewOnESPSite(reviews);
        break;
      case ReviewGridCommand.Copy:
      case ReviewGridCommand.CopyCellValue:
      case ReviewGridCommand.CopyColumnValues:
        ExecCopy(reviews, dataGridVM);
        break;
      }
    }

    public static void ExecDelete(IList<Review> reviews) {
      Backend.Shared.Reviews.Delete(reviews);
    }

    /// <summary>
    /// Acts only when exactly one review is selected and its batch resolves; an empty param falls
    /// back to "ESP".
    /// </summary>
    public static void ExecGoToBatch(IList<Review> reviews, string param) {
      // The review's batch's page on the service's site.
      if (reviews.Count == 1 && reviews[0].Batch != null)
        BatchGrid.ExecGoToBatch(new List<Batch> { reviews[0].Batch }, string.IsNullOrEmpty(param) ? "ESP" : param);
    }

    public static void ExecViewOnESPSite(IList<Review> reviews) {
      foreach (Review review in reviews) {
        // Uses the ESPID of the first asset that resolves. When none resolves, it passes the
        // string form of the first asset ID instead.
        ESPUI.Shared.ViewOnESPSite(review.Assets.FirstOrDefault(a => a != null)?.ESPID ?? review.FirstAssetID.ToString());
      }
    }

    public static void ExecCopy(IList<Review> reviews, IDataGridVM<Review> dataGridVM=null) {
      Input.SetClipboardString(GenerateCellValuesFromReview(reviews, dataGridVM));
    }
  }
}
