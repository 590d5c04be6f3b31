/*
 * Runs the asset list screen: a table of the app's assets, type and status segment controls, an
 * inline editor and a preview of the selected assets. OnAwakeFromNib wraps the nib's controls in
 * view models once, and the preview model is given both the grid and the editor models, so a
 * selection reaches both. OnLoad and OnUnload add and remove the same event subscriptions in
 * pairs, so a second OnLoad without an OnUnload between them would subscribe every handler twice.
 * Refresh reloads the grid, keeps the selection and passes it on to the preview. Context-menu
 * commands, the copy:, paste:, delete: and event: actions, and the Delete and Return keys all go
 * through Exec to AssetGrid.CommandExec.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.CodeDom.Compiler;
using System.Runtime.Versioning;
using AppKit;
using Foundation;
using ImageKit;
using ObjCRuntime;
using EldaTro.Shared;
using SkiaSharp;
using WebKit;
using System.ComponentModel;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using CoreGraphics;
using NReco.VideoConverter;
using System.Runtime.CompilerServices;

namespace EldaTro
{
    /// <summary>
    /// The Register name exposes the class to the Objective-C runtime under that name, which is how
    /// the nib can create this controller and connect its outlets.
    /// </summary>
    [Register("AssetListController")]
    public class AssetListController : NSDMViewController
    {
        /// <summary>
        /// Built in OnAwakeFromNib and handed to PreviewVM as its DataGridVM, so the grid and the
        /// preview work on the same selection list.
        /// </summary>
        AssetGridVM GridVM;
        /// <summary>
        /// Built by MakeAssetsForm before PreviewVM, because the preview model needs it as
        /// assetsFormVM.
        /// </summary>
        AssetsFormVM FormVM;
        AssetPreviewVM PreviewVM;
        AssetListTypeVM TypeVM;
        AssetListStatusVM StatusVM;
        /// <summary>
        /// Starts true, so the first SetEditMode in OnLoad shows the edit view and hides the
        /// preview selector; ToggleEditMode flips it.
        /// </summary>
        bool EditMode = true;

        /// <summary>
        /// The grid that lists the catalogue's assets.
        /// </summary>
        public AssetGridVM Grid => GridVM;

        /// <summary>
        /// The inline editor of the selected assets.
        /// </summary>
        public AssetsFormVM Form => FormVM;

        /// <summary>
        /// The preview of the selected assets, which shows them in the editor too.
        /// </summary>
        public AssetPreviewVM AssetsPreview => PreviewVM;

        /// <summary>
        /// Runs a grid command on the selected assets; GoToBatch makes the first one's batch the
        /// active one and shows it selected in the Batches section.
        /// </summary>
        public void Exec(AssetGridCommand command)
        {
            // The command always works on the current selection; an empty selection is still
            // passed on to CommandExec.
            IList<Asset> assets = GridVM.SelectedItemList;
            // The parameter stays empty for every command sent from here.
            string param = "";
            // GoToBatch takes its batch from the first selected asset only; with nothing selected,
            // the batch and section stay as they are, but the command still runs below.
            if (command == AssetGridCommand.GoToBatch && assets.Count > 0) {
                App.CUR.Admin.ActiveBatchID = assets[0].BatchID;
                Env.Platform.GotoUISection(UISection.Batches, App.CUR.Batches.WithID(assets[0].BatchID));
            }
            // Runs after the navigation above, so for GoToBatch the active batch is already set
            // when CommandExec runs.
            AssetGrid.CommandExec(command, assets, param, GridVM);
        }

        void Assets_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The unthrottled collection event may fire off the main thread, and Refresh touches
            // AppKit views, so the refresh is queued on the main thread. It runs later, not inside
            // the handler.
            BeginInvokeOnMainThread(Refresh);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReleaseDesignerOutlets()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void avw(object s, EventArgs e) { }

        #region Event Handling
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Grid_Changed()
        {
            // Shows the grid's item count as plain text; it is called again at the end of each
            // Refresh.
            itemCount.StringValue = GridVM.ItemCount.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Grid_SelectionChanged()
        {
            // Every selection change goes to the preview, which also shows the selection in the
            // editor. The list is passed as it is and may be empty.
            PreviewVM.SelectionChanged(GridVM.SelectedItemList);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAwakeFromNib()
        {
            // The grid model receives GetFilterData as a callback, so the filter it applies is
            // read from this controller when the grid asks for it.
            GridVM = new AssetGridVM(grid, GetFilterData);
            GridVM.SelectionChanged += Grid_SelectionChanged;
            GridVM.Changed += Grid_Changed;
            // Each context-menu item sends its command value back through Exec, the same path as
            // the responder-chain actions.
            grid.Menu = CommandMenu(AssetGrid.ContextMenu, command => Exec((AssetGridCommand)command));
            TypeVM = new AssetListTypeVM { type = new SegmentsMultiVM(type) };
            // The type VM keeps one type at a time.
            type.TrackingMode = NSSegmentSwitchTracking.SelectOne;
            // Unlike the type control, the status control's tracking mode is left as the nib sets
            // it, so several statuses may be on at once.
            StatusVM = new AssetListStatusVM { status = new SegmentsMultiVM(status) };
            FormVM = this.MakeAssetsForm();
            FormVM.CountsPanelChanged += AssetsFormVM_CountsPanelChanged;
            FormVM.sliderHandler.PropertyChanged += SliderHandler_PropertyChanged;
            FormVM.tabContainer.SelectionChanged += Tabs_SelectionChanged;
            // Created last among the models because it takes the grid model, the form model and
            // the two web views, the tab view, slider and mode control from the nib.
            PreviewVM = new AssetPreviewVM {
                assetsFormVM = FormVM,
                DataGridVM = GridVM,
                webBrowser_Info = new WebBrowserVM(webViewInfo),
                webBrowser_Charts = new WebBrowserVM(webViewStats),
                previewSelector = new TabContainerVM(previewSelector),
                slider = new SliderVM(previewSlider),
                modeSegments = new SegmentsSingleVM<object>(mode),
            };
            Preview = new PreviewPane<Asset>(PreviewVM);
            // Localizes the segment labels and grid columns once, after the models that hold them
            // exist.
            Phrases_LanguageChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad()
        {
            // Every model event added here is removed again in OnUnload, in the same pairs.
            App.CUR.Assets.CollectionChangedUnthrottled += Assets_CollectionChanged;
            AssetGrid.EditModeToggled += ToggleEditMode;
            FieldRules.Changed += FieldRules_Changed;
            // Load comes before ModelToView so that the type segments show the loaded state. The
            // status segments are synced to the view in Refresh instead.
            TypeVM.Load();
            StatusVM.Load();
            TypeVM.ModelToView();
            // Segment handlers are added after the models are loaded and synced, so filling the
            // segments does not itself set off a refresh.
            TypeVM.type.SelectionChanged += Refresh;
            StatusVM.status.SelectionChanged += Refresh;
            PreviewVM.Load();
            PreviewVM.OnActivate();
            // A stored divider position of zero or less is treated as unset, and the nib's
            // position is kept. For example, with 300 stored, the first divider moves to 300.
            if (App.CUR.Options.SplitterDistance_Asset > 0)
                mainSplitter.SetPositionOfDivider(App.CUR.Options.SplitterDistance_Asset, 0);
            // In edit mode this selects the first tab of the edit panel.
            SetEditMode(0);
            // Runs last, when the filters, the preview and the layout are in place, and fills the
            // grid for the first time.
            Refresh();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnUnload()
        {
            // Handlers are removed before the models unload, so no refresh can reach a model that
            // has already unloaded.
            App.CUR.Assets.CollectionChangedUnthrottled -= Assets_CollectionChanged;
            AssetGrid.EditModeToggled -= ToggleEditMode;
            FieldRules.Changed -= FieldRules_Changed;
            TypeVM.type.SelectionChanged -= Refresh;
            StatusVM.status.SelectionChanged -= Refresh;
            TypeVM.Unload();
            StatusVM.Unload();
            PreviewVM.OnDeactivate();
            PreviewVM.Unload();
            // The release pane is unloaded here because its tab may have loaded it (see
            // Tabs_SelectionChanged).
            FormVM.releasePaneVM.Unload();
            GridVM.Unload();
        }

        /// <summary>
        /// The release pane is loaded while its tab shows.
        /// </summary>
        void Tabs_SelectionChanged()
        {
            // Index 2 is the release tab. Any other tab unloads the pane, even if it was never
            // loaded.
            if (FormVM.tabContainer.SelectedIndex == 2)
                FormVM.releasePaneVM.Load();
            else
                FormVM.releasePaneVM.Unload();
        }

        /// <summary>
        /// New rules and values of the contributor service: the editor offers and checks them.
        /// </summary>
        void FieldRules_Changed()
        {
            // Localizes the editor again, then sends the current selection to the preview once
            // more, so the editor and preview show it under the new rules.
            FormVM.Localize();
            Grid_SelectionChanged();
        }

        void ToggleEditMode()
        {
            EditMode = !EditMode;
            // It always reapplies with tab 0, so entering edit mode lands on the first tab of the
            // panel.
            SetEditMode(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Refresh()
        {
            // The selection stays on the same assets when the list is rebuilt.
            var selected = GridVM.SelectedItemList.ToHashSet();
            // A click that left no status on shows them all again.
            StatusVM.ModelToView();
            // The status segments are synced to the model before the reload, so the reload sees
            // the same status state that the control shows.
            GridVM.ReloadAssets();
            var rows = new NSMutableIndexSet();
            // Each reloaded row whose asset was selected before is selected again. For example, if
            // A and C were selected and the new order is C, B, A, rows 0 and 2 are selected. An
            // asset that is gone no longer counts.
            for (int row = 0; row < GridVM.Items.Count; row++)
                if (selected.Contains(GridVM.Items[row]))
                    rows.Add((nuint)row);
            // Passing false replaces the grid's selection rather than adding to it.
            grid.SelectRows(rows, false);
            Grid_Changed();
            // The preview gets the rebuilt selection from this direct call, whether or not
            // SelectRows above raises the grid's own selection event.
            Grid_SelectionChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SelectItem(PersistableObject item)
        {
            // Anything that is not an Asset, or an asset not in the current grid items, gives -1,
            // and nothing is selected.
            int row = item is Asset asset ? GridVM.Items.IndexOf(asset) : -1;
            if (row >= 0)
                GridVM.SelectRow(row, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ViewSelectorVM_Changed()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Phrases_LanguageChanged()
        {
            TypeVM.Localize();
            StatusVM.Localize();
            GridVM.LocalizeColumns();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SliderHandler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssetsFormVM_CountsPanelChanged()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RepositionFilterButtons()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetEditMode(int tabIdx)
        {
            // The edit view shows in edit mode, the preview otherwise.
            editView.Hidden = !EditMode;
            previewSelector.Hidden = EditMode;
            // The tab is selected only in edit mode and only when the index exists. For example,
            // index 0 on a panel with no tabs does nothing.
            if (EditMode && tabPanel.TabViewItems.Length > tabIdx)
                tabPanel.SelectAt(tabIdx);
        }

        [Export("event:")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void event_(NSString message)
        {
            // The message must be the exact name of an AssetGridCommand, with matching case. A
            // null message or a name that does not parse does nothing.
            if (Enum.TryParse(message?.ToString(), out AssetGridCommand command))
                Exec(command);
        }

        [Export("copy:")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void copy(NSObject sender)
        {
            // Bound to the copy: selector, so the Edit menu's Copy reaches this controller through
            // the responder chain when it is in the chain.
            Exec(AssetGridCommand.Copy);
        }

        [Export("paste:")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void paste(NSObject sender)
        {
            // Bound to paste: in the same way as copy:, and it runs on the current selection.
            Exec(AssetGridCommand.Paste);
        }

        /// <summary>
        /// The menu's Delete deletes the selected assets.
        /// </summary>
        [Export("delete:")]
        public void delete(NSObject sender)
        {
            Exec(AssetGridCommand.Delete);
        }

        [Export("keyDown:")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void keyDown(NSEvent theEvent)
        {
            // The whole Characters string must match one case, so a key event that carries more
            // than one character matches none.
            switch (theEvent.Characters)
            {
                // U+007F is the character that AppKit reports for the Backspace/Delete key.
                case "\u007f":
                // U+F728 is AppKit's forward-delete function key, so both delete keys delete the
                // selection.
                case "\uf728":
                    Exec(AssetGridCommand.Delete);
                    break;
                // Return edits the selected assets. Keys that match no case are dropped here.
                case "\r":
                    Exec(AssetGridCommand.Edit);
                    break;
            }
        }
        #endregion

        #region Outlets
        /// <summary>
        /// Each Outlet property is set by the runtime from the nib's connections when the nib
        /// loads. A connection missing in the nib leaves its property null, and OnAwakeFromNib
        /// reads several of them, such as grid, type, status and mode.
        /// </summary>
        [Outlet]
        private NSTextField _alternateID { get; set; }

        [Outlet]
        private NSTextField _briefOrEventID { get; set; }

        [Outlet]
        private NSTextField _city { get; set; }

        [Outlet]
        private NSTextField _collection { get; set; }

        [Outlet]
        private NSTextField _copyright { get; set; }

        [Outlet]
        private NSTextField _creditLine { get; set; }

        [Outlet]
        private NSTextField _description { get; set; }

        [Outlet]
        private NSTextField _descriptionInfo { get; set; }

        [Outlet]
        private NSTextField _editorialUseOnly { get; set; }

        [Outlet]
        private NSTextField _exclusiveToTaldalia { get; set; }

        [Outlet]
        private NSTabViewItem _generalTab { get; set; }

        [Outlet]
        private NSTextField _iptcCategory { get; set; }

        [Outlet]
        private NSTextField _keywords { get; set; }

        [Outlet]
        private NSTabViewItem _keywordsTab { get; set; }

        [Outlet]
        private NSTextField _noSelectHelpText { get; set; }

        [Outlet]
        private NSTextField _parentSource { get; set; }

        [Outlet]
        private NSTextField _preferredLicense { get; set; }

        [Outlet]
        private NSTextField _providerName { get; set; }

        [Outlet]
        private NSTextField _providerTitle { get; set; }

        [Outlet]
        private NSTextField _provinceState { get; set; }

        [Outlet]
        private NSTextField _pulledReason { get; set; }

        [Outlet]
        private NSTextField _rank { get; set; }

        [Outlet]
        private NSTextField _readyForSale { get; set; }

        [Outlet]
        private NSTabViewItem _releasesTab { get; set; }

        [Outlet]
        private NSTextField _riskCategory { get; set; }

        [Outlet]
        private NSTextField _selectedFileCount { get; set; }

        [Outlet]
        private NSTextField _shootCountry { get; set; }

        [Outlet]
        private NSTextField _shootDate { get; set; }

        [Outlet]
        private NSTextField _shootDateReflect { get; set; }

        [Outlet]
        private NSTextField _shotSpeed { get; set; }

        [Outlet]
        private NSTextField _siteDestination { get; set; }

        [Outlet]
        private NSTextField _source { get; set; }

        [Outlet]
        private NSTextField _tags { get; set; }

        [Outlet]
        private NSTextField _terms { get; set; }

        [Outlet]
        private NSTextField _title { get; set; }

        [Outlet]
        private NSTextField _visualColor { get; set; }

        [Outlet]
        private NSButton addKeywords { get; set; }

        [Outlet]
        private NSComboBox alternateID { get; set; }

        [Outlet]
        private NSDMImageView alternateIDStatus { get; set; }

        [Outlet]
        private NSComboBox briefOrEventID { get; set; }

        [Outlet]
        private NSDMImageView briefOrEventIDStatus { get; set; }

        [Outlet]
        private NSComboBox city { get; set; }

        [Outlet]
        private NSDMImageView cityStatus { get; set; }

        [Outlet]
        private NSPopUpButton collection { get; set; }

        [Outlet]
        private NSComboBox collectionPlaceholder { get; set; }

        [Outlet]
        private NSDMImageView collectionStatus { get; set; }

        [Outlet]
        private NSComboBox copyright { get; set; }

        [Outlet]
        private NSDMImageView copyrightStatus { get; set; }

        [Outlet]
        private NSButton creativeIllustrationCount { get; set; }

        [Outlet]
        private NSButton creativeImageCount { get; set; }

        [Outlet]
        private NSButton creativeVideoCount { get; set; }

        [Outlet]
        private NSComboBox creditLine { get; set; }

        [Outlet]
        private NSDMImageView creditLineStatus { get; set; }

        [Outlet]
        private NSButton deleteAllTags { get; set; }

        [Outlet]
        private NSButton deleteAllTerms { get; set; }

        [Outlet]
        private NSTextView description { get; set; }

        [Outlet]
        private NSDMImageView descriptionStatus { get; set; }

        [Outlet]
        private NSTabView editFormOrEmptySelector { get; set; }

        [Outlet]
        private NSSplitView editKeywordSplitter { get; set; }

        [Outlet]
        private NSButton editorialImageCount { get; set; }

        [Outlet]
        private NSButton editorialUseOnly { get; set; }

        [Outlet]
        private NSButton editorialVideoCount { get; set; }

        [Outlet]
        private NSSplitView editSplitter { get; set; }

        /// <summary>
        /// Hidden whenever EditMode is false; SetEditMode sets its visibility on each switch.
        /// </summary>
        [Outlet]
        private NSView editView { get; set; }

        [Outlet]
        private NSButton exclusiveToTaldalia { get; set; }

        /// <summary>
        /// Wrapped by GridVM and given the command context menu. Refresh also selects rows on it
        /// directly.
        /// </summary>
        [Outlet]
        private NSDMTableView grid { get; set; }

        [Outlet]
        private NSPopUpButton iptcCategory { get; set; }

        [Outlet]
        private NSComboBox iptcCategoryPlaceholder { get; set; }

        [Outlet]
        private NSDMImageView iptcCategoryStatus { get; set; }

        /// <summary>
        /// Shows the grid's item count as plain text, written by Grid_Changed.
        /// </summary>
        [Outlet]
        private NSTextField itemCount { get; set; }

        [Outlet]
        private NSTextField keywordField { get; set; }

        [Outlet]
        private NSSplitView keywordInputSplitter { get; set; }

        [Outlet]
        private NSSegmentedControl keywordRefineType { get; set; }

        /// <summary>
        /// Its first divider is moved to the saved distance in OnLoad when that value is greater
        /// than zero.
        /// </summary>
        [Outlet]
        private NSSplitView mainSplitter { get; set; }

        /// <summary>
        /// Wrapped as the preview's single-choice mode segments.
        /// </summary>
        [Outlet]
        private NSSegmentedControl mode { get; set; }

        [Outlet]
        private NSButton notShownCount { get; set; }

        [Outlet]
        private NSPopUpButton parentSource { get; set; }

        [Outlet]
        private NSComboBox parentSourcePlaceholder { get; set; }

        [Outlet]
        private NSDMImageView parentSourceStatus { get; set; }

        [Outlet]
        private NSPopUpButton preferredLicense { get; set; }

        [Outlet]
        private NSComboBox preferredLicensePlaceholder { get; set; }

        [Outlet]
        private NSDMImageView preferredLicenseStatus { get; set; }

        /// <summary>
        /// Used in two ways: it is the preview's tab container, and SetEditMode hides it in edit
        /// mode.
        /// </summary>
        [Outlet]
        private NSTabView previewSelector { get; set; }

        /// <summary>
        /// Wrapped as the preview's slider model.
        /// </summary>
        [Outlet]
        private NSSlider previewSlider { get; set; }

        [Outlet]
        private NSComboBox providerName { get; set; }

        [Outlet]
        private NSDMImageView providerNameStatus { get; set; }

        [Outlet]
        private NSPopUpButton providerTitle { get; set; }

        [Outlet]
        private NSComboBox providerTitlePlaceholder { get; set; }

        [Outlet]
        private NSDMImageView providerTitleStatus { get; set; }

        [Outlet]
        private NSComboBox provinceState { get; set; }

        [Outlet]
        private NSDMImageView provinceStateStatus { get; set; }

        [Outlet]
        private NSPopUpButton pulledReason { get; set; }

        [Outlet]
        private NSComboBox pulledReasonPlaceholder { get; set; }

        [Outlet]
        private NSDMImageView pulledReasonStatus { get; set; }

        [Outlet]
        private NSPopUpButton rank { get; set; }

        [Outlet]
        private NSComboBox rankPlaceholder { get; set; }

        [Outlet]
        private NSDMImageView rankStatus { get; set; }

        [Outlet]
        private NSButton readyForSale { get; set; }

        [Outlet]
        private NSTableView releaseGrid { get; set; }

        [Outlet]
        private NSDMImageView releaseStatus { get; set; }

        [Outlet]
        private NSPopUpButton riskCategory { get; set; }

        [Outlet]
        private NSComboBox riskCategoryPlaceholder { get; set; }

        [Outlet]
        private NSDMImageView riskCategoryStatus { get; set; }

        [Outlet]
        private NSSearchField searchRelease { get; set; }

        [Outlet]
        private NSPopUpButton shootCountry { get; set; }

        [Outlet]
        private NSComboBox shootCountryPlaceholder { get; set; }

        [Outlet]
        private NSDMImageView shootCountryStatus { get; set; }

        [Outlet]
        private NSComboBox shootDate { get; set; }

        [Outlet]
        private NSDMImageView shootDateStatus { get; set; }

        [Outlet]
        private NSPopUpButton shotSpeed { get; set; }

        [Outlet]
        private NSComboBox shotSpeedPlaceholder { get; set; }

        [Outlet]
        private NSDMImageView shotSpeedStatus { get; set; }

        [Outlet]
        private NSButton showAllReleases { get; set; }

        [Outlet]
        private NSPopUpButton siteDestination { get; set; }

        [Outlet]
        private NSComboBox siteDestinationPlaceholder { get; set; }

        [Outlet]
        private NSDMImageView siteDestinationStatus { get; set; }

        [Outlet]
        private NSPopUpButton source { get; set; }

        [Outlet]
        private NSComboBox sourcePlaceholder { get; set; }

        [Outlet]
        private NSDMImageView sourceStatus { get; set; }

        /// <summary>
        /// Wrapped by StatusVM. Each change to its selection runs Refresh while the view is loaded.
        /// </summary>
        [Outlet]
        private NSSegmentedControl status { get; set; }

        [Outlet]
        private NSButton suggestionPrefs { get; set; }

        /// <summary>
        /// SetEditMode selects a tab here by index, after checking that the index is within
        /// TabViewItems.
        /// </summary>
        [Outlet]
        private NSTabView tabPanel { get; set; }

        [Outlet]
        private NSDMScrollView tagPanel { get; set; }

        [Outlet]
        private NSDMScrollView termPanel { get; set; }

        [Outlet]
        private NSDMImageView termsStatus { get; set; }

        [Outlet]
        private NSImageView thumbnail { get; set; }

        [Outlet]
        private NSSlider thumbnailSlider { get; set; }

        [Outlet]
        private NSTextField thumbnailTimecode { get; set; }

        [Outlet]
        private NSScrollView thumbScrollPanel { get; set; }

        [Outlet]
        private NSTabView thumbSelector { get; set; }

        [Outlet]
        private IKImageBrowserView thumbWrapPanel { get; set; }

        [Outlet]
        private NSComboBox title { get; set; }

        [Outlet]
        private NSDMImageView titleStatus { get; set; }

        /// <summary>
        /// Wrapped by TypeVM and set in OnAwakeFromNib to select one segment at a time. Each change
        /// to it runs Refresh while the view is loaded.
        /// </summary>
        [Outlet]
        private NSSegmentedControl type { get; set; }

        [Outlet]
        private NSSegmentedControl viewSelector { get; set; }

        [Outlet]
        private NSPopUpButton visualColor { get; set; }

        [Outlet]
        private NSComboBox visualColorPlaceholder { get; set; }

        [Outlet]
        private NSDMImageView visualColorStatus { get; set; }

        /// <summary>
        /// Shown through the preview's info browser model.
        /// </summary>
        [Outlet]
        private WebView webViewInfo { get; set; }

        /// <summary>
        /// Shown through the preview's charts browser model.
        /// </summary>
        [Outlet]
        private WebView webViewStats { get; set; }
        #endregion
    }
}
