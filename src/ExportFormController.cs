using System;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;
using LocalShared;
using Source;

namespace EldaTro
{
    public partial class ExportFormController : NSWindowController
    {
        #region Public Methods

        #region Customs

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Export_Activated(object s, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ShowWindow(NSObject sender)
        {
            base.ShowWindow(sender);
        }
        #endregion

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            // Screen.TransferTo is called with the OK button before anything else touches the
            // outlets.
            Screen.TransferTo(ok);

            // Formats are appended in the order XML, JSON, HTML, CSV, so popup indexes 0 to 3
            // follow that order.
            format.AddItem(Source.Export.Phrases.XML);
            format.AddItem(Source.Export.Phrases.JSON);
            format.AddItem(Source.Export.Phrases.HTML);
            format.AddItem(Source.Export.Phrases.CSV);
            // Without a desktop folder there is nowhere to write, so OK stays disabled until the
            // window is reloaded.
            if (Folders.Desktop == null)
            {
                ok.Enabled = false;
            }
            else
            {
                ok.Enabled = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateExportOptions()
        {
        }
    }
}
