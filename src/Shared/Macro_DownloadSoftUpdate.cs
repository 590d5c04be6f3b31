/*
 * Downloads the program's update archive from the maker's download address into the Downloads
 * folder of the user profile, unzips it into a folder named after the program, and then reports
 * where it is. The work runs in the background via DoAsync; when there is no address, that is
 * reported and nothing is downloaded.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    public class Macro_DownloadSoftUpdate : Macro
    {
        /// <summary>
        /// The update is downloaded to, and unzipped in, the user's Downloads folder under the
        /// program's name.
        /// </summary>
        internal static string DownloadsPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        protected const string AppName = "EldaTro";

        public Macro_DownloadSoftUpdate() : base("DownloadSoftUpdate") { }

        public void Request()
        {
            this.DoAsync(async () =>
            {
                var webClient = new WebClient();
                // The maker's download service is the one the settings give; the beta channel as
                // Options.CheckForBetaDownloads says.
                string url = DM.MakerUrl(Env.Url_EldaTroDownloadsMac) + (App.CUR?.Options?.CheckForBetaDownloads == true ? "&Channel=beta" : "");
                if (string.IsNullOrEmpty (url)) {
                    ReportError("Macro_DownloadSoftUpdate: No URL for download.");
                    return;
                }

                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(DownloadsPath);
                var fz = new FastZip();
                fz.CreateEmptyDirectories = true;

                url += "&" + DateTime.Now.ToString ("yyyy-MM-dd-hh-mm-ss"); // Bust WebClient's cache.
                // A failed download leaves no empty archive behind; the failure is reported.
                try {
                    await webClient.DownloadFileTaskAsync(url, $@"{DownloadsPath}/{AppName}.zip").ConfigureAwait(false);
                } catch {
                    File.Delete($@"{DownloadsPath}/{AppName}.zip");
                    // The exception is thrown again after the partial archive is deleted, so the
                    // unzip and the report never run for a failed download.
                    throw;
                }
                // Existing files are overwritten without asking, no file or folder filter is
                // applied, and entry times are restored.
                fz.ExtractZip($@"{DownloadsPath}/{AppName}.zip", $@"{DownloadsPath}/{AppName}", FastZip.Overwrite.Always, null, null, null, true);

                // The report goes through BeginDo, because after ConfigureAwait(false) the work
                // may no longer be on the calling context.
                this.BeginDo(() => {
                    this.ReportAction($@"Download Complete: EldaTro has been downloaded to {DownloadsPath}/{AppName}. Please quit and install!{Environment.NewLine}Note: You might get errors if installing over an existing copy of EldaTro. Compare for an idea of how to safely upgrade.");
                });
            });
        }
    }
}
