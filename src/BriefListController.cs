using AppKit;
using CoreGraphics;
using Foundation;
using EldaTro.Shared;
using Source;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;
using WebKit;
using EldaTro.Model;

namespace EldaTro
{
    public partial class BriefListController : NSDMViewController
    {
        #region Event Handlers

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Grid_Changed()
        {
            // Ui.Sel mirrors the raw SelectedRow, which can be negative when nothing is selected.
            Ui.Sel.SelectedRow = grid.SelectedRow;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Grid_SelectionChanged()
        {
            // SelectedFile is set through SelectedRowSafe rather than the raw SelectedRow stored
            // in Grid_Changed.
            Indices.SelectedFile = grid.SelectedRowSafe();
        }
        #endregion

        #region Event Functionspace

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAwakeFromNib()
        {
            // Phrases must be assigned before base.OnAwakeFromNib runs, as the base may use them.
            phrases = Source.Export.Phrases.Bags["Briefs-L-Buttons"];
            base.OnAwakeFromNib();
            var td = EldaTro.Properties.Resources.StartupTemplate7_24x24;
            Screen.SetImage(mediaType, 0, td);
            var jd = EldaTro.Properties.Resources.ProcessIdentification7_24x24;
            Screen.SetImage(mediaType, 1, jd);

            // Registers the color under the key "BriefsLoading", which progress displays for brief
            // loading look up.
            _ = ProgressIndicator.RegisterColor("BriefsLoading",
                            NSColor.SystemOrangeColor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad()
        {
            base.OnLoad();
            // Type and Mode must exist before they are handed to the grid view model on the next
            // lines.
            Type = new BriefType(type);
            Mode = new BriefMode(mode);
            Grid.ChangedAction = Grid_Changed;
            Grid.SelChangedAction = Grid_SelectionChanged;
            ((BriefGridVM)Grid).type = Type;
            ((BriefGridVM)Grid).mode = Mode;
            // Filter buttons are pinned again after load and on every language change, since
            // translated labels can resize them.
            RepositionFilterButtons();
            Preview = new(
                Book.GetOptions("BriefPreview")
                , System.IO.Path.Combine(Definitions.DataPath, "Preview.json"));
            // Preview settings come from the "BriefPreview" options and are kept in Preview.json
            // under the data path.
            Preview.ActivateControls(previewSelector, previewSlider);

            LanguageChanged += Phrases_LanguageChanged;

            _ = frm.BriefListLoad();
            phrases.Load();
            phrases.MapControls(
                Book.Bag("Briefs-L-P"),
                EldaTro.Model.Book.OptionsTarget.Display);

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnUnload()
        {
            base.OnUnload();
            // Options are opened for writing on the current book before being updated and stored,
            // so the list state is saved per book.
            Options bx = Book.PathToOptions(
                frm.Pp.CurrentBookPath, "BriefList",
                Book.AccessMode.Write);
            UpdateOptions(bx);
            Book.StoreOptions(bx);
            // Preview state is stored before the grid view model is unloaded.
            Preview.Store();
            ((BriefGridVM)Grid).Unload();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Refresh()
        {
            this.RepositionFilterButtonXValues();
            mainSplitter.RedisplaySubviews();
            mainSplitter.NeedsLayout = true;
            this.View.AlignForm();
            RepositionFilterButtons();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RepositionFilterButtons()
        {
            foreach (NSView child in NSViewExt.FindViews<NSButton>(type.Superview))
            {
                // Buttons keep their distance from the right and bottom edges, so they stay at the
                // right as the parent widens.
                child.AutoresizingMask
                = NSViewResizingMask.MinXMargin
                | NSViewResizingMask.MaxYMargin;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Phrases_LanguageChanged()
        {
            RepositionFilterButtons();
        }

        #endregion
    }
}
