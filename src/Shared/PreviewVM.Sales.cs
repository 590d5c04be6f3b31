namespace EldaTro.Shared
{
  /// <summary>
  /// Preview for sales; while active it listens to the sale store for changes.
  /// </summary>
  public class SalePreviewVM : PreviewVM<Sale>
  {
    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.PreviewSales; }
    }

    protected override void ExecAction(string action, string param)
    {
    }

    void Sales_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
    }

    /// <summary>
    /// Subscribe before the base activation so store changes raised during it are not missed.
    /// </summary>
    public override void OnActivate()
    {
      AppSettings.SaleStore.ObjectsChanged += Sales_CollectionChanged;
      base.OnActivate();
    }

    /// <summary>
    /// Unsubscribe so an inactive preview holds no handler on the shared store.
    /// </summary>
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
