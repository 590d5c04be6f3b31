/*
 * Drives a batch list screen made of a grid, two filter segment bars and a preview pane.
 * OnAwakeFromNib wraps the nib's controls in view models and wires grid selection to the preview.
 * OnLoad then loads those models, hooks filter changes and the app's batch collection to Refresh,
 * and finishes with a first Refresh. OnUnload removes those hooks. Keyboard, menu, context-menu
 * and "event:" messages all end in Exec, which applies a grid command to the current selection.
 */
using System;
using System.Collections.Specialized;
using Foundation;
using AppKit;
using WebKit;
using EldaTro.Shared;

namespace EldaTro
{
    [Register("BatchListController")]
    public class BatchListController : NSDMViewController
    {
        /// <summary>
        /// Created in OnAwakeFromNib, so that must run before OnLoad, Refresh or any command, which
        /// all dereference them.
        /// </summary>
        BatchGridVM GridVM;
        BatchListTypeVM TypeVM;
        BatchListStatusVM StatusVM;
        BatchPreviewVM PreviewVM;

        /// <summary>
        /// The grid that lists the catalogue's batches.
        /// </summary>
        public BatchGridVM Grid => GridVM;

        //--- Grid

        #region -= grid =-

        void Grid_Changed()
        {
            // Only Refresh calls this, so the count updates after each reload.
            itemCount.StringValue = GridVM.ItemCount.ToString();
        }

        void Grid_SelectionChanged()
        {
            // Wired in OnAwakeFromNib, so the preview follows every grid selection change.
            PreviewVM.SelectionChanged(GridVM.SelectedItemList);
        }

        void Batches_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // AppKit views must be updated on the main thread, so each collection change queues a
            // full Refresh there.
            BeginInvokeOnMainThread(Refresh);
        }

        /// <summary>
        /// Runs a grid command on the selected batches.
        /// </summary>
        public void Exec(BatchGridCommand command)
        {
            // Acts on whatever is selected when called; an empty selection is passed on as is.
            BatchGrid.CommandExec(command, GridVM.SelectedItemList, "", GridVM);
        }

        #endregion

        //--- Methods

        #region -= methods =-

        protected override void OnAwakeFromNib()
        {
            GridVM = new BatchGridVM(grid, GetFilterData);
            GridVM.SelectionChanged += Grid_SelectionChanged;
            // Context menu items cast their command back and share Exec with the keyboard and
            // message paths.
            grid.Menu = CommandMenu(BatchGrid.ContextMenu, command => Exec((BatchGridCommand)command));

            TypeVM = new BatchListTypeVM { type = new SegmentsMultiVM(type) };
            StatusVM = new BatchListStatusVM { status = new SegmentsMultiVM(status) };
            PreviewVM = new BatchPreviewVM {
                webBrowser_Info = new WebBrowserVM(webViewInfo),
                webBrowser_Charts = new WebBrowserVM(webViewStats),
                previewSelector = new TabContainerVM(previewSelector),
                slider = new SliderVM(previewSlider),
                modeSegments = new SegmentsSingleVM<object>(mode),
            };
            // Assigns the base class's preview from the models built above.
            Preview = new PreviewPane<Batch>(PreviewVM);
            // Runs once here so labels and columns have text before the first load.
            Phrases_LanguageChanged();
        }

        protected override void OnLoad()
        {
            TypeVM.Load();
            StatusVM.Load();
            PreviewVM.Load();
            PreviewVM.OnActivate();
            TypeVM.ModelToView();
            StatusVM.ModelToView();
            // Refresh is hooked only after the initial ModelToView calls.
            TypeVM.type.SelectionChanged += Refresh;
            StatusVM.status.SelectionChanged += Refresh;
            App.CUR.Batches.CollectionChangedUnthrottled += Batches_CollectionChanged;
            // A saved distance of zero or less keeps the nib's divider position.
            if (App.CUR.Options.SplitterDistance_Batch > 0)
                mainSplitter.SetPositionOfDivider(App.CUR.Options.SplitterDistance_Batch, 0);
            Refresh();
        }

        protected override void OnUnload()
        {
            // Undoes every hook OnLoad adds; a handler left on the app-wide collection would keep
            // this controller referenced and queueing refreshes.
            App.CUR.Batches.CollectionChangedUnthrottled -= Batches_CollectionChanged;
            TypeVM.type.SelectionChanged -= Refresh;
            StatusVM.status.SelectionChanged -= Refresh;
            TypeVM.Unload();
            StatusVM.Unload();
            PreviewVM.OnDeactivate();
            PreviewVM.Unload();
            GridVM.Unload();
        }

        public override void Refresh()
        {
            // A click that left no status on shows them all again.
            StatusVM.ModelToView();
            // Reload comes first so Grid_Changed reads the new count.
            GridVM.Reload();
            Grid_Changed();
        }

        /// <summary>
        /// Selects the batch in the grid.
        /// </summary>
        public override void SelectItem(PersistableObject item)
        {
            // Items that are not a Batch are ignored; otherwise the selection becomes that single
            // batch.
            if (item is Batch batch)
                GridVM.SelectedItems = new[] { batch };
        }

        void RepositionFilterButtons()
        {
        }

        void ViewSelectorVM_Changed()
        {
        }

        void Phrases_LanguageChanged()
        {
            TypeVM.Localize();
            StatusVM.Localize();
            GridVM.LocalizeColumns();
        }

        [Export("event:")]
        public void event_(NSString message)
        {
            // The text must name a BatchGridCommand (a numeric string also parses); null or
            // unknown text does nothing.
            if (Enum.TryParse(message?.ToString(), out BatchGridCommand command))
                Exec(command);
        }

        [Export("copy:")]
        public void copy(NSObject sender)
        {
            // The standard Copy action maps onto the grid's Copy command.
            Exec(BatchGridCommand.Copy);
        }

        /// <summary>
        /// Delete or backspace deletes the selected batches, Return edits the selected one.
        /// </summary>
        [Export("keyDown:")]
        public void keyDown(NSEvent theEvent)
        {
            switch (theEvent.Characters)
            {
                case "\u007f":
                case "\uf728":
                    Exec(BatchGridCommand.Delete);
                    break;
                case "\r":
                    Exec(BatchGridCommand.Edit);
                    break;
            }
        }

        void ReleaseDesignerOutlets()
        {
        }

        #endregion

        //--- Properties

        #region -= properties =-

        [Outlet]
        NSDMTableView grid { get; set; }

        [Outlet]
        NSTextField itemCount { get; set; }

        [Outlet]
        NSSplitView mainSplitter { get; set; }

        [Outlet]
        NSSegmentedControl mode { get; set; }

        [Outlet]
        NSTabView previewSelector { get; set; }

        [Outlet]
        NSSlider previewSlider { get; set; }

        [Outlet]
        NSSegmentedControl status { get; set; }

        [Outlet]
        NSSegmentedControl type { get; set; }

        [Outlet]
        NSSegmentedControl viewSelector { get; set; }

        [Outlet]
        WebView webViewInfo { get; set; }

        [Outlet]
        WebView webViewStats { get; set; }

        #endregion
    }
}
