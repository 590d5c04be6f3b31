using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices; // for MethodImplAttribute

namespace EldaTro.Shared
{
  /// <summary>
  /// Date editor for one metadata field across the selected assets; the control is an IDateComboVM
  /// whose selected value is the date.
  /// </summary>
  public class UIDateField : UIField
  {
    protected DateTime? LastValue;
    protected IDateComboVM DateField
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (IDateComboVM)C; }
    }
    protected DateTime? Value
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (DateTime?)DateField.SelectedValue; }
    }
    protected override object GenericValue
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Value; }
    }
    protected override string TextForClipbloard
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Str.ValueOrEmpty(DateField.SelectedValue); }
    }
    protected DigestMulti<DateTime> DigestField // we cache values, corresponding to the number of selected assets
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _DigestField; }
    }

    /// <summary>
    /// The field's digest.
    /// </summary>
    protected DigestMulti<DateTime> _DigestField => Digest as DigestMulti<DateTime>;

    /// <summary>
    /// The dates offered in the drop-down.
    /// </summary>
    protected DigestMulti<DateTime> dropMenu => DigestField ?? new DigestMulti<DateTime>();

    void Editor_SelectedIndexChanged() => Changed();

    protected override bool Multiple
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return !IsEmpty; } // Use Rare.DropDownComboBox instead of .DatePicker is there are no assets at all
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
      // Detach the handler on unload so a reloaded field does not receive the event twice.
      DateField.SelectedIndexChanged -= Editor_SelectedIndexChanged;
      base.OnUnload();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Init(ThrottleReason reason)
    {
      base.Init(reason);
      // Our VM is able to store noMatchDates. Purge them (before anything is being shown),
      // because we don't need 'em.
      DateTimes.RemoveNoMatchDates(dropMenu.ValuesAndCounts);
      // Items must be built after the purge so no removed date shows up as a caption.
      DateField.Items = DateTimes.GetCaptionStrings(false, dropMenu.ValuesAndCounts); // Use humanized captions and let results be SORTED
      // Since the list received from VM is sorted, here we only can get minValue at first item and mixValue at last item, both are quite straightforward, right?
      var mixValue = Multiple ? dropMenu.ValuesAndCounts.Last().Key : dropMenu.ValuesAndCounts[0].Key;
      DateField.SelectionRange = DateField.MakeDateTimeRange(mixValue);
      if (C is Rare.DateRangePicker)
        ((Rare.DateRangePicker)C).Text = ""; // We don't need initial text of commonValue or individualValues, since we already have special display in the beginning of combobox
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void SaveChange(List<Asset> assets)
    {
      // Casts SelectedValue to DateTime?, so a null selection is written as an empty value.
      assets.ForEach(a => a.GetField(field).Value = (DateTime?)DateField.SelectedValue); // Use .SelectedValue because the editor may have alterawritten the value, in Humanize mode
    }
  }
}
