namespace EldaTro.Shared
{
  /// <summary>
  /// Preview for terms; it listens to the term store while active.
  /// </summary>
  public class TermPreviewVM : PreviewVM<Term>
  {
    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.PreviewTerms; }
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
