/*
 * Offers a two-entry choice between the plain and the sample-based refine types and exposes the
 * selected one as Current. OnLoad must run first: it loads the choice and selects the first entry.
 * A selection change raises Changed. Setting Visible shows or hides the grid and reports a
 * settings change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices; // for MethodImplAttribute

namespace EldaTro.Shared
{
  public partial class KeywordRefineTypeVM : VM
  {
    public ChoiceVM<object> Choice = new ListChoiceVM<object>()
    {
      Items = new List<object>()
      {
        new BindingPair(KeywordRefineType.Specific, "(...) Refine Keywords and Title" + P.ELLIPSIS),
        new BindingPair(KeywordRefineType.Specific_WithSample, "(...) Refine and Enhance Keywords and Title with a Sample"),
      }
    };

    public event EventHandler Changed;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Choice_SelectionChanged() // from IChoiceVM
    {
      Changed?.Raise(this, null);
    }

    /// <summary>
    /// Casts the selected item to BindingPair and its Value to KeywordRefineType, so it needs the
    /// selection that OnLoad makes.
    /// </summary>
    public KeywordRefineType Current
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (KeywordRefineType)((BindingPair)Choice.SelectedValue).Value; }
    }

    public bool Visible
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Returning early on an unchanged value keeps the settings from being reported as changed
        // when nothing changed.
        if (value == Grid.Visible)
          return;
        Grid.Visible = value;
        User.SettingsChanged();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnLoad() // from VM
    {
      Choice.Load();
      // Index 0 makes Specific the default refine type.
      Choice.SelectedIndex = 0;
      Localize();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnUnload() // from VM
    {
      Choice.Unload();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Activate()
    {
      Choice.Activate();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Localize()
    {
    }
  }
}
