using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices; // for MethodImplAttribute

namespace EldaTro.Shared
{
  /// <summary>
  /// Free-text editor for one metadata field across the selected assets, with the distinct values
  /// offered as items.
  /// </summary>
  public class UITextField : UIField
  {
    protected string LastValue;
    protected ITextBoxVM TextField
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (ITextBoxVM)C; }
    }
    protected string Value
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return TextField.Value; }
    }
    protected override object GenericValue
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Value; }
    }
    protected override string TextForClipbloard
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Str.ValueOrEmpty(TextField.Value); }
    }
    protected DigestMulti<string> DigestField // we cache values, corresponding to the number of selected assets
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _DigestField; }
    }

    // We need a special implementation for .SetInfoText()
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void SetInfoText()
    {
      SetInfoTextForProps();
    }

    /// <summary>
    /// The field's digest.
    /// </summary>
    protected DigestMulti<string> _DigestField => Digest as DigestMulti<string>;

    /// <summary>
    /// The values offered in the drop-down.
    /// </summary>
    protected DigestMulti<string> dropMenu => DigestField ?? new DigestMulti<string>();

    void Editor_TextChanged() => Changed();

    protected override bool Multiple
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return !IsEmpty; } // because we only want a placeholder for Get/MaxLength
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnLoad()
    {
      C.KeepLastValue = false; // otherwise new value will not raise a SelectionChanged event
      base.OnLoad();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUnload()
    {
      TextField.TextChanged -= Editor_TextChanged;
      base.OnUnload();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Init(ThrottleReason reason)
    {
      base.Init(reason);
      // Our VM is able to store noMatchValues. Purge them (before anything is being shown),
      // because we don't need 'em.
      Strings.RemoveNoMatchStrings(dropMenu.ValuesAndCounts);
      // Items are the keys left after the purge, in the VM's order.
      TextField.Items = dropMenu.ValuesAndCounts.Select(x => x.Key).ToList();
      // With several values the last listed key is preselected, otherwise the first; IndexOf
      // returns -1 if that key is not among Items.
      var mixValue = Multiple ? dropMenu.ValuesAndCounts.Last().Key : dropMenu.ValuesAndCounts[0].Key;
      var index = TextField.Items.IndexOf(mixValue);
      TextField.SelectedIndex = index;
      // Only a MixBox in multi-value mode gets its text cleared, since the values already appear
      // as items.
      if (Multiple && C is Rare.MixBox) // Clear individualValues text, since they are shown as Multivalue items
        ((Rare.MixBox)C).Text = "";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void SaveChange(List<Asset> assets)
    {
      // Every selected asset receives the same text, overwriting differing values.
      assets.ForEach(a => a.GetField(field).Value = TextField.Value);
    }
  }
}
