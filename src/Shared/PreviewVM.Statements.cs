/*
 * Preview pane for statements. StatementPreview writes one statement's info or a summary of
 * several, and while active the pane is subscribed to the statement store's change event.
 */
namespace EldaTro.Shared
{
  public class StatementPreviewVM : PreviewVM<Statement>
  {
    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.PreviewStatements; }
    }

    /// <summary>
    /// The info of one statement, or the summary of several.
    /// </summary>
    protected override string GetInfoString(System.Collections.Generic.IList<Statement> items)
    {
      var html = new System.Text.StringBuilder();
      if (items == null || items.Count == 0)
        return "";
      // Statements get no stats section, whether one is selected or several.
      if (items.Count == 1)
        StatementPreview.AppendSingleInfo(html, items[0]);
      else
        StatementPreview.AppendMultiInfo(html, items);
      return html.ToString();
    }

    /// <summary>
    /// Statements have no charts of their own.
    /// </summary>
    protected override string GetChartsString(System.Collections.Generic.IList<Statement> items)
    {
      return "";
    }

    /// <summary>
    /// Links on the statement page run no action.
    /// </summary>
    protected override void ExecAction(string action, string param)
    {
    }

    void Statements_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
    }

    public override void OnActivate()
    {
      AppSettings.StatementStore.ObjectsChanged += Statements_CollectionChanged;
      base.OnActivate();
    }

    public override void OnDeactivate()
    {
      AppSettings.StatementStore.ObjectsChanged -= Statements_CollectionChanged;
      base.OnDeactivate();
    }

    public StatementPreviewVM()
    {
    }
  }
}
