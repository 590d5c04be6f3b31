/*
 * Preview pane for reviews. A single selected review gets its info page from ReviewPreview, and
 * while active the pane is subscribed to the review store's change event.
 */
namespace EldaTro.Shared
{
  public class ReviewPreviewVM : PreviewVM<Review>
  {
    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.PreviewReviews; }
    }

    /// <summary>
    /// No charts in this preview.
    /// </summary>
    protected override string GetChartsString(System.Collections.Generic.IList<Review> items)
    {
      return "";
    }

    /// <summary>
    /// One review's info; nothing for several.
    /// </summary>
    protected override string GetInfoString(System.Collections.Generic.IList<Review> items)
    {
      // A null list, an empty list and a list of several reviews all give an empty body, returned
      // before any builder is made.
      if (items == null || items.Count != 1)
        return "";
      var html = new System.Text.StringBuilder();
      ReviewPreview.AppendSingleInfo(html, items[0]);
      return html.ToString();
    }

    /// <summary>
    /// Links on the review page run no action.
    /// </summary>
    protected override void ExecAction(string action, string param)
    {
    }

    void Batches_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
    }

    public override void OnActivate()
    {
      AppSettings.ReviewStore.ObjectsChanged += Batches_CollectionChanged;
      base.OnActivate();
    }

    public override void OnDeactivate()
    {
      AppSettings.ReviewStore.ObjectsChanged -= Batches_CollectionChanged;
      base.OnDeactivate();
    }

    public ReviewPreviewVM()
    {
    }
  }
}
