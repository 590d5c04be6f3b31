namespace EldaTro.Shared
{
  /// <summary>
  /// Preview for boards; it listens to the board store while active.
  /// </summary>
  public class BoardPreviewVM : PreviewVM<Board>
  {
    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.PreviewBoards; }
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
