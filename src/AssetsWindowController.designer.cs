using Foundation;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EldaTro
{
    [Register ("AssetsWindowController")]
    public class AssetsWindowController : AppKit.NSWindowController
    {
        EldaTro.Shared.AssetsFormVM FormVM;
        EldaTro.Shared.AssetDigest Digest;
        int Current;

        /// <summary>
        /// The window's undo panel.
        /// </summary>
        public UndoVM UndoPanel { get; private set; }

        /// <summary>
        /// The grid the window was opened from, and the assets it edits one at a time (all at once
        /// when the window is opened on one asset).
        /// </summary>
        public EldaTro.Shared.IDataGridVM<EldaTro.Shared.Asset> DataGridVM;
        public System.Collections.Generic.IList<EldaTro.Shared.Asset> Assets;

        /// <summary>
        /// The window's editor.
        /// </summary>
        public EldaTro.Shared.AssetsFormVM Form => FormVM;

        /// <summary>
        /// The asset shown, when the window steps through several.
        /// </summary>
        public EldaTro.Shared.Asset CurrentAsset => Assets.Count > 0 ? Assets[Current] : null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ShowWindow(NSObject sender) {
            base.ShowWindow(sender);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WindowDidLoad() {
            base.WindowDidLoad();
            FormVM = this.MakeAssetsForm();
            FormVM.sliderHandler.PropertyChanged += SliderHandler_PropertyChanged;
            FormVM.CountsPanelChanged += AssetsFormVM_CountsPanelChanged;
            showReleases.Activated += ToggleReleasePanel_Activated;
            hideReleases.Activated += ToggleReleasePanel_Activated;
            UpdateReleasePaneVisibility(true);
            selectNext.Activated += (s, e) => Step(1);
            selectPrevious.Activated += (s, e) => Step(-1);
            close.Activated += (s, e) => Window.Close();
            // The undo panel: its buttons undo and redo, and show what they would undo or redo.
            UndoPanel = new UndoVM { undoPanel = undoPanel, lastAction = lastAction, undo = undo, redo = redo, View = Window.ContentView };
            UndoPanel.Load();
            undo.Enabled = EldaTro.Shared.UndoHandler.Default.UndoIsPossible;
            redo.Enabled = EldaTro.Shared.UndoHandler.Default.RedoIsPossible;
            sizeSlider.Activated += (s, e) => EldaTro.Shared.App.CUR.Options.SplitterDistance_AssetsWindowThumb = (int)sizeSlider.DoubleValue;
            EldaTro.Shared.UndoHandler.Default.StatusChanged += UndoHandler_StatusChanged;
            Window.WillClose += (s, e) => {
                EldaTro.Shared.UndoHandler.Default.StatusChanged -= UndoHandler_StatusChanged;
                UndoPanel.Unload();
                FormVM.releasePaneVM.Unload();
            };
            Show();
        }

        /// <summary>
        /// Shows the next (1) or previous (-1) asset of the window's list.
        /// </summary>
        public void Step(int direction) {
            if (Assets.Count < 2)
                return;
            Current = Math.Clamp(Current + direction, 0, Assets.Count - 1);
            Show();
        }

        /// <summary>
        /// Edits the current asset, or all of them when the window steps through none: the window
        /// shows the general and keyword panes, and the release pane when it is open.
        /// </summary>
        void Show() {
            Digest = new EldaTro.Shared.AssetDigest(Assets.Count > 1 ? new[] { CurrentAsset } : Assets);
            FormVM.ModelToView(EldaTro.Shared.ThrottleReason.ModelToView, Digest);
            FormVM.keywordPaneVM.ModelToView(EldaTro.Shared.ThrottleReason.ModelToView, null, Digest);
            FormVM.releasePaneVM.ModelToView(EldaTro.Shared.ThrottleReason.ModelToView, Digest);
            selectNext.Enabled = Current < Assets.Count - 1;
            selectPrevious.Enabled = Current > 0;
        }

        /// <summary>
        /// An edit, undo or redo shows the assets again (the undo panel follows by itself).
        /// </summary>
        void UndoHandler_StatusChanged(string change, int undoCount, int redoCount) {
            if (Digest != null)
                Show();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SliderHandler_PropertyChanged(object sender, PropertyChangedEventArgs e) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssetsFormVM_CountsPanelChanged() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ToggleReleasePanel_Activated(object sender, EventArgs e) {
            EldaTro.Shared.App.CUR.Options.HideAssetsWindowReleases = sender == hideReleases;
            UpdateReleasePaneVisibility(false);
        }

        /// <summary>
        /// The release pane shows as the user left it; it is loaded while it shows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateReleasePaneVisibility(bool initialDisplay) {
            bool show = !EldaTro.Shared.App.CUR.Options.HideAssetsWindowReleases;
            releaseGrid.Hidden = !show;
            showReleases.Hidden = show;
            hideReleases.Hidden = !show;
            if (show)
                FormVM.releasePaneVM.Load();
            else
                FormVM.releasePaneVM.Unload();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Export("copy:")]
        public void copy(Foundation.NSObject sender) {
            EldaTro.Shared.AssetGrid.CommandExec(EldaTro.Shared.AssetGridCommand.Copy, new[] { CurrentAsset });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReleaseDesignerOutlets() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnControlEvent(object s, EventArgs e) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnSecondaryControlEvent(object s, EventArgs e) {
        }

        [Outlet]
        private AppKit.NSTextField _alternateID { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _briefOrEventID { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _city { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _collection { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _copyright { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _creditLine { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _description { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _descriptionInfo { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _editorialUseOnly { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _exclusiveToGetty { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _generalTab { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _iptcCategory { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _keywords { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _keywordsTab { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _noSelectHelpText { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _parentSource { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _preferredLicense { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _providerName { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _providerTitle { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _provinceState { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _pulledReason { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _rank { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _readyForSale { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _releasesTab { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _riskCategory { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _selectedFileCount { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _shootCountry { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _shootDate { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _shootDateReflect { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _shotSpeed { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _siteDestination { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _source { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _tags { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _terms { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _title { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField _visualColor { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton addKeywords { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton addModelReleases { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton addPropertyReleases { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox alternateID { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView alternateIDStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox briefOrEventID { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView briefOrEventIDStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox city { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView cityStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton close { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSPopUpButton collection { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox collectionPlaceholder { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView collectionStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox copyright { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView copyrightStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton creativeIllustrationCount { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton creativeImageCount { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton creativeVideoCount { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox creditLine { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView creditLineStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton deleteAllTags { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton deleteAllTerms { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextView description { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView descriptionStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTabView editFormOrEmptySelector { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSSplitView editKeywordSplitter { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton editorialImageCount { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton editorialUseOnly { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton editorialVideoCount { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSSplitView editSplitter { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton exclusiveToGetty { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton hideReleases { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSPopUpButton iptcCategory { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox iptcCategoryPlaceholder { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView iptcCategoryStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField keywordField { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSSplitView keywordInputSplitter { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSSegmentedControl keywordRefineType { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField lastAction { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSSplitView mainSplitter { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton notShownCount { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSPopUpButton parentSource { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox parentSourcePlaceholder { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView parentSourceStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSPopUpButton preferredLicense { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox preferredLicensePlaceholder { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView preferredLicenseStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox providerName { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView providerNameStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSPopUpButton providerTitle { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox providerTitlePlaceholder { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView providerTitleStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox provinceState { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView provinceStateStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSPopUpButton pulledReason { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox pulledReasonPlaceholder { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView pulledReasonStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSPopUpButton rank { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox rankPlaceholder { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView rankStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton readyForSale { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMButton redo { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTableView releaseGrid { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView releaseStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSPopUpButton riskCategory { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox riskCategoryPlaceholder { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView riskCategoryStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSSearchField searchRelease { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton selectNext { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton selectPrevious { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSPopUpButton shootCountry { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox shootCountryPlaceholder { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView shootCountryStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox shootDate { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView shootDateStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSPopUpButton shotSpeed { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox shotSpeedPlaceholder { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView shotSpeedStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton showAllReleases { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton showReleases { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSPopUpButton siteDestination { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox siteDestinationPlaceholder { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView siteDestinationStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSSlider sizeSlider { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSPopUpButton source { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox sourcePlaceholder { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView sourceStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSButton suggestionPrefs { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMScrollView tagPanel { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMScrollView termPanel { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView termsStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSImageView thumbnail { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSSlider thumbnailSlider { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTextField thumbnailTimecode { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSScrollView thumbScrollPanel { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSTabView thumbSelector { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private ImageKit.IKImageBrowserView thumbWrapPanel { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox title { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView titleStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMButton undo { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSBox undoPanel { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSPopUpButton visualColor { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private AppKit.NSComboBox visualColorPlaceholder { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
        [Outlet]
        private NSDMImageView visualColorStatus { get; [MethodImpl(MethodImplOptions.NoInlining)] set;
        }
    }
}
