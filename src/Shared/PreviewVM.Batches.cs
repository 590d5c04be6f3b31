namespace EldaTro.Shared
{
  /// <summary>
  /// Preview for batches; it listens to the batch store while active.
  /// </summary>
  public class BatchPreviewVM : PreviewVM<Batch>
  {
    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.PreviewBatches; }
    }

    protected override void ExecAction(string action, string param)
    {
    }

    void Assets_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
    }

    /// <summary>
    /// Subscribe before base activation; remove in OnDeactivate to avoid duplicate handlers.
    /// </summary>
    public override void OnActivate()
    {
      AppSettings.BatchStore.ObjectsChanged += Assets_CollectionChanged;
      base.OnActivate();
    }

    public override void OnDeactivate()
    {
      AppSettings.BatchStore.ObjectsChanged -= Assets_CollectionChanged;
      base.OnDeactivate();
    }


    void Batches_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
    }

    public BatchPreviewVM()
    {
    }
  }
}
