namespace EldaTro.Shared
{
  /// <summary>
  /// Filter for the batch list by asset type; the index constants must match the label order in
  /// Localize.
  /// </summary>
  public class BatchListTypeVM : VM
  {
    public IMultiChoiceVM type;

    const int idxCreativeImage = 0;
    const int idxEditorialImage = 1;
    const int idxCreativeVideo = 2;
    /// <summary>
    /// The fourth choice covers creative illustrations and editorial videos together.
    /// </summary>
    const int idxCreaIlluOrEdiVid = 3;

    protected override void OnLoad()
    {
      type.SelectionChanged += TypeSelect_SelectionChanged;
    }

    protected override void OnUnload()
    {
      type.SelectionChanged -= TypeSelect_SelectionChanged;
    }

    public void Localize()
    {
      string[] labels = new string[] {
        Phrases.Lookup("CreativeImages"),
        Phrases.Lookup("EditorialImages"),
        Phrases.Lookup("CreativeVideos"),
        Phrases.Lookup("CreaIlluOrEdiVid")
      };

      type.Labels = labels;
    }

    /// <summary>
    /// Selection changes are subscribed but have no effect yet.
    /// </summary>
    void TypeSelect_SelectionChanged()
    {
    }

    public void ModelToView()
    {
    }

    public BatchListTypeVM()
    {
    }
  }
}
