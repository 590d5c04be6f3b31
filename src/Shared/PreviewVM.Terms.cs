/*
 * Preview pane for terms. It renders term info through TermPreview, and while active it is
 * subscribed to the term store's change event. Links on its page run no action.
 */
namespace EldaTro.Shared
{
  public class TermPreviewVM : PreviewVM<Term>
  {
    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.PreviewTerms; }
    }

    /// <summary>
    /// The info of one term, or the summary of several.
    /// </summary>
    protected override string GetInfoString(System.Collections.Generic.IList<Term> items)
    {
      var html = new System.Text.StringBuilder();
      if (items == null || items.Count == 0)
        return "";
      // One term gets both its info and its stats. Several terms get each term's info in selection
      // order, with no stats and no combined summary.
      if (items.Count == 1)
        {
        TermPreview.AppendSingleInfo(html, items[0]);
        TermPreview.AppendSingleStats(html, items[0]);
      }
      else
        foreach (Term term in items)
          TermPreview.AppendSingleInfo(html, term);
      return html.ToString();
    }

    /// <summary>
    /// Terms have no charts of their own.
    /// </summary>
    protected override string GetChartsString(System.Collections.Generic.IList<Term> items)
    {
      return "";
    }

    protected override void ExecAction(string action, string param)
    {
    }

    void Assets_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
    }

    public override void OnActivate()
    {
      AppSettings.TermStore.ObjectsChanged += Assets_CollectionChanged;
      base.OnActivate();
    }

    public override void OnDeactivate()
    {
      AppSettings.TermStore.ObjectsChanged -= Assets_CollectionChanged;
      base.OnDeactivate();
    }

    public TermPreviewVM()
    {
    }

  }
}
