using EldaTro.Backend;
using EldaTro.UI;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Net;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    public class Macro_DownloadSoftUpdate : Macro
    {
        public void Request()
        {
            this.DoAsync(async () =>
            {
                var webClient = new WebClient();
                string url = App.Model.Config.Get("UpdateDownloadUrl_File_macOS");
                if (string.IsNullOrEmpty (url)) {
                    Log.WriteError("Macro_DownloadSoftUpdate", "No URL for download.");
                    return;
                }

                var fz = new FastZip();
                fz.CreateEmptyDirectories = true;

                url += "?" + DateTime.Now.ToString ("yyyy-MM-dd-hh-mm-ss"); // Bust WebClient's cache.
                await webClient.DownloadFileTaskAsync(url, $@"{App.DownloadsPath}/{Shared.AppName}.zip").ConfigureAwait(false);
                fz.ExtractZip($@"{App.DownloadsPath}/{Shared.AppName}.zip", $@"{App.DownloadsPath}/{Shared.AppName}", FastZip.Overwrite.Always, null, null, null, true);

                this.BeginDo(() => {
                    new Popup("Download Complete", $@"EldaTro has been downloaded to {App.DownloadsPath}/{Shared.AppName}. Please quit and install!{Environment.NewLine}Note: You might get errors if installing over an existing copy of EldaTro. Compare for an idea of how to safely upgrade.").EnqueueAndShow(buttons: Popup.OKButton);
                });
            }, "DownloadSoftUpdate");
        }
    }
}
