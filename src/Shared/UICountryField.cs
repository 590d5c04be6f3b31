using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices; // for MethodImplAttribute

namespace EldaTro.Shared
{
  /// <summary>
  /// Country picker for the selected assets; the stored value is a Country looked up by its code.
  /// </summary>
  public class UICountryField : UIField
  {
    protected Country LastValue;
    protected IChoiceVM ChoiceField
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (IChoiceVM)C; }
    }
    protected DigestMulti<Country> DigestField // we cache values, corresponding to the number of selected assets
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _DigestField; }
    }

    /// <summary>
    /// The field's digest.
    /// </summary>
    protected DigestMulti<Country> _DigestField => Digest as DigestMulti<Country> ?? new DigestMulti<Country>();

    /// <summary>
    /// The countries offered in the drop-down.
    /// </summary>
    protected DigestMulti<Country> dropMenu => DigestField;

    void Editor_SelectedIndexChanged() => Changed();

    protected override bool Multiple
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return base.Multiple || DigestField.Count == 0; } // When there's no value at all, we want a placeholder
    }

    protected override object GenericValue
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Value; }
    }
    protected override string TextForClipbloard
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Str.ValueOrEmpty(Value == null ? "" : Value.Code); }
    }
    protected Country Value
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Countries.Codes.FirstOrDefault(c => c.Code == ((IChoiceVM)C).SelectedValue?.ToString()); }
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
      ChoiceField.SelectedIndexChanged -= Editor_SelectedIndexChanged;
      base.OnUnload();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Init(ThrottleReason reason)
    {
      base.Init(reason);
      ChoiceField.Items = dropMenu.ValuesAndCounts.Select(x => x.Key).ToList();
      // With no values the lookup uses an empty code.
      var codeToFind = DigestField.Count > 0 ? DigestField.ValuesAndCounts[0].Key.Code : "";
      ChoiceField.SelectedValue = Countries.FindCountryName(codeToFind, Multiple);
      // No need to try using individualValues placeholders, since they are 99% similar to the first one displayed
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void SaveChange(List<Asset> assets)
    {
      // SelectedValue must not be null here; an unmatched code stores null on every asset.
      assets.ForEach(a => a.GetField(field).Value = Countries.Codes.FirstOrDefault(c => c.Code == ChoiceField.SelectedValue.ToString()));
    }
  }
}
