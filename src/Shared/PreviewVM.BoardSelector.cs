/*
 * View selector for boards; its select caption is set before the base class localizes.
 */
namespace EldaTro.Shared
{
  public class BoardViewSelectorVM : ViewSelectorVM
  {
    protected override ViewSectionID ViewSectionID
    {
      get { return ViewSectionID.BoardsSelector; }
    }

    public override void Localize()
    {
      SelectText = Phrases.Lookup("BoardSelect");

      base.Localize();
    }

    public BoardViewSelectorVM()
    {
    }
  }
}
