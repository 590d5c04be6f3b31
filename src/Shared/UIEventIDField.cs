using System;
using System.Runtime.CompilerServices; // for MethodImplAttribute

namespace EldaTro.Shared
{
  public class UIEventIDField : UIComboField
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void SetInfoText()
    {
      // A value counts as set only when its Bool has a value, so a null flag shows as empty rather
      // than false.
      SetInfoTextForValues(AssetField.IsEmpty, (val) => { return ((Asset.BoolField)val).Bool.HasValue; }); // We want (yet another kind of) special display for new Boolean corrections values (i.e. EventIDs) that have been re-initialized to null, thus showing as an empty string
    }
  }
}
