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

        /// <summary>The grid that lists the catalogue's briefs.</summary>
        public BriefGridVM Grid => GridVM;

        #region Event Handlers

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Grid_Changed()
        {
            itemCount.StringValue = GridVM.ItemCount.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Grid_SelectionChanged()
        {
            PreviewVM.SelectionChanged(GridVM.SelectedItemList);
        }

        /// <summary>Runs a grid command on the selected briefs.</summary>
        public void Exec(BriefGridCommand command, string param = "") => BriefGrid.CommandExec(command, GridVM.SelectedItemList, param, GridVM);
        #endregion

        #region Event Functionspace

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAwakeFromNib()
        {
            GridVM = new BriefGridVM(grid, GetFilterData);
            GridVM.SelectionChanged += Grid_SelectionChanged;
            grid.Menu = CommandMenu(BriefGrid.ContextMenu, command => Exec((BriefGridCommand)command));
            PreviewVM = new BriefPreviewVM { webBrowser_Info = new WebBrowserVM(webViewInfo), webBrowser_Charts = new WebBrowserVM(webViewStats), previewSelector = new TabContainerVM(previewSelector), slider = new SliderVM(previewSlider), modeSegments = new SegmentsSingleVM<object>(mode) };
            Preview = new PreviewPane<Brief>(PreviewVM);
            type.Activated += (sender, e) => Filter_Changed(type, ref App.CUR.Options.BriefListTypeFlags);
            mediaType.Activated += (sender, e) => Filter_Changed(mediaType, ref App.CUR.Options.BriefListMediaTypeFlags);
        }

        /// <summary>A filter segment switched: segment i stands for flag 1 &lt;&lt; i.</summary>
        void Filter_Changed(NSSegmentedControl segments, ref int flags)
        {
            for (int i = 0; i < segments.SegmentCount; i++)
                flags = segments.IsSelectedForSegment(i) ? flags | (1 << i) : flags & ~(1 << i);
            Refresh();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad()
        {
            PreviewVM.Load();
            PreviewVM.OnActivate();
            App.CUR.Briefs.CollectionChanged += Briefs_CollectionChanged;
            Refresh();
        }

        void Briefs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => BeginInvokeOnMainThread(Refresh);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnUnload()
        {
            App.CUR.Briefs.CollectionChanged -= Briefs_CollectionChanged;
            PreviewVM.OnDeactivate();
            PreviewVM.Unload();
            GridVM.Unload();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Refresh()
        {
            GridVM.Reload();
            Grid_Changed();
        }

        [Export("event:")]
        public void event_(NSString message)
        {
            if (Enum.TryParse(message?.ToString(), out BriefGridCommand command))
                Exec(command);
        }
        #endregion
    }
}
