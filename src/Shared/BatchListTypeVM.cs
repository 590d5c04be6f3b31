/*
 * Keeps the batch list's type filter. Each of the four segments of a multi-choice control is one
 * bit in App.CUR.Options.BatchListTypeFlags, and Passes checks a batch type against those bits.
 */
namespace EldaTro.Shared
{
  public class BatchListTypeVM : VM
  {
    public IMultiChoiceVM type;

    /// <summary>
    /// Segment indexes that double as bit positions: index n stands for bit 1 &lt;&lt; n.
    /// </summary>
    const int idxCreativeImage = 0;
    const int idxEditorialImage = 1;
    const int idxCreativeVideo = 2;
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
    /// Each segment turns its type's flag on or off.
    /// </summary>
    void TypeSelect_SelectionChanged()
    {
      int idx = type.SelectedIndex;
      // XOR flips the bit of the clicked segment, so flags 5 with index 2 give 5 ^ 4 = 1. Indexes
      // outside 0 to 3 change nothing.
      if (idx >= idxCreativeImage && idx <= idxCreaIlluOrEdiVid)
        App.CUR.Options.BatchListTypeFlags ^= 1 << idx;
    }

    public void ModelToView()
    {
      for (int idx = idxCreativeImage; idx <= idxCreaIlluOrEdiVid; idx++)
        type.SetState(idx, (App.CUR.Options.BatchListTypeFlags & (1 << idx)) != 0);
    }

    /// <summary>
    /// Whether a batch of this type shows while the list's type segments hold these flags.
    /// </summary>
    public static bool Passes(BatchType batchType, int flags)
    {
      // Every batch type not named here shares the fourth segment and its bit.
      int idx = batchType switch
      {
        BatchType.CreativeStill => idxCreativeImage,
        BatchType.EditorialStill => idxEditorialImage,
        BatchType.CreativeVideo => idxCreativeVideo,
        _ => idxCreaIlluOrEdiVid,
      };
      return (flags & (1 << idx)) != 0;
    }

    public BatchListTypeVM()
    {
    }
  }
}
