/*
 * Contains two view selectors. PreviewModeSelectorVM keeps Admin.PreviewMode in step with a
 * two-item choice (Light at 0, Dark at 1, no selection for Default), saves the mode under its view
 * section and raises WillChange and Changed around each user change. AssetViewSelectorVM only
 * captions the items of its inherited selector for the asset section.
 */
using System;
using System.Runtime.CompilerServices;
using static EldaTro.AppDelegate;

namespace EldaTro.Shared
{

    public class PreviewModeSelectorVM : VM
    {
        public ChoiceVM<object> Choice;

        public event EventHandler WillChange;
        public event EventHandler Changed;

        public PreviewMode Mode;

        /// <summary>
        /// Set once by the constructor and used to choose which section Admin.Save writes.
        /// </summary>
        ViewSectionID ViewSectionID;

        [MethodImpl(MethodImplOptions.NoInlining)] public PreviewModeSelectorVM(ViewSectionID viewSectionID)
        {
            ViewSectionID = viewSectionID;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnLoad()
        {
            Choice.SelectionChanged += Choice_SelectionChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnUnload()
        {
            Choice.SelectionChanged -= Choice_SelectionChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void SetMode(PreviewMode mode)
        {
            switch (mode)
            {
                case PreviewMode.Default:
                    // Default clears the selection, while Light and Dark select by their localized
                    // caption, the same text Localize gives the items.
                    Choice.SelectedItem = null;
                    break;
                case PreviewMode.Light:
                    Choice.SelectedItem = Loc.GetString("Light Mode");
                    break;
                case PreviewMode.Dark:
                    Choice.SelectedItem = Loc.GetString("Dark Mode");
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void SetEditMode()
        {
            SetMode(Admin.PreviewMode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void ToggleEditMode()
        {
            // Example: with Mode Dark, an Admin mode of Dark becomes Default, and Light or Default
            // becomes Dark.
            Admin.PreviewMode = Mode == Admin.PreviewMode ? PreviewMode.Default : Mode;
        }

        /// <summary>
        /// Tells the listeners the mode changed when it was changed in code.
        /// </summary>
        public void NotifyModeChanged()
        {
            Changed?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void Localize()
        {
            Choice.SetItemAt(0, Glyphs.Resource_R, Loc.GetString("Light Mode"), false, null, false);
            Choice.SetItemAt(1, Glyphs.Resource_R, Loc.GetString("Dark Mode"), false, null, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void Choice_SelectionChanged()
        {
            // WillChange fires before Admin changes and Changed fires after the save, so listeners
            // can read the old mode first.
            WillChange?.Invoke();

            switch (Choice.SelectedIndex)
            {
                // No selection (-1) and any unexpected index both mean Default.
                case -1:
                default:
                    Admin.PreviewMode = PreviewMode.Default;
                    break;
                case 0:
                    Admin.PreviewMode = PreviewMode.Light;
                    break;
                case 1:
                    Admin.PreviewMode = PreviewMode.Dark;
                    break;
            }
            Admin.Save(ViewSectionID);

            Changed?.Invoke();
        }
    }

    public class AssetViewSelectorVM : ViewSelectorVM
    {
        protected override ViewSectionID ViewSectionID { get; } = ViewSectionID.Asset;

        [MethodImpl(MethodImplOptions.NoInlining)] public override void Localize()
        {
            Choice.SetItemAt(0, Glyphs.Upload_A, Loc.GetString("Image Preview[verticalBars, horizontalBars]"), false, null, false);
            Choice.SetItemAt(1, Glyphs.Info_Outline, Loc.GetString("Data"), false, null, false);
            // The two asset items are captioned before the base Localize runs.
            base.Localize();
        }
    }
}
