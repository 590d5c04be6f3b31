using Foundation;
using AppKit;
using WebKit;

namespace EldaTro
{
    /// <summary>
    /// The Register name is what the nib and the Objective-C runtime use to instantiate this class,
    /// so it must stay in step with the interface file.
    /// </summary>
    [Register("BatchListController")]
    public class BatchListController : NSDMViewController
    {
        //--- Grid

        #region -= grid =-

        void Grid_Changed()
        {
        }

        void Grid_SelectionChanged()
        {
        }

        #endregion

        //--- Methods

        #region -= methods =-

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

        void RepositionFilterButtons()
        {
        }

        void ViewSelectorVM_Changed()
        {
        }

        void Phrases_LanguageChanged()
        {
        }

        /// <summary>
        /// The Export selector strings, not the C# method names, are what the responder chain and
        /// message senders call, so renaming the methods is harmless but changing a selector breaks
        /// the binding.
        /// </summary>
        [Export("event:")]
        public void event_(NSString message)
        {
        }

        [Export("copy:")]
        public void copy(NSObject sender)
        {
        }

        [Export("keyDown:")]
        public void keyDown(NSEvent theEvent)
        {
        }

        void ReleaseDesignerOutlets()
        {
        }

        #endregion

        //--- Properties

        #region -= properties =-

        [Outlet]
        NSDMTableView grid { get; set; }

        /// <summary>
        /// Outlet property names must match the connections in the nib, or loading leaves them
        /// null.
        /// </summary>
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
