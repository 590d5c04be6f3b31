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

    /// <summary>
    /// Batches have no charts of their own.
    /// </summary>
    protected override string GetChartsString(System.Collections.Generic.IList<Batch> items)
    {
      return "";
    }

    /// <summary>
    /// The info and stats of one batch, or the summary of several.
    /// </summary>
    protected override string GetInfoString(System.Collections.Generic.IList<Batch> items)
    {
      var html = new System.Text.StringBuilder();
      if (items == null || items.Count == 0)
        return "";

      if (items.Count == 1)
      {
        BatchPreview.AppendSingleInfo(html, items[0]);
        BatchPreview.AppendSingleStats(html, items[0]);
      }
      else
      {
        BatchPreview.AppendMultiInfo(html, items);
        BatchPreview.AppendMultiStats(html, items);
      }
      return html.ToString();
    }

    /// <summary>
    /// A link of the preview: the brief code's link shows the batch's files; a grid command runs on
    /// the selection when its number comes as the parameter.
    /// </summary>
    protected override void ExecAction(string action, string param)
    {
      switch (action)
      {
        case "LocalFileCommand":
          BatchGrid.CommandExec(BatchGridCommand.ViewFiles, SelectedItems);
          break;
        case "BatchGridCommand":
          if (int.TryParse(param, out int command))
            BatchGrid.CommandExec((BatchGridCommand)command, SelectedItems);
          break;
      }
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
