/*
 * Preview pane for boards. It renders one board's info and stats, or only the stats of several,
 * through BoardPreview. While active it is subscribed to the board store's change event.
 */
namespace EldaTro.Shared
{
  public class BoardPreviewVM : PreviewVM<Board>
  {
    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.PreviewBoards; }
    }

    /// <summary>
    /// The info and stats of one board, or the stats of several.
    /// </summary>
    protected override string GetInfoString(System.Collections.Generic.IList<Board> items)
    {
      var html = new System.Text.StringBuilder();
      if (items == null || items.Count == 0)
        return "";
      if (items.Count == 1)
      {
        BoardPreview.AppendSingleInfo(html, items[0]);
        BoardPreview.AppendSingleStats(html, items[0]);
      }
      else
        BoardPreview.AppendMultiStats(html, items);
      return html.ToString();
    }

    /// <summary>
    /// Boards have no charts of their own.
    /// </summary>
    protected override string GetChartsString(System.Collections.Generic.IList<Board> items)
    {
      return "";
    }

    /// <summary>
    /// Links on the board page run no action.
    /// </summary>
    protected override void ExecAction(string action, string param)
    {
    }

    void Assets_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
    }

    /// <summary>
    /// Subscribes before the base activation runs; OnDeactivate removes the same handler.
    /// </summary>
    public override void OnActivate()
    {
      AppSettings.BoardStore.ObjectsChanged += Assets_CollectionChanged;
      base.OnActivate();
    }

    public override void OnDeactivate()
    {
      AppSettings.BoardStore.ObjectsChanged -= Assets_CollectionChanged;
      base.OnDeactivate();
    }

    public BoardPreviewVM()
    {
    }
  }
}
