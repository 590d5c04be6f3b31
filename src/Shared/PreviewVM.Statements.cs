namespace EldaTro.Shared
{
  /// <summary>
  /// Preview for statements; it listens to the statement store only between OnActivate and
  /// OnDeactivate.
  /// </summary>
  public class StatementPreviewVM : PreviewVM<Statement>
  {
    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.PreviewStatements; }
    }

    protected override void ExecAction(string action, string param)
    {
    }

    void Statements_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
    }

    /// <summary>
    /// Subscribe before base activation; every OnActivate must be paired with an OnDeactivate or
    /// the handler is attached twice.
    /// </summary>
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
