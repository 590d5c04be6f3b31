/*
 * Two-segment switch between owned and shared boards, stored in AppSettings.ActiveBoardList.
 */
namespace EldaTro.Shared
{
  public class BoardListTypeVM : VM
  {
    public IMultiChoiceVM type;

    const int idxOwned = 0;
    const int idxShared = 1;

    protected override void OnLoad()
    {
      type.SelectionChanged += TypeSelect_SelectionChanged;
    }

    protected override void OnUnload()
    {
      type.SelectionChanged -= TypeSelect_SelectionChanged;
    }

    void TypeSelect_SelectionChanged()
    {
      // Only the first selected index counts, and any other value leaves the active list
      // unchanged.
      switch (type.Selection[0])
      {
        case idxOwned:
          AppSettings.ActiveBoardList = BoardListTag.Owned;
          break;

        case idxShared:
          AppSettings.ActiveBoardList = BoardListTag.Shared;
          break;
      }
    }

    public void Localize()
    {
      string[] labels = new string[] {
        Phrases.Lookup("OwnedBoards"),
        Phrases.Lookup("SharedBoards")
      };

      type.Labels = labels;
    }

    public void ModelToView()
    {
      // Both segments are set on each call, so exactly one is on for either tag and neither is on
      // for any other value.
      type.SetState(idxOwned, AppSettings.ActiveBoardList == BoardListTag.Owned);
      type.SetState(idxShared, AppSettings.ActiveBoardList == BoardListTag.Shared);
    }

    public BoardListTypeVM()
    {
    }
  }
}
