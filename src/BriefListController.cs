/*
 * Lists the catalogue's briefs in a grid with a preview pane and two filter bars, and keeps them
 * current. The grid, preview and filters are built when the nib wakes, so this must happen before
 * OnLoad, which uses the preview. OnLoad subscribes to brief collection, preference and thumbnail
 * events, and OnUnload removes those same handlers. Every one of those events ends in Refresh,
 * which reloads the grid and updates the item count. Selection changes feed the preview, and
 * commands from the context menu or from event: messages run on the selected briefs.
 */
using AppKit;
using Foundation;
using EldaTro.Shared;
using System;
using System.Runtime.CompilerServices;

namespace EldaTro
{
    public partial class BriefListController : NSDMViewController
    {
        BriefGridVM GridVM;
        BriefPreviewVM PreviewVM;
        BriefListTypeVM TypeVM;
        BriefListMediaTypeVM MediaTypeVM;

        /// <summary>The brief type filter (creative, custom content).</summary>
        public BriefListTypeVM Type => TypeVM;
        /// <summary>The media type filter (still, video, illustration).</summary>
        public BriefListMediaTypeVM MediaType => MediaTypeVM;

        /// <summary>The grid that lists the catalogue's briefs.</summary>
        public BriefGridVM Grid => GridVM;

        #region Event Handlers

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Grid_Changed()
        {
            // Shows the number of rows the grid holds after filtering, as a plain number.
            itemCount.StringValue = GridVM.ItemCount.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Grid_SelectionChanged()
        {
            // The preview gets the whole selection list, because the grid allows several briefs to
            // be selected.
            PreviewVM.SelectionChanged(GridVM.SelectedItemList);
        }

        /// <summary>Runs a grid command on the selected briefs.</summary>
        public void Exec(BriefGridCommand command, string param = "") => BriefGrid.CommandExec(command, GridVM.SelectedItemList, param, GridVM);
        #endregion

        #region Event Functionspace

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAwakeFromNib()
        {
            // GetFilterData lets the grid match the search words, and the grid fills itself once
            // inside its constructor.
            GridVM = new BriefGridVM(grid, GetFilterData);
            GridVM.SelectionChanged += Grid_SelectionChanged;
            // Each context menu item is cast back to BriefGridCommand and run through Exec with an
            // empty parameter, so it acts on the current selection.
            grid.Menu = CommandMenu(BriefGrid.ContextMenu, command => Exec((BriefGridCommand)command));
            PreviewVM = new BriefPreviewVM { webBrowser_Info = new WebBrowserVM(webViewInfo), webBrowser_Charts = new WebBrowserVM(webViewStats), previewSelector = new TabContainerVM(previewSelector), slider = new SliderVM(previewSlider), modeSegments = new SegmentsSingleVM<object>(mode) };
            Preview = new PreviewPane<Brief>(PreviewVM);
            // The filters follow the preferences and set them; each VM hooks itself up once.
            TypeVM = new BriefListTypeVM { type = new SegmentsMultiVM(type) };
            MediaTypeVM = new BriefListMediaTypeVM { type = new SegmentsMultiVM(mediaType) };
            // Each filter is loaded, localized and then shown, in that order; dynamic binds these
            // calls to each view model's own methods at run time.
            foreach (dynamic filter in new VM[] { TypeVM, MediaTypeVM })
            {
                filter.Load();
                filter.Localize();
                filter.ModelToView();
            }
        }

        /// <summary>
        /// Any preference change reloads the whole grid on the thread that raised the change.
        /// </summary>
        void Prefs_PropertyChanged(object sender, PropertyChangedEventArgs e) => Refresh();

        /// <summary>A brief's thumbnail arrived: the grid's thumbnail column shows it.</summary>
        void Thumbs_Changed() => BeginInvokeOnMainThread(Refresh);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad()
        {
            // The preview is loaded before it is activated, and OnUnload undoes these two steps in
            // reverse order.
            PreviewVM.Load();
            PreviewVM.OnActivate();
            App.CUR.Briefs.CollectionChanged += Briefs_CollectionChanged;
            Ctx.Prefs.PropertyChanged += Prefs_PropertyChanged;
            Macros.DownloadBriefThumbs.ThumbsChanged += Thumbs_Changed;
            // The first Refresh fills the grid and the count as soon as the view loads.
            Refresh();
        }

        /// <summary>
        /// The collection can change off the main thread, so Refresh is queued onto the main thread
        /// rather than run in place.
        /// </summary>
        void Briefs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => BeginInvokeOnMainThread(Refresh);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnUnload()
        {
            // Removes the same method-group handlers that OnLoad added, so the grid gets no
            // refreshes after unload.
            App.CUR.Briefs.CollectionChanged -= Briefs_CollectionChanged;
            Ctx.Prefs.PropertyChanged -= Prefs_PropertyChanged;
            Macros.DownloadBriefThumbs.ThumbsChanged -= Thumbs_Changed;
            PreviewVM.OnDeactivate();
            PreviewVM.Unload();
            GridVM.Unload();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Refresh()
        {
            // The grid is reloaded first so that the count below reflects the newly filtered list.
            GridVM.Reload();
            Grid_Changed();
        }

        [Export("event:")]
        public void event_(NSString message)
        {
            // The text must parse as a BriefGridCommand name, or as a number that Enum.TryParse
            // accepts; null or unknown text runs nothing.
            if (Enum.TryParse(message?.ToString(), out BriefGridCommand command))
                Exec(command);
        }
        #endregion
    }
}
