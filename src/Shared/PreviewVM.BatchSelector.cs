/*
 * View selector for batches; its select caption is set before the base class localizes.
 */
namespace EldaTro.Shared
{
  public class BatchViewSelectorVM : ViewSelectorVM
  {
    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.BatchesSelector; }
    }

    public override void Localize()
    {
      SelectText = Phrases.Lookup("BatchSelect");

      base.Localize();
    }

    public BatchViewSelectorVM()
    {
    }
  }
}
