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
    [Register("MoveFormController")]
    public class MoveFormController : NSWindowController
    {
        #region Nib Declarations

        public IList<Asset> Assets { get; set; }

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

        [Outlet]
        private NSTabView actionTabs { get; set; }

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

        public override void ShowWindow(NSObject sender)
        {
            // call base method
            base.ShowWindow(sender);
        }

        public override void WindowDidLoad()
        {
            // call base
            base.WindowDidLoad();

            // establish window
            EldaTroWindow.RestoreWindow(Window, WindowInitialSize.Dialog);

            // establish events
            cancel.Activated += delegate
            {
                // cancel window
                Window.OrderOut(Window);

                // close modal with cancel state
                NSApplication.SharedApplication.StopModal();
            };
            ok.Activated += delegate
            {
                // hide window
                Window.OrderOut(Window);

                // close modal
                try
                {
                    // StopModal is wrapped in a try because this handler can run when no modal
                    // session is active.
                    NSApplication.SharedApplication.StopModal();
                }
                catch
                {
                }
            };

            // complete load
            NSApplication.SharedApplication.KeyWindow.DidResize += delegate
            {
                // check if attached window
                if (NSApplication.SharedApplication.KeyWindow.ChildWindows.Length.Equals(0))
                {
                    // reposition this window
                    List<RectangleF> windows = Roaming.GetStates();
                    if (windows.Count > 0)
                    {
                        RectangleF r = windows.First();
                        CoreGraphics.CGRect? b = NSApplication.SharedApplication.KeyWindow.Frame;
                        // The centre of the key window minus half the stored size. For example, a
                        // frame at x 100 with width 800 and a stored width 400 gives x = 100 + 400
                        // - 200 = 300.
                        float x = (float)((b.Value.X + (b.Value.Width / 2)) - (r.Size.Width / 2));
                        float y = (float)((b.Value.Y + (b.Value.Height / 2)) - (r.Size.Height / 2));
                        Window.SetFrame(new CoreGraphics.CGRect(x, y, r.Size.Width, r.Size.Height), true);
                    }
                }
            };

            // define events
            eventType.Activated += EventType_Changed;
            briefOrEventID.Changed += delegate
            {
                // Editing the ID text triggers the same recheck as changing the event type.
                EventType_Changed(null, null);
            };
        }
        #endregion

        #region Events
        private void EventType_Changed(object s, EventArgs e)
        {
            // The status check runs on a background task, and the outlet update is posted back to
            // the main thread because AppKit views must be touched only there.
            Task.Factory.StartNew(
                delegate
                {
                    UpdateEventIDStatus();
                });
        }

        private void UpdateEventIDStatus()
        {
            // update button states
            Controllers.Movefrom_SetButtonStates(
                briefOrEventID.StringValue,
                eventType.ItemTitle(eventType.IndexOfSelectedItem),
                sourceID.StringValue);

            // invoke on success    
            NSApplication.SharedApplication.BeginInvokeOnMainThread(
                delegate
                {
                    // Resolve returning null counts as connected, so the status shows connected
                    // when the ID and type resolve to nothing. The window must still be visible,
                    // because the dialog may have closed before this runs.
                    try
                    {
                        // ensure not missing
                        if (Window.IsVisible && Controllers.MoveForm.Resolve != null)
                        {
                            // show event id status
                            Helpers.SetConnected(null, eventIDStatus, Controllers.MoveForm.Resolve(briefOrEventID.StringValue, eventType.ItemTitle(eventType.IndexOfSelectedItem)) == null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Message(MessageKind.Danger, false, ex.Message);
                    }
                });
        }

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

    [Register("FileDropController")]
    public class FileDropController : NSDMViewController
    {
        protected override void OnAwakeFromNib()
        {
            base.OnAwakeFromNib();
        }

        protected override void OnLoad()
        {
            // call base
            base.OnLoad();
        }

        protected override void OnUnload()
        {

        }
        public override void Refresh()
        {
            // call default
            base.Refresh();
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }

    [Register("StatsPanelController")]
    public class StatsPanelController : NSDMViewController
    {
        public override void Refresh()
        {
            // remember filter
            ContentFilter f = Filter;

            // call default to reestablish filter
            Filter = f;

            // load page
            if (mode.Selected(0) && type.Selected(0) && Parent.Id > 0 && !string.IsNullOrEmpty(webViewCharts.MainFrameUrl) && webViewCharts.CanGoBack)
            {
                // load original (needed to avoid page being misinterpreted)
                webViewCharts.GoBack();
            }
            else
            {
                // reference
                statistics.UpdateCoordinates();
                statistics.UpdateData();

                // create new
                webViewCharts.MainFrame.LoadRequest(new NSUrlRequest(new NSUrl(Controllers.Server + "/statistics.aspx?" + NSDMControllers.GetSessionId())));
            }
        }
        public override void SetPreviewMode(PreviewMode mode)
        {
            // set preview mode
            base.SetPreviewMode(mode);
        }

        private void Phrases_LanguageChanged()
        {
            // Only the currently selected segment is relabelled, and a selection outside 0..3
            // leaves every label as it is.
            switch (type.Selected())
            {
                case 0: type.SetLabel(T("Book"), 0); break;
                case 1: type.SetLabel(T("Syndicated"), 1); break;
                case 2: type.SetLabel(T("Production"), 2); break;
                case 3: type.SetLabel(T("Other"), 3); break;
            }
            switch (mode.Selected())
            {
                case 0: mode.SetLabel(T("Analytical"), 0); break;
                case 1: mode.SetLabel(T("Research"), 1); break;
            }
        }
        #region Constructors

        protected override void OnAwakeFromNib()
        {
            // establish view
            View.WantsLayer = true;
            View.Layer.BackgroundColor = Helpers.GetCGColor(Settings.BackgroundColor);

            // establish event handlers
            mode.Activated += delegate
            {
                mode.TintSegments();
                Refresh();
            };
            type.Activated += delegate
            {
                type.TintSegments();
                Refresh();
            };

            // in case language changed
            Phrases.LanguageChanged += Phrases_LanguageChanged;

            // call base method
            base.OnAwakeFromNib();
        }

        protected override void OnLoad()
        {
            // call base
            base.OnLoad();

            // set mode titles
            Phrases_LanguageChanged();
        }

        protected override void OnUnload()
        {
            // unregister filter rows
            if (statistics != null)
            {
                statistics.Triangle_FilterRows -= RepositionFilterButtons;
                statistics.Triangle_FilterText -= RepositionFilterButtons;
                statistics.Triangle_FilterSelection -= RepositionFilterButtons;
            }
            Phrases.LanguageChanged -= Phrases_LanguageChanged;
        }

        private void RepositionFilterButtons()
        {
        }

        [Export("event:")]
        public void event_(NSString message)
        {
            // An empty message throws at [0]. Only 'o' is recognised, and it does nothing.
            char type = ((string)message)[0];

            switch (type)
            {
                case 'o':                // opened cell tooltip
                    break;
            }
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

        private void Grid_Changed()
        {
            // reflect count of total rows under grid
            itemCount.StringValue = Plural(Grid.VM.Content.Count, Phrases.Row);

            // refresh toolbars
            MainGroup.Refresh();
        }

        private void Grid_SelectionChanged()
        {
            // reload info window
            ReloadInfo();
        }
        #endregion

        #region Constructors

        protected override void OnAwakeFromNib()
        {
            // cold
            if (WebUtilities.ColdDbAccess)
            {
                webViewInfo.Beep();
                return;
            }

            // bring to front
            NSNotificationCenter.DefaultCenter.AddObserver(NSWindow.DidExposeNotification, delegate
            {
                // trap error
                try
                {
                    // lazy
                    View.RemoveFromSuperview();
                    Contents.AddSubview(View);
                    Contents.Frame = new CoreGraphics.CGRect(-1 /* adjust for border */, 0, new NSView(Count == 1 ? SplitA : SplitB).Frame.Width, VisibleRect.Size.Height);
					Contents.AutoresizingMask = NSViewResizingMask.HeightSizable;

					// set tag
					Contents.Tag = 0;
                }
                catch
                {
                }
            });

            // in case language changed
            Phrases.LanguageChanged += Phrases_LanguageChanged;
            Phrases_LanguageChanged();                  // in case not
        }

        protected override void OnLoad()
        {
            // call base
            base.OnLoad();

            // establish view
            View.WantsLayer = true;
            View.Layer.BackgroundColor = Helpers.GetCGColor(Settings.BackgroundColor);

            // establish vm
            Grid.VM = new StatementGridVM
            {
                Table = Grid
            };

            // cold
            if (WebUtilities.ColdDbAccess)
            {
                if (System.IO.File.Exists(Application.Path + @"Resources/offline.htm"))
                {
                    webViewInfo.MainFrame.LoadRequest(new NSUrlRequest(new NSUrl(Application.Path + @"Resources/offline.htm")));
                }
                else
                {
                    webViewInfo.MainFrame.LoadRequest(new NSUrlRequest(new NSUrl(Controllers.Server + "/interfaces/apps/offline.htm")));
                }
                return;
            }

            // establish controls
            mode.Activated += delegate { mode.TintSegments(); Grid.Refresh(); };
            type.Activated += delegate
            {
                // tint segments
                type.TintSegments();

                // select appropriate column/filters
                switch (type.Selected())
                {
                    // Each segment sets the filter on column 3 of the statements grid, the row
                    // type and the extra column. Segments 0 and 4 clear the column 3 filter
                    // instead of setting one.
                    case 0: window.StatementsGrid.Grid.VM.ClearFilters(3); Grid.SelectType(new[] { "statement" }); Grid.RemoveExtra(3); break;           // non distributed days statement
                    case 1: window.StatementsGrid.Grid.VM.ApplyFilter(3, "80"); Grid.SelectType(new[] { "syndicated" }); Grid.SetExtra(3, "media", "distributor"); break;            // syndicated sales under another title
                    case 2: window.StatementsGrid.Grid.VM.ApplyFilter(3, "20"); Grid.SelectType(new[] { "statement" }); Grid.SetExtra(3, "distributors"); break;                    // normal days which are distributed to by third party
                    case 3: window.StatementsGrid.Grid.VM.ApplyFilter(3, "30,90"); Grid.SelectType(new[] { "statement" }); Grid.SetExtra(3, "distributors"); break;               // normal days which are distributed to by self
                    case 4: window.StatementsGrid.Grid.VM.ClearFilters(3); Grid.SelectType(new[] { "multiple" }); Grid.SetExtra(3, "statements", "distributor");  break;           // other statements with share of multiple statements
                }
                // Runs after every type change, so the column 1 filter always starts empty.
                window.StatementsGrid.Grid.VM.ClearFilters(1);         // clean slate
            };
            Contents.AutoresizingMask = NSViewResizingMask.HeightSizable;

            // complete load
            NSNotificationCenter.DefaultCenter.AddObserver(NSWindow.DidResizeNotification, delegate
            {
                // reestablish rect
                Helpers.SetPreviewSlider(this, true, webViewInfo);
            });
            // Same centring as the move dialog, but using the last stored state instead of the
            // first.
            Window.DidResize += delegate
            {
                // check if attached window
                if (NSApplication.SharedApplication.KeyWindow.ChildWindows.Length.Equals(0))
                {
                    // reposition this window
                    List<RectangleF> windows = Roaming.GetStates();
                    if (windows.Count > 0)
                    {
                        // ensure not off screen
                        RectangleF r = windows.Last();
                        CoreGraphics.CGRect? b = NSApplication.SharedApplication.KeyWindow.Frame;
                        float x = (float)((b.Value.X + (b.Value.Width / 2)) - (r.Size.Width / 2));
                        float y = (float)((b.Value.Y + (b.Value.Height / 2)) - (r.Size.Height / 2));
                        Window.SetFrame(new CoreGraphics.CGRect(x, y, r.Size.Width, r.Size.Height), true);
                    }
                }
            };
            mode.Selected(0);
            // The saved type is read back from user defaults, and StatementGridVM.Unload stores it
            // under the same key.
            type.Selected(Helpers.UserDefaults("statement-type").OptInt());
            grid.Changed += Grid_Changed;
            grid.SelectionChanged += Grid_SelectionChanged;
            grid.SegmentChanged += delegate
            {
                ReloadInfo();
            };

            // set mode titles
            Phrases_LanguageChanged();

            webViewInfo.Layer.CornerRadius = 2;
        }

        protected override void OnUnload()
        {
            // unregister toolbar group
            MainGroup = null;

            // unregister events
            Phrases.LanguageChanged -= Phrases_LanguageChanged;
        }

        public override void Refresh()
        {
            // establish user interface
            Statements_SetButtonStates();
        }

        private void RepositionFilterButtons()
        {
        }
        private void Phrases_LanguageChanged()
        {
            // language changed
            switch (type.Selected())
            {
                case 0: type.SetLabel(T("Statement"), 0); break;
                case 1: type.SetLabel(T("Report"), 1); break;
            }
            switch (mode.Selected())
            {
                case 0: mode.SetLabel(T("Analytical"), 0); break;
                case 1: mode.SetLabel(T("Research"), 1); break;
            }
            webViewInfo.Beep();
        }

        [Export("event:")]
        public void event_(NSString message)
        {
            char type = ((string)message)[0];

            switch (type)
            {
                case 'o':                // opened cell tooltip
                    break;
            }
        }

        [Export("copy:")]
        public void copy(NSObject sender)
        {
            // activate
            Grid.CopySelection(true);
        }

        [Export("keyDown:")]
        public new void keyDown(NSEvent theEvent)
        {
            try
            {
                // ensure correct window is visible (since table responds to keydown)
                if (window.StatementListController.Parent.NSView.SuperviewTag() == 2)
                {
                    // do not cascade
                    // send event and return
                    window.StatementListController.View.KeyDown(theEvent);
                    return;
                }

                // escape to abort
                if (theEvent.KeyCode == 53)
                {
                    // stop modal
                    NSApplication.SharedApplication.StopModal();

                    // cancel current request/changes
                    Grid.Select(null);
                }
            }
            catch { }
        }

        #endregion
    }

    public class StatementGridVM : GridVM<Statement>
    {
        public override void UpdateContent()
        {
            // ensure data
            if (Rpc.Data == null || Rpc.Data.Length == 0)
            {
                return;
            }

            // track received rows
            Dictionary<string, NSView> o = new Dictionary<string, NSView>();

            // re-establish rows
            for (int i = 2; i < Rpc.Data.Length; i += 3)
            {
                // track
                o[Rpc.Data[i]] = null;

                // known row exists?
                Statement y = Content.Where(t => t.ColumnId.Equals(Rpc.Data[i])).FirstOrDefault();
                // An existing row only has its label and expanded state refreshed; the other
                // fields stay as they are.
                if (y != null)
                {
                    // retrieve existing
                    y.Label = Rpc.Data[i + 1];
                    y.Expanded = Rpc.Data[i + 2].OptInt();
                    continue;
                }

                // create new
                Content.Add(new Statement { ColumnId = Rpc.Data[i], Label = Rpc.Data[i + 1], Expanded = Rpc.Data[i + 2].OptInt() });
            }

            // get defaulted
            int u = 0, l = 0;

            // < 0 because we want range to be selected if exactly at end of container
            if (Range.End.Value < 0 || Range.End.Value > Content.Count - 1)
            {
                // do not do range stats on invalid result rows
                Range.Begin = 0;
                Range.End = 0;
            }
            // When Begin plus one page reaches past the last row, u is capped at the last index;
            // otherwise u covers two pages from Begin. For example, with Begin 0, page size 50 and
            // 200 rows, l is 50 and u is 100. With 30 rows, u is 29.
            if ((l = Range.Begin.Value + Settings.ColdCachePageSize) > Content.Count - 1)
            {
                // set range max size - 1 will be minimum value (thus no need to process the row as they will be cleaned up)
                u = Content.Count - 1;
            }
            else
            {
                // exception is already correctly selected and 2u > n
                u = l + Settings.ColdCachePageSize;
            }

            // create array for unknown statements
            List<Statement> p = new List<Statement>();
            // The i >= 1 condition means row 0 is never gathered, and the loop does not run at all
            // when Range.Begin is 0. Only rows whose ColumnId did not come in this response go
            // into p.
            for (int i = Range.Begin.Value; i < u && i >= 1; i++)
            {
                // retrieve existing
                if (!o.ContainsKey(Content[i].ColumnId))
                {
                    // does not exist
                    p.Add(Content[i]);
                }
            }

            // get rows details
            List<Statement> reportList = instance.StatementsGrid.Grid.VM.Content;
            Statement s;
            for (int i = 0; i < p.Count; i++)
            {
                // Rows missing from this response copy their descriptive fields from the statement
                // grid's rows with the same ColumnId. Rows with no match there keep their current
                // values.
                if ((s = reportList.Where(t => t.ColumnId.Equals(p[i].ColumnId)).FirstOrDefault()) != null)
                {
                    p[i].TitleId = s.TitleId;
                    p[i].Title = s.Title;
                    p[i].Year = s.Year;
                    p[i].Week = s.Week;
                    p[i].Period = s.Period;
                    p[i].TerritoryId = s.TerritoryId;
                    p[i].Territory = s.Territory;
                    p[i].Distributor = s.Distributor;
                    p[i].Type = s.Type;
                }
            }
		}
        protected override void OnContextMenuRowAction(int tag)
        {
            // don't call base
        }

        public override void Reload()
        {
            // base method will call data and content update methods
            base.Reload();
        }
        public override void Unload()
        {
            // retain last knowledge
            Helpers.UserDefaults("statement-type", instance.StatementListController.type.Selected());

            // call base
            base.Unload();
        }
    }

    public class SaleGridVM : GridVM<Sale>
    {
        public override void UpdateContent()
        {
            // ensure data
            if (Rpc.Data == null || Rpc.Data.Length == 0)
            {
                return;
            }

            // track received rows
            Dictionary<string, NSView> o = new Dictionary<string, NSView>();

            // do not select sale unless explicitly told
            if (keyLos.Equals(Key.None))
            {
                Table.DeselectAll(null);
            }

            // re-establish rows
            for (int i = 2; i < Rpc.Data.Length; i += 19)
            {
                // track
                o[Rpc.Data[i + 0]] = null;

                // known row exists?
                Sale y = Content.Where(t => t.SaleId.Equals(Rpc.Data[i + 0])).FirstOrDefault();
                // Rows that already exist are updated in place rather than replaced, which keeps
                // the same object instances in Content. Rows never leave Content here, even when
                // they are absent from the response.
                if (y != null)
                {
                    // retrieve existing
                    y.SaleId = Rpc.Data[i + 0];
                    y.Title = Rpc.Data[i + 1];
                    y.TitleId = Rpc.Data[i + 2];
                    y.Authorised = Rpc.Data[i + 3];
                    y.Period = Rpc.Data[i + 4].OptInt();
                    y.Year = Rpc.Data[i + 5].OptInt();
                    y.Gross = Rpc.Data[i + 6].OptDecimal();
                    y.Currency = Rpc.Data[i + 7];
                    y.Territory = Rpc.Data[i + 8];
                    y.TerritoryId = Rpc.Data[i + 9];
                    y.Distributor = Rpc.Data[i + 10];
                    y.Label = Rpc.Data[i + 11];
                    y.Exchanged = Rpc.Data[i + 12].OptInt();
                    y.Note = Rpc.Data[i + 13].OptIntNull();
                    y.EventId = Rpc.Data[i + 14].OptInt();
                    y.EventName = Rpc.Data[i + 15];
                    y.Media = Rpc.Data[i + 16];
                    y.MediaId = Rpc.Data[i + 17];
                    y.Kind = Rpc.Data[i + 18];

                    // try
                    try
                    {
                        // The share fields sit at offsets 21 to 24, past the 19-field stride. A
                        // record read here runs into the next record's slots, and at the end of
                        // Data the index goes out of range. The catch leaves the four share fields
                        // unchanged for an existing row, but the same reads in the new-row
                        // initializer below have no catch.
                        y.ShareUser = Rpc.Data[i + 21];
                        y.ShareFee = Rpc.Data[i + 22].OptDecimal().ToValue();
                        y.Feeable = Rpc.Data[i + 23];
                        y.Shareable = Rpc.Data[i + 24];
                    }
                    catch { }
                    continue;
                }

                // create new
                Content.Add(
                    new Sale
                    {
                        SaleId = Rpc.Data[i + 0],
                        Title = Rpc.Data[i + 1],
                        TitleId = Rpc.Data[i + 2],
                        Authorised = Rpc.Data[i + 3],
                        Period = Rpc.Data[i + 4].OptInt(),
                        Year = Rpc.Data[i + 5].OptInt(),
                        Gross = Rpc.Data[i + 6].OptDecimal(),
                        Currency = Rpc.Data[i + 7],
                        Territory = Rpc.Data[i + 8],
                        TerritoryId = Rpc.Data[i + 9],
                        Distributor = Rpc.Data[i + 10],
                        Label = Rpc.Data[i + 11],
                        Exchanged = Rpc.Data[i + 12].OptInt(),
                        Note = Rpc.Data[i + 13].OptIntNull(),
                        EventId = Rpc.Data[i + 14].OptInt(),
                        EventName = Rpc.Data[i + 15],
                        Media = Rpc.Data[i + 16],
                        MediaId = Rpc.Data[i + 17],
                        Kind = Rpc.Data[i + 18],
                        ShareUser = Rpc.Data[i + 21],
                        ShareFee = Rpc.Data[i + 22].OptDecimal().ToValue(),
                        Feeable = Rpc.Data[i + 23],
                        Shareable = Rpc.Data[i + 24]
                    });
            }

            // get defaulted
            int u = 0, l = 0;
            // Unlike the statement grid, an End of 0 is also treated as invalid here, so a range
            // that ends on the first row is reset as well.
            if (Range.End.Value < 1 || Range.End.Value > Content.Count - 1)
            {
                // do not do range stats on invalid result rows
                Range.Begin = 0;
                Range.End = 0;
            }
            if ((l = Range.Begin.Value + Settings.ColdCachePageSize) > Content.Count - 1)
            {
                // set range max size - 1 will be minimum value (thus no need to process the row as they will be cleaned up)
                u = Content.Count - 1;
            }
            else
            {
                // exception is already correctly selected and 2u > n
                u = l + Settings.ColdCachePageSize;
            }
        }
        protected override void OnContextMenuRowAction(int tag)
        {
            switch ((AgFlexiContextActions)tag)
            {
                case AgFlexiContextActions.Select:

                    // open statement workflow
                    if (KeyboardState.IsOptAltPressed())
                    {
                        // to statements
                        Controllers.Sales_DirectToStatements(LastContextMenuEventRow);
                    }

                    // open claim workflow
                    else if (KeyboardState.IsControlPressed())
                    {
                        // add claim
                        Controllers.Claims_Add(LastContextMenuEventRow);
                    }

                    // for titles - select the row
                    else if (Status.Kind.Equals("title"))
                    {
                        // call generic handler
                        base.OnContextMenuRowAction(tag);
                    }
                    break;
            }
        }

        public override void Reload()
        {
            // base method will call data and content update methods
            base.Reload();
        }
        public override void Unload()
        {
            // retain last knowledge
            try
            {
                if (instance.SaleListController.assetType != null)
                {
                    Helpers.UserDefaults("sale-assetType", instance.SaleListController.assetType.Selected());
                }
            }
            catch { }
            try
            {
                if (instance.SaleListController.mode != null)
                {
                    Helpers.UserDefaults("sale-mode", instance.SaleListController.mode.Selected());
                }
            }
            catch { }
            try
            {
                if (instance.SaleListController.type != null)
                {
                    Helpers.UserDefaults("sale-type", instance.SaleListController.type.Selected());
                }
            }
            catch { }

            // call base
            base.Unload();
        }
    }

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

        private void Grid_Changed()
        {
            // reflect count of total rows under grid
            itemCount.StringValue = Plural(Grid.VM.Content.Count, Phrases.Sale);

            // refresh toolbars
            MainGroup.Refresh();
        }

        private void Grid_SelectionChanged()
        {
            // reload info window
            ReloadInfo();
        }
        #endregion

        #region Constructors

        protected override void OnAwakeFromNib()
        {
            // cold
            if (WebUtilities.ColdDbAccess)
            {
                webViewInfo.Beep();
                return;
            }
            NSNotificationCenter.DefaultCenter.AddObserver(NSWindow.DidExposeNotification, delegate
            {
                // trap error
                try
                {
                    // lazy
                    View.RemoveFromSuperview();
                    Contents.AddSubview(View);
                    // The frame is set the same way as in the statement list: SplitA when Count is
                    // 1, otherwise SplitB, with x = -1 to overlap the border and height taken from
                    // VisibleRect.
                    Contents.Frame = new CoreGraphics.CGRect(-1 /* adjust for border */, 0, new NSView(Count == 1 ? SplitA : SplitB).Frame.Width, VisibleRect.Size.Height);
					Contents.AutoresizingMask = NSViewResizingMask.HeightSizable;
					
					// set tag
					Contents.Tag = 1;
                }
                catch
                {
                }
            });

            // in case language changed
            Phrases.LanguageChanged += Phrases_LanguageChanged;
            Phrases_LanguageChanged();
            mode.Activated += delegate { mode.TintSegments(); Grid.Refresh(); };
            type.Activated += delegate { type.TintSegments(); Grid.Refresh(); };
            assetType.Activated += delegate { assetType.TintSegments(); Grid.Refresh(); };

            // set after phrases (must use phrases)
            grid.Changed += Grid_Changed;
            grid.SelectionChanged += Grid_SelectionChanged;
            grid.SegmentChanged += delegate
            {
                ReloadInfo();
            };
        }

        protected override void OnLoad()
        {
            // call base
            base.OnLoad();

            // establish view
            View.WantsLayer = true;
            View.Layer.BackgroundColor = Helpers.GetCGColor(Settings.BackgroundColor);

            // establish vm
            Grid.VM = new SaleGridVM
            {
                Table = Grid
            };

            // cold
            if (WebUtilities.ColdDbAccess)
            {
                return;
            }

            // rebuilding
            if (ServerState == ServerState.Rebuilding)
            {
                webViewInfo.Beep();
                return;
            }

            // complete load
            mode.Selected(0);
            // The saved selections come from the keys written in SaleGridVM.Unload.
            type.Selected(Helpers.UserDefaults("sale-type").OptInt());
            assetType.Selected(Helpers.UserDefaults("sale-assetType").OptInt());
            NSNotificationCenter.DefaultCenter.AddObserver(NSWindow.DidResizeNotification, delegate
            {
                Helpers.SetPreviewSlider(this, true, webViewInfo);
            });
            // Uses the last stored state, as the statement list does.
            Window.DidResize += delegate
            {
                // check if attached window
                if (NSApplication.SharedApplication.KeyWindow.ChildWindows.Length.Equals(0))
                {
                    // reposition this window
                    List<RectangleF> windows = Roaming.GetStates();
                    if (windows.Count > 0)
                    {
                        // ensure not off screen
                        RectangleF r = windows.Last();
                        CoreGraphics.CGRect? b = NSApplication.SharedApplication.KeyWindow.Frame;
                        float x = (float)((b.Value.X + (b.Value.Width / 2)) - (r.Size.Width / 2));
                        float y = (float)((b.Value.Y + (b.Value.Height / 2)) - (r.Size.Height / 2));
                        Window.SetFrame(new CoreGraphics.CGRect(x, y, r.Size.Width, r.Size.Height), true);
                    }
                }
            };

            // round info view
            webViewInfo.Layer.CornerRadius = 2;
        }

        protected override void OnUnload()
        {
            // unregister toolbar group
            MainGroup = null;

            // unregister events
            Phrases.LanguageChanged -= Phrases_LanguageChanged;
        }

        public override void Refresh()
        {
            // give chance to reload with forced invalidation
            ReloadPreview();
        }

        private void RepositionFilterButtons()
        {
        }

        private void Phrases_LanguageChanged()
        {
            // language changed
            switch (assetType.Selected())
            {
                // Asset type segments get empty labels.
                case 0: assetType.SetLabel("", 0); break;
                case 1: assetType.SetLabel("", 1); break;
            }
            switch (mode.Selected())
            {
                case 0: mode.SetLabel(T("Analytical"), 0); break;
                case 1: mode.SetLabel(T("Research"), 1); break;
            }
            switch (type.Selected())
            {
                case 0: type.SetLabel(T("Local"), 0); break;
                case 1: type.SetLabel(T("Estimated"), 1); break;
                case 2: type.SetLabel(T("International"), 2); break;
                case 3: type.SetLabel(T("Date paid"), 3); break;
            }
            webViewInfo.Beep();
        }

        [Export("event:")]
        public void event_(NSString message)
        {
            char type = ((string)message)[0];

            switch (type)
            {
				case 'o':                               // opened cell tooltip
                    break;
            }
        }

        [Export("copy:")]
        public void copy(NSObject sender)
        {
            // activate
            Grid.CopySelection(true);
        }

        [Export("keyDown:")]
        public new void keyDown(NSEvent theEvent)
        {
            try
            {
                // ensure correct window is visible (since table responds to keydown)
                if (window.SaleListController.Parent.NSView.SuperviewTag() == 2)
                {
                    // do not cascade
                    // send event and return
                    window.SaleListController.View.KeyDown(theEvent);
                    return;
                }

                // escape to abort
                if (theEvent.KeyCode == 53)
                {
                    // stop modal
                    NSApplication.SharedApplication.StopModal();

                    // cancel current request/changes
                    Grid.Select(null);
                }
            }
            catch { }
        }

        #endregion
    }
    public class TermGridVM : GridVM<Term>
    {
        public override void UpdateContent()
        {
		}
		public override void Reload()
        {
            // base method will call data and content update methods
            base.Reload();
        }

        protected override void OnContextMenuRowAction(int tag)
        {
            switch ((AgFlexiContextActions)tag)
            {
                case AgFlexiContextActions.Select:

                    // attempt different actions depending on type
                    switch (Status.Kind)
                    {
							// Statement rows also open the claim editor, keyed by the statement
							// offset and the current row id.
							case "statements":
						// call generic handler
						base.OnContextMenuRowAction(tag);

						// edit statement
						Controllers.Claims_Open(new string[] { KeyOffset.Statement, Status.Id }, false, null);
						break;

						case "sales":
						// call generic handler
						base.OnContextMenuRowAction(tag);
						break;

						case "categories":

						// call generic handler
						base.OnContextMenuRowAction(tag);

						// message user
						Log.Message(MessageKind.Information, true, Phrases.Notice23);
						break;
                    }
                    break;
            }
        }

        public override void Unload()
        {
            base.Unload();
        }
    }
}
