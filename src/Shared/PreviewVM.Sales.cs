/*
 * Preview pane for sales. SalePreview writes one sale's info or a summary of several, and while
 * active the pane is subscribed to the sale store's change event.
 */
namespace EldaTro.Shared
{
  public class SalePreviewVM : PreviewVM<Sale>
  {
    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.PreviewSales; }
    }

    /// <summary>
    /// The info of one sale, or the summary of several.
    /// </summary>
    protected override string GetInfoString(System.Collections.Generic.IList<Sale> items)
    {
      var html = new System.Text.StringBuilder();
      if (items == null || items.Count == 0)
        return "";
      // Sales get no stats section, whether one is selected or several.
      if (items.Count == 1)
        SalePreview.AppendSingleInfo(html, items[0]);
      else
        SalePreview.AppendMultiInfo(html, items);
      return html.ToString();
    }

    /// <summary>
    /// Sales have no charts of their own.
    /// </summary>
    protected override string GetChartsString(System.Collections.Generic.IList<Sale> items)
    {
      return "";
    }

    /// <summary>
    /// Links on the sale page run no action.
    /// </summary>
    protected override void ExecAction(string action, string param)
    {
    }

    void Sales_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
    }

    public override void OnActivate()
    {
      AppSettings.SaleStore.ObjectsChanged += Sales_CollectionChanged;
      base.OnActivate();
    }

    public override void OnDeactivate()
    {
      AppSettings.SaleStore.ObjectsChanged -= Sales_CollectionChanged;
      base.OnDeactivate();
    }

    public SalePreviewVM()
    {
    }
  }
}
