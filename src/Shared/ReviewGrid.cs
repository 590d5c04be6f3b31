using AppKit;
using System.Collections.Generic;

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

    public static void CommandExec(ReviewGridCommand command, IList<Review> reviews, string param="", IDataGridVM<Review> dataGridVM=null) {
      switch (command) {      
      case ReviewGridCommand.Delete:
        break;
      case ReviewGridCommand.GoToBatch:
        break;
      case ReviewGridCommand.ViewOnESPSite:
        break;
      case ReviewGridCommand.CopyCellValue:
        break;
      case ReviewGridCommand.CopyColumnValues:
        break;
      }
    }

    public static void ExecDelete(IList<Review> reviews) {
      Backend.Shared.Reviews.Delete(reviews);
    }

    public static void ExecGoToBatch(IList<Review> reviews, string param) {
    }

    public static void ExecViewOnESPSite(IList<Review> reviews) {
      // Opens one portal view per selected review.
      foreach (Review review in reviews) {
        ESPUI.Shared.ViewOnESPSite(review.ESPID );
      }
    }

    public static void ExecCopy(IList<Review> reviews, IDataGridVM<Review> dataGridVM=null) {
      Input.SetClipboardString(GenerateCellValuesFromReview(reviews, dataGridVM));
    }
  }
}
