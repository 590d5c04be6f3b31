/*
 * Holds the Cocoa controllers and grid view models behind several screens of a macOS app.
 * MoveFormController builds a modal window that moves a list of assets either into a batch picked
 * from a grid or into a new batch whose fields it validates, and it stops the modal session on
 * Cancel or after a successful move. FileDropController sends dropped file paths to an import, a
 * release request or an asset add, depending on its section. The stats, statement and sale
 * controllers wrap their outlets in view models when the nib wakes, load them in OnLoad, and
 * rebuild their grid and row count when a type segment changes. The grid view models fill from the
 * app's current collections and keep only the rows that pass the search words and the type flags
 * stored in the options.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using EldaTro.Shared;
using Foundation;

namespace EldaTro
{
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under this name. Set Assets before the
    /// window loads, because WindowDidLoad reads it once to build the view model.
    /// </summary>
    [Register("MoveFormController")]
    public class MoveFormController : NSWindowController
    {
        #region Nib Declarations

        /// <summary>
        /// Read only in WindowDidLoad. If it is null there, the view model gets an empty list, so
        /// the count label shows 0.
        /// </summary>
        public IList<Asset> Assets { get; set; }

        /// <summary>
        /// The form's view model, once the window loaded.
        /// </summary>
        public MoveFormVM VM { get; private set; }

        /// <summary>
        /// The underscore outlets are the labels of the new-batch fields. WindowDidLoad wraps each
        /// one in a LabelVM for the BatchFormVM.
        /// </summary>
        [Outlet]
        private NSTextField _briefOrEventID { get; set; }

        [Outlet]
        private NSTextField _briefOrEventIDError { get; set; }

        [Outlet]
        private NSTextField _briefOrEventIDOptional { get; set; }

        [Outlet]
        private NSTextField _eventType { get; set; }

        [Outlet]
        private NSTextField _moveFrom { get; set; }

        [Outlet]
        private NSTextField _name { get; set; }

        [Outlet]
        private NSTextField _note { get; set; }

        [Outlet]
        private NSTextField _noteOptional { get; set; }

        [Outlet]
        private NSTextField _type { get; set; }

        /// <summary>
        /// Holds the toExisting and toNew items. The OK handler compares the selected item with
        /// toNew to choose where the assets go.
        /// </summary>
        [Outlet]
        private NSTabView actionTabs { get; set; }

        /// <summary>
        /// The grid of target batches. It is handed to MoveFormVM rather than wrapped here.
        /// </summary>
        [Outlet]
        private NSDMTableView batchGrid { get; set; }

        [Outlet]
        private NSTextField briefOrEventID { get; set; }

        [Outlet]
        private NSButton cancel { get; set; }

        [Outlet]
        private NSTextField errors { get; set; }

        [Outlet]
        private NSDMImageView eventIDStatus { get; set; }

        [Outlet]
        private NSPopUpButton eventType { get; set; }

        [Outlet]
        private NSImageView exclusive { get; set; }

        [Outlet]
        private NSTextField moveCount { get; set; }

        [Outlet]
        private NSTextField name { get; set; }

        [Outlet]
        private NSDMImageView nameStatus { get; set; }

        [Outlet]
        private NSTextField noTargetBatches { get; set; }

        [Outlet]
        private NSTextView note { get; set; }

        [Outlet]
        private NSButton ok { get; set; }

        [Outlet]
        private NSTextField selectedRights { get; set; }

        [Outlet]
        private NSTextField selectedType { get; set; }

        /// <summary>
        /// Its check state is read only when OK is pressed and passed on as VM.SetBatchActive.
        /// </summary>
        [Outlet]
        private NSButton setBatchActive { get; set; }

        [Outlet]
        private NSTextField sourceID { get; set; }

        [Outlet]
        private NSImageView sourceImage { get; set; }

        [Outlet]
        private NSTextField sourceTitle { get; set; }

        [Outlet]
        private NSTabViewItem toExisting { get; set; }

        [Outlet]
        private NSTabViewItem toNew { get; set; }

        [Outlet]
        private NSSegmentedControl type { get; set; }

        [Outlet]
        private NSDMImageView typeStatus { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Only forwards to the base. The view models are built in WindowDidLoad, not here.
        /// </summary>
        public override void ShowWindow(NSObject sender)
        {
            // call base method
            base.ShowWindow(sender);
        }

        /// <summary>
        /// The order matters. The view models are built first, then the new batch's type and fields
        /// are loaded and localized, then its start values are set, then the move view model loads.
        /// The tabs, count and labels that read VM come after that, and the button and field events
        /// are attached last, once VM exists.
        /// </summary>
        public override void WindowDidLoad()
        {
            // call base
            base.WindowDidLoad();

            // establish view models: the grid of target batches, and the new batch's fields checked
            // as the batch form checks them (its type items as SegmentsSingleVM maps them: item 3 has no
            // segment, the fourth segment is item 4)
            var typeChoice = new SegmentsSingleVM<object>(type);
            // Each item gets an empty title, and the array order fixes the item indexes. Here item
            // 3 is EditorialVideo and item 4 is CreaIlluOrEdiVid, so reordering the array changes
            // which type sits on which segment.
            foreach (BatchType batchType in new[] { BatchType.CreativeImage, BatchType.EditorialImage, BatchType.CreativeVideo, BatchType.EditorialVideo, BatchType.CreaIlluOrEdiVid })
                typeChoice.AddItem("", batchType);
            // BatchFormVM expects label targets this window does not have (_fixedName,
            // _briefLabel, _briefLabelBox). Each gets a new NSTextField that is not in any view,
            // so the form has something to write into.
            VM = new MoveFormVM
            {
                batchGrid = batchGrid,
                Assets = Assets ?? new List<Asset>(),
                NewBatch = new BatchFormVM
                {
                    _type = new LabelVM(_type), _name = new LabelVM(_name), _fixedName = new LabelVM(new NSTextField()),
                    _note = new LabelVM(_note), _noteOptional = new LabelVM(_noteOptional), _briefOrEventID = new LabelVM(_briefOrEventID),
                    _briefOrEventIDOptional = new LabelVM(_briefOrEventIDOptional), _briefOrEventIDError = new LabelVM(_briefOrEventIDError),
                    _briefLabel = new LabelVM(new NSTextField()), _briefLabelBox = new ViewVM(new NSTextField()), _eventType = new LabelVM(_eventType),
                    typeStatus = new FieldStatusVM(typeStatus), nameStatus = new FieldStatusVM(nameStatus), eventIDStatus = new FieldStatusVM(eventIDStatus),
                    type = new BatchTypeVM { type = typeChoice, selectedType = new LabelVM(selectedType), selectedRights = new LabelVM(selectedRights), exclusive = new ImageViewVM(exclusive) },
                    name = new TextFieldVM(name), note = new TextViewVM(note), briefOrEventID = new TextFieldVM(briefOrEventID), eventType = new DropDownVM<object>(eventType),
                },
            };
            // The error label is attached before NewBatch.Load, so the form has its error target
            // as it loads.
            VM.NewBatch.errors.Target = new LabelVM(errors);
            // The type view model is loaded before the form that contains it.
            VM.NewBatch.type.Load();
            VM.NewBatch.Load();
            VM.NewBatch.Localize();
            // Added at index 0 after Load and Localize, so a blank entry heads the pop-up, in
            // front of any items already there.
            eventType.InsertItem("", 0);
            // Starts the event type at whatever BatchType a newly constructed Batch reports.
            VM.NewBatch.eventType.SelectedValue = new Batch().BatchType;
            // Set only after the fields have their start values.
            VM.NewBatch.Initialized = true;
            // Loaded after NewBatch is ready. TargetBatches is read further down, after this call.
            VM.Load();
            // the tabs the nib holds: to an existing batch, to a new one
            if (actionTabs.TabViewItems.Length == 0)
            {
                // Added only when the tab view is empty. Adding toExisting first puts it at index
                // 0, which SelectAt(0) then selects.
                actionTabs.Add(toExisting);
                actionTabs.Add(toNew);
                actionTabs.SelectAt(0);
            }
            // For example, three assets show as "3".
            moveCount.StringValue = VM.Assets.Count.ToString();
            // The "no target batches" label stays visible only while the list of target batches is
            // empty.
            noTargetBatches.Hidden = VM.TargetBatches.Count > 0;

            // establish events
            cancel.Activated += delegate
            {
                // cancel window
                Window.OrderOut(Window);

                // close modal with cancel state
                NSApplication.SharedApplication.StopModal();
            };
            // Runs when OK is pressed.
            ok.Activated += delegate
            {
                // move: to the new batch when its tab is chosen; a field error keeps the form open
                VM.ToNew = actionTabs.Selected == toNew;
                // Only the On state counts. Off and Mixed both give false.
                VM.SetBatchActive = setBatchActive.State == NSCellStateValue.On;
                // When Move returns false, the handler leaves the window shown and the modal
                // session running, so the user can correct the fields.
                if (!VM.Move())
                    return;

                // hide window
                Window.OrderOut(Window);

                // close modal
                try
                {
                    // Any exception StopModal throws is swallowed, since the window is already
                    // hidden at this point.
                    NSApplication.SharedApplication.StopModal();
                }
                catch
                {
                }
            };

            // define events
            eventType.Activated += EventType_Changed;
            // Editing the brief or event id field reruns the same check as choosing an event type.
            // Null is passed for both arguments because EventType_Changed does not read them.
            briefOrEventID.Changed += delegate
            {
                EventType_Changed(null, null);
            };
        }
        #endregion

        #region Events
        /// <summary>
        /// Starts a task whose only job is to post the check back to the main thread. The check
        /// therefore runs after the current event handler returns, not inside it.
        /// </summary>
        private void EventType_Changed(object s, EventArgs e)
        {
            Task.Factory.StartNew(
                delegate
                {
                    // Runs on a thread-pool thread, so it must not touch views itself.
                    UpdateEventIDStatus();
                });
        }

        /// <summary>
        /// The result of FieldsAreValid is discarded. It is called for what it shows in the status
        /// and error views.
        /// </summary>
        private void UpdateEventIDStatus()
        {
            // show the event id's check on the main thread
            NSApplication.SharedApplication.BeginInvokeOnMainThread(
                delegate
                {
                    VM.NewBatch.FieldsAreValid();
                });
        }

        /// <summary>
        /// Disposes each outlet and sets it to null. The null checks make a second call skip
        /// outlets that are already released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (_briefOrEventID != null)
            {
                _briefOrEventID.Dispose();
                _briefOrEventID = null;
            }

            if (_briefOrEventIDError != null)
            {
                _briefOrEventIDError.Dispose();
                _briefOrEventIDError = null;
            }

            if (_briefOrEventIDOptional != null)
            {
                _briefOrEventIDOptional.Dispose();
                _briefOrEventIDOptional = null;
            }

            if (_eventType != null)
            {
                _eventType.Dispose();
                _eventType = null;
            }

            if (_moveFrom != null)
            {
                _moveFrom.Dispose();
                _moveFrom = null;
            }

            if (_name != null)
            {
                _name.Dispose();
                _name = null;
            }

            if (_note != null)
            {
                _note.Dispose();
                _note = null;
            }

            if (_noteOptional != null)
            {
                _noteOptional.Dispose();
                _noteOptional = null;
            }

            if (_type != null)
            {
                _type.Dispose();
                _type = null;
            }

            if (actionTabs != null)
            {
                actionTabs.Dispose();
                actionTabs = null;
            }

            if (batchGrid != null)
            {
                batchGrid.Dispose();
                batchGrid = null;
            }

            if (briefOrEventID != null)
            {
                briefOrEventID.Dispose();
                briefOrEventID = null;
            }

            if (cancel != null)
            {
                cancel.Dispose();
                cancel = null;
            }

            if (errors != null)
            {
                errors.Dispose();
                errors = null;
            }

            if (eventIDStatus != null)
            {
                eventIDStatus.Dispose();
                eventIDStatus = null;
            }

            if (eventType != null)
            {
                eventType.Dispose();
                eventType = null;
            }

            if (exclusive != null)
            {
                exclusive.Dispose();
                exclusive = null;
            }

            if (moveCount != null)
            {
                moveCount.Dispose();
                moveCount = null;
            }

            if (name != null)
            {
                name.Dispose();
                name = null;
            }

            if (nameStatus != null)
            {
                nameStatus.Dispose();
                nameStatus = null;
            }

            if (noTargetBatches != null)
            {
                noTargetBatches.Dispose();
                noTargetBatches = null;
            }

            if (note != null)
            {
                note.Dispose();
                note = null;
            }

            if (ok != null)
            {
                ok.Dispose();
                ok = null;
            }

            if (selectedRights != null)
            {
                selectedRights.Dispose();
                selectedRights = null;
            }

            if (selectedType != null)
            {
                selectedType.Dispose();
                selectedType = null;
            }

            if (setBatchActive != null)
            {
                setBatchActive.Dispose();
                setBatchActive = null;
            }

            if (sourceID != null)
            {
                sourceID.Dispose();
                sourceID = null;
            }

            if (sourceImage != null)
            {
                sourceImage.Dispose();
                sourceImage = null;
            }

            if (sourceTitle != null)
            {
                sourceTitle.Dispose();
                sourceTitle = null;
            }

            if (toExisting != null)
            {
                toExisting.Dispose();
                toExisting = null;
            }

            if (toNew != null)
            {
                toNew.Dispose();
                toNew = null;
            }

            if (type != null)
            {
                type.Dispose();
                type = null;
            }

            if (typeStatus != null)
            {
                typeStatus.Dispose();
                typeStatus = null;
            }
        }

        #endregion
    }

    /// <summary>
    /// Routes file drops for one section. Only Drop does any work.
    /// </summary>
    [Register("FileDropController")]
    public class FileDropController : NSDMViewController
    {
        /// <summary>
        /// The section the files are dropped on.
        /// </summary>
        public UISection Section { get; set; } = UISection.Statements;

        /// <summary>
        /// Hands dropped files to the job of the section: statements to import, releases to add,
        /// else assets to add to the active batch (without one, Add Files' alert shows).
        /// </summary>
        public void Drop(string[] paths)
        {
            // A null or empty drop does nothing.
            if (paths == null || paths.Length == 0)
                return;
            // The section is checked before the active batch. For example, a drop on Releases
            // requests releases even when no batch is active. Only drops on other sections reach
            // the active-batch test.
            if (Section == UISection.Statements)
                Macros.AddStatements.Import(paths);
            else if (Section == UISection.Releases)
                Macros.AddReleases.Request(Release.DefaultType, paths);
            else if (App.CUR.Admin.ActiveBatch == null)
                MacPlatform.Default.DoAddAssets();
            else
                Util.HandleDroppedAssets(paths);
        }

        /// <summary>
        /// These overrides and Refresh are empty, so loading, unloading and refreshing this
        /// controller change nothing.
        /// </summary>
        protected override void OnAwakeFromNib()
        {
        }

        protected override void OnLoad()
        {
        }

        protected override void OnUnload()
        {

        }
        public override void Refresh()
        {
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }

    /// <summary>
    /// Shows the sales figures. The preview view model drives two web views, a tab selector, a
    /// slider and the mode and type segments.
    /// </summary>
    [Register("StatsPanelController")]
    public class StatsPanelController : NSDMViewController
    {
        /// <summary>
        /// Null until OnAwakeFromNib, so Stats returns null and Refresh would fail before the nib
        /// wakes.
        /// </summary>
        StatsPreviewVM PreviewVM;

        /// <summary>
        /// The stats page's view model: the figures of the sales, by the chosen sale types.
        /// </summary>
        public StatsPreviewVM Stats => PreviewVM;

        public override void Refresh()
        {
            // the local page of the figures, redrawn for the chosen chart or metric
            PreviewVM.Redraw();
        }
        /// <summary>
        /// Only forwards to the base.
        /// </summary>
        public override void SetPreviewMode(PreviewMode mode)
        {
            // set preview mode
            base.SetPreviewMode(mode);
        }

        #region Constructors

        protected override void OnAwakeFromNib()
        {
            // Mode is a single-choice segment and type is a multi-choice segment, so several sale
            // types can be shown at once.
            PreviewVM = new StatsPreviewVM { webBrowser_Info = new WebBrowserVM(webViewInfo), webBrowser_Charts = new WebBrowserVM(webViewCharts), previewSelector = new TabContainerVM(previewSelector), slider = new SliderVM(previewSlider), modeSegments = new SegmentsSingleVM<object>(mode), typeSegments = new SegmentsMultiVM(type) };
            // The pane is typed on Asset to match the asset list handed to the view model in
            // OnLoad.
            Preview = new PreviewPane<Asset>(PreviewVM);
        }

        protected override void OnLoad()
        {
            // Load and OnActivate run before the selection is set, and Refresh runs last, so the
            // first redraw sees the catalogue's assets.
            PreviewVM.Load();
            PreviewVM.OnActivate();
            // The page's items are the catalogue's assets, whose sales it counts; the page's actions need them.
            PreviewVM.SelectionChanged(App.CUR.Assets.AsList);
            Refresh();
        }

        protected override void OnUnload()
        {
            // Deactivates before unloading, the reverse of the order OnLoad activates in.
            PreviewVM.OnDeactivate();
            PreviewVM.Unload();
        }

        #endregion

        #region Nib Declarations

        [Outlet]
        private NSSegmentedControl mode { get; set; }                           // mode

        [Outlet]
        private NSTabView previewSelector { get; set; }                         // preview selector

        [Outlet]
        private NSSlider previewSlider { get; set; }                            // preview slider

        [Outlet]
        private NSSegmentedControl type { get; set; }                           // type

        [Outlet]
        private WebKit.WebView webViewCharts { get; set; }                      // charts web view

        [Outlet]
        private WebKit.WebView webViewInfo { get; set; }                        // info web view

        /// <summary>
        /// Disposes and nulls each outlet, skipping any that is already null.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (mode != null)
            {
                mode.Dispose();
                mode = null;
            }

            if (previewSelector != null)
            {
                previewSelector.Dispose();
                previewSelector = null;
            }

            if (previewSlider != null)
            {
                previewSlider.Dispose();
                previewSlider = null;
            }

            if (type != null)
            {
                type.Dispose();
                type = null;
            }

            if (webViewCharts != null)
            {
                webViewCharts.Dispose();
                webViewCharts = null;
            }

            if (webViewInfo != null)
            {
                webViewInfo.Dispose();
                webViewInfo = null;
            }
        }

        #endregion
    }

    /// <summary>
    /// The statements section. A grid lists the statements, its selection feeds the preview pane,
    /// type segments filter the rows, and a row count sits under the grid.
    /// </summary>
    [Register("StatementListController")]
    public class StatementListController : NSDMViewController
    {
        #region Nib Declarations

        [Outlet]
        private NSDMTableView grid { get; set; }                                // grid

        [Outlet]
        private NSButton help { get; set; }                                     // help for general topic

        [Outlet]
        private NSButton import { get; set; }                                   // download/import report

        [Outlet]
        private NSTextField itemCount { get; set; }                             // item count

        [Outlet]
        private NSSplitView mainSplitter { get; set; }                          // main splitter

        [Outlet]
        private NSSegmentedControl mode { get; set; }                           // mode

        [Outlet]
        private NSTabView previewSelector { get; set; }                         // preview selector

        [Outlet]
        private NSSlider previewSlider { get; set; }                            // preview slider

        [Outlet]
        private NSSegmentedControl type { get; set; }                           // type

        [Outlet]
        private WebKit.WebView webViewInfo { get; set; }                        // info web view

        [Outlet]
        private WebKit.WebView webViewStats { get; set; }                       // stats web view

        /// <summary>
        /// Disposes and nulls each outlet, skipping any that is already null.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (grid != null)
            {
                grid.Dispose();
                grid = null;
            }

            if (help != null)
            {
                help.Dispose();
                help = null;
            }

            if (import != null)
            {
                import.Dispose();
                import = null;
            }

            if (mode != null)
            {
                mode.Dispose();
                mode = null;
            }

            if (webViewStats != null)
            {
                webViewStats.Dispose();
                webViewStats = null;
            }

            if (type != null)
            {
                type.Dispose();
                type = null;
            }

            if (itemCount != null)
            {
                itemCount.Dispose();
                itemCount = null;
            }

            if (previewSelector != null)
            {
                previewSelector.Dispose();
                previewSelector = null;
            }

            if (previewSlider != null)
            {
                previewSlider.Dispose();
                previewSlider = null;
            }

            if (webViewInfo != null)
            {
                webViewInfo.Dispose();
                webViewInfo = null;
            }

            if (mainSplitter != null)
            {
                mainSplitter.Dispose();
                mainSplitter = null;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// All four are created in OnAwakeFromNib. OnLoad, OnUnload and Refresh assume they already
        /// exist.
        /// </summary>
        StatementGridVM GridVM;
        StatementListTypeVM TypeVM;
        StatementPreviewVM PreviewVM;
        StatementsVM ButtonsVM;

        /// <summary>
        /// The grid that lists the imported statements.
        /// </summary>
        public StatementGridVM Grid => GridVM;

        /// <summary>
        /// No event is attached to this. Refresh calls it directly after reloading the grid.
        /// </summary>
        private void Grid_Changed()
        {
            // reflect count of total rows under grid
            itemCount.StringValue = GridVM.ItemCount.ToString();
        }

        /// <summary>
        /// Hands the selected statements to the preview pane each time the grid selection changes.
        /// </summary>
        private void Grid_SelectionChanged()
        {
            PreviewVM.SelectionChanged(GridVM.SelectedItemList);
        }

        /// <summary>
        /// Runs a grid command on the selected statements.
        /// </summary>
        public void Exec(StatementGridCommand command) => StatementGrid.CommandExec(command, GridVM.SelectedItemList, "", GridVM);
        #endregion

        #region Constructors

        /// <summary>
        /// The grid view model fills itself while it is constructed, so the grid has rows before
        /// OnLoad.
        /// </summary>
        protected override void OnAwakeFromNib()
        {
            GridVM = new StatementGridVM(grid, GetFilterData);
            GridVM.SelectionChanged += Grid_SelectionChanged;
            // Menu commands come back as objects and are cast to StatementGridCommand. The context
            // menu must therefore carry only values of that type.
            grid.Menu = CommandMenu(StatementGrid.ContextMenu, command => Exec((StatementGridCommand)command));
            TypeVM = new StatementListTypeVM { type = new SegmentsMultiVM(type) };
            ButtonsVM = new StatementsVM { help = new ButtonVM(help), import = new ButtonVM(import) };
            PreviewVM = new StatementPreviewVM { webBrowser_Info = new WebBrowserVM(webViewInfo), webBrowser_Charts = new WebBrowserVM(webViewStats), previewSelector = new TabContainerVM(previewSelector), slider = new SliderVM(previewSlider), modeSegments = new SegmentsSingleVM<object>(mode) };
            Preview = new PreviewPane<Statement>(PreviewVM);
        }

        protected override void OnLoad()
        {
            // Paired with UnloadSection in OnUnload, which gets the same arguments.
            this.LoadSection(TypeVM, PreviewVM, App.CUR.Statements, Refresh);
            ButtonsVM.Load();
            // Attached on every load and detached on every unload, so repeated load and unload
            // cycles do not stack Refresh handlers.
            TypeVM.type.SelectionChanged += Refresh;
            Refresh();
        }

        protected override void OnUnload()
        {
            // Undoes OnLoad in reverse order, then unloads the grid that OnAwakeFromNib created.
            TypeVM.type.SelectionChanged -= Refresh;
            ButtonsVM.Unload();
            this.UnloadSection(TypeVM, PreviewVM, App.CUR.Statements, Refresh);
            GridVM.Unload();
        }

        /// <summary>
        /// Reloads first so the count written under the grid matches the rows after filtering.
        /// </summary>
        public override void Refresh()
        {
            GridVM.Reload();
            Grid_Changed();
        }

        /// <summary>
        /// Files dropped on the section are imported as statements.
        /// </summary>
        public void DropFiles(string[] paths) => Macros.AddStatements.Import(paths);

        /// <summary>
        /// Handles the "event:" selector, whose string names a command. For example, "Copy" becomes
        /// StatementGridCommand.Copy. A null or unknown name parses to nothing, and nothing runs.
        /// Enum.TryParse also accepts numeric strings.
        /// </summary>
        [Export("event:")]
        public void event_(NSString message)
        {
            if (Enum.TryParse(message?.ToString(), out StatementGridCommand command))
                Exec(command);
        }

        /// <summary>
        /// The standard copy: action. It ignores the sender and copies the selected rows.
        /// </summary>
        [Export("copy:")]
        public void copy(NSObject sender)
        {
            Exec(StatementGridCommand.Copy);
        }

        #endregion
    }

    /// <summary>
    /// The statement grid's data.
    /// </summary>
    public class StatementGridVM : GridVM<Statement>
    {
        /// <summary>
        /// The imported statements, filtered by the search words and the type segments.
        /// </summary>
        public StatementGridVM(NSDMTableView tableView, FilterDataDelegate getFilterData = null)
            : base(tableView, ViewSectionID.Statements, getFilterData)
        {
            // Reload runs inside the constructor, so the rows are filled as soon as the object
            // exists.
            AllowMultiSelect = true;
            Reload();
        }

        /// <summary>
        /// A new sorter is built on each read: 1 for ascending, -1 for descending, on the column
        /// named by SortPropertyName.
        /// </summary>
        protected override FastSort<Statement> Sorter => new FastSort<Statement>(SortAscending ? 1 : -1, SortPropertyName);

        protected override IEnumerable<ColumnID?> HeaderContextMenuItems() => StatementGrid.PossibleColumns;

        /// <summary>
        /// The search words are tested first. With no filter data, only the type check applies.
        /// </summary>
        protected override bool PassesFilter(Statement statement)
        {
            FilterData filter = FilterData;
            // A statement stays in when any one of contract ID, contract name or original file
            // name matches.
            if (filter != null && !filter.Matches(statement.ContractID, statement.ContractName, statement.FileOrigName))
                return false;
            // The flags are read from the options on every call, so a change to them takes effect
            // on the next Reload.
            return SaleTypeVM.Passes(statement.Type, App.CUR.Options.StatementListTypeFlags);
        }

        public override void UpdateContent()
        {
        }

        /// <summary>
        /// Rebuilds the rows from the app's current statement list.
        /// </summary>
        public override void Reload()
        {
            this.ReloadFrom(App.CUR.Statements.AsList);
        }
    }


    /// <summary>
    /// The sale grid's data.
    /// </summary>
    public class SaleGridVM : GridVM<Sale>
    {
        /// <summary>
        /// The sales of the imported statements, filtered by the search words, the sale type and
        /// the asset type.
        /// </summary>
        public SaleGridVM(NSDMTableView tableView, FilterDataDelegate getFilterData = null)
            : base(tableView, ViewSectionID.Sales, getFilterData)
        {
            // Reload runs inside the constructor, so the rows are filled as soon as the object
            // exists.
            AllowMultiSelect = true;
            Reload();
        }

        /// <summary>
        /// A new sorter is built on each read: 1 for ascending, -1 for descending, on the column
        /// named by SortPropertyName.
        /// </summary>
        protected override FastSort<Sale> Sorter => new FastSort<Sale>(SortAscending ? 1 : -1, SortPropertyName);

        protected override IEnumerable<ColumnID?> HeaderContextMenuItems() => SaleGrid.PossibleColumns;

        protected override bool PassesFilter(Sale sale)
        {
            FilterData filter = FilterData;
            // && binds tighter than ||. A sale with no statement is dropped whatever the filter,
            // and otherwise it is dropped only when filter data exists and none of the four fields
            // match.
            if (sale.Statement == null || filter != null && !filter.Matches(sale.AssetMasterID, sale.InvoiceNumber, sale.ContractID, sale.CountryStr))
                return false;
            // The sale must pass both the sale-type flags and the asset-type flags.
            return SaleTypeVM.Passes(sale.StatementType, App.CUR.Options.SaleListTypeFlags)
                && SaleListAssetTypeVM.Passes(sale.ResolvedAssetType, App.CUR.Options.SaleListAssetTypeFlags);
        }

        public override void UpdateContent()
        {
        }

        /// <summary>
        /// Rebuilds the rows from the app's current sale list.
        /// </summary>
        public override void Reload()
        {
            this.ReloadFrom(App.CUR.Sales.AsList);
        }
    }


    /// <summary>
    /// The sales section. It is built like the statements section but adds an asset-type segment as
    /// a second filter.
    /// </summary>
    [Register("SaleListController")]
    public class SaleListController : NSDMViewController
    {
        #region Nib Declarations

        [Outlet]
        private NSSegmentedControl assetType { get; set; }                      // asset type

        [Outlet]
        private NSDMTableView grid { get; set; }                                // grid

        [Outlet]
        private NSTextField itemCount { get; set; }                             // item count

        [Outlet]
        private NSSplitView mainSplitter { get; set; }                          // main splitter

        [Outlet]
        private NSSegmentedControl mode { get; set; }                           // mode

        [Outlet]
        private NSTabView previewSelector { get; set; }                         // preview selector

        [Outlet]
        private NSSlider previewSlider { get; set; }                            // preview slider

        [Outlet]
        private NSSegmentedControl type { get; set; }                           // type

        [Outlet]
        private WebKit.WebView webViewInfo { get; set; }                        // info web view

        [Outlet]
        private WebKit.WebView webViewStats { get; set; }                       // stats web view

        /// <summary>
        /// Disposes and nulls each outlet, skipping any that is already null.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (assetType != null)
            {
                assetType.Dispose();
                assetType = null;
            }

            if (grid != null)
            {
                grid.Dispose();
                grid = null;
            }

            if (itemCount != null)
            {
                itemCount.Dispose();
                itemCount = null;
            }

            if (mainSplitter != null)
            {
                mainSplitter.Dispose();
                mainSplitter = null;
            }

            if (mode != null)
            {
                mode.Dispose();
                mode = null;
            }

            if (previewSelector != null)
            {
                previewSelector.Dispose();
                previewSelector = null;
            }

            if (previewSlider != null)
            {
                previewSlider.Dispose();
                previewSlider = null;
            }

            if (type != null)
            {
                type.Dispose();
                type = null;
            }

            if (webViewInfo != null)
            {
                webViewInfo.Dispose();
                webViewInfo = null;
            }

            if (webViewStats != null)
            {
                webViewStats.Dispose();
                webViewStats = null;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// All four are created in OnAwakeFromNib and used from OnLoad onward.
        /// </summary>
        SaleGridVM GridVM;
        SaleListTypeVM TypeVM;
        SaleListAssetTypeVM AssetTypeVM;
        SalePreviewVM PreviewVM;

        /// <summary>
        /// The grid that lists the sales.
        /// </summary>
        public SaleGridVM Grid => GridVM;

        /// <summary>
        /// Called from Refresh to write the filtered row count under the grid.
        /// </summary>
        private void Grid_Changed()
        {
            itemCount.StringValue = GridVM.ItemCount.ToString();
        }

        /// <summary>
        /// Hands the selected sales to the preview pane each time the grid selection changes.
        /// </summary>
        private void Grid_SelectionChanged()
        {
            PreviewVM.SelectionChanged(GridVM.SelectedItemList);
        }

        /// <summary>
        /// Runs a grid command on the selected sales.
        /// </summary>
        public void Exec(SaleGridCommand command) => SaleGrid.CommandExec(command, GridVM.SelectedItemList, "", GridVM);
        #endregion

        #region Constructors

        /// <summary>
        /// The grid view model fills itself while it is constructed, so the grid has rows before
        /// OnLoad.
        /// </summary>
        protected override void OnAwakeFromNib()
        {
            GridVM = new SaleGridVM(grid, GetFilterData);
            GridVM.SelectionChanged += Grid_SelectionChanged;
            // Menu commands are cast back to SaleGridCommand, so the context menu must carry only
            // that type.
            grid.Menu = CommandMenu(SaleGrid.ContextMenu, command => Exec((SaleGridCommand)command));
            TypeVM = new SaleListTypeVM { type = new SegmentsMultiVM(type) };
            AssetTypeVM = new SaleListAssetTypeVM { type = new SegmentsMultiVM(assetType) };
            PreviewVM = new SalePreviewVM { webBrowser_Info = new WebBrowserVM(webViewInfo), webBrowser_Charts = new WebBrowserVM(webViewStats), previewSelector = new TabContainerVM(previewSelector), slider = new SliderVM(previewSlider), modeSegments = new SegmentsSingleVM<object>(mode) };
            Preview = new PreviewPane<Sale>(PreviewVM);
        }

        /// <summary>
        /// The asset-type view model is loaded, localized and pushed to its segments before
        /// Refresh, so the first reload filters with the stored flags.
        /// </summary>
        protected override void OnLoad()
        {
            this.LoadSection(TypeVM, PreviewVM, App.CUR.Sales, Refresh);
            AssetTypeVM.Load();
            AssetTypeVM.Localize();
            AssetTypeVM.ModelToView();
            // Both segment sets refresh the grid. Each handler is detached again in OnUnload.
            TypeVM.type.SelectionChanged += Refresh;
            AssetTypeVM.type.SelectionChanged += Refresh;
            Refresh();
        }

        /// <summary>
        /// Detaches both handlers before unloading the view models they refer to.
        /// </summary>
        protected override void OnUnload()
        {
            TypeVM.type.SelectionChanged -= Refresh;
            AssetTypeVM.type.SelectionChanged -= Refresh;
            AssetTypeVM.Unload();
            this.UnloadSection(TypeVM, PreviewVM, App.CUR.Sales, Refresh);
            GridVM.Unload();
        }

        /// <summary>
        /// Reloads first so the count written under the grid matches the filtered rows.
        /// </summary>
        public override void Refresh()
        {
            GridVM.Reload();
            Grid_Changed();
        }

        /// <summary>
        /// Parses the message as a SaleGridCommand name. A null or unknown name runs nothing.
        /// </summary>
        [Export("event:")]
        public void event_(NSString message)
        {
            if (Enum.TryParse(message?.ToString(), out SaleGridCommand command))
                Exec(command);
        }

        /// <summary>
        /// The standard copy: action. It ignores the sender and copies the selected sales.
        /// </summary>
        [Export("copy:")]
        public void copy(NSObject sender)
        {
            Exec(SaleGridCommand.Copy);
        }

        #endregion
    }

    /// <summary>
    /// The term grid's data.
    /// </summary>
    public class TermGridVM : GridVM<Term>
    {
        /// <summary>
        /// The catalogue's terms with their aggregated sales, filtered by the search words.
        /// </summary>
        public TermGridVM(NSDMTableView tableView, FilterDataDelegate getFilterData = null)
            : base(tableView, ViewSectionID.Terms, getFilterData)
        {
            // Reload runs inside the constructor, so the rows are filled as soon as the object
            // exists.
            AllowMultiSelect = true;
            Reload();
        }

        /// <summary>
        /// Uses TermSort rather than FastSort, with the same direction rule: 1 for ascending, -1
        /// for descending.
        /// </summary>
        protected override FastSort<Term> Sorter => new TermSort(SortAscending ? 1 : -1, SortPropertyName);

        protected override IEnumerable<ColumnID?> HeaderContextMenuItems() => TermGrid.PossibleColumns;

        /// <summary>
        /// The type flags are tested before the search words, so a term whose kind is switched off
        /// is hidden whatever is typed.
        /// </summary>
        protected override bool PassesFilter(Term term)
        {
            FilterData filter = FilterData;
            // CT: the category terms (a category in the term data), CV: the other vocabulary terms.
            bool category = App.CUR.Terms.DefaultTermData.TryGetValue(term.ID, out Terms.TermData data) && data.Category != TermCategory.Unknown;
            // A term with no entry in the default term data, or with an Unknown category, counts
            // as CV. Clearing the CV flag therefore also hides such terms.
            if ((App.CUR.Options.TermListTypeFlags & (category ? Options.TermListTypeFlag_CT : Options.TermListTypeFlag_CV)) == 0)
                return false;
            // With no filter data, every term that passes the flag test is kept.
            return filter == null || filter.Matches(term.Text);
        }

        public override void UpdateContent()
        {
        }

        public override void Reload()
        {
            // Builds a new list of the current terms on each reload.
            this.ReloadFrom(App.CUR.Terms.ToList());
        }
    }
}
