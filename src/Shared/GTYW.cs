using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Web;

namespace EldaTro.Shared {
    /// <summary>
    /// GTYW API access
    /// </summary>
    public class GTYW : Singleton<GTYW> {
        /// <summary>
        /// Max output data size (doubled just to be safe)
        /// </summary>
        private const long MaxContentBufferSize = 32_000_000;
        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        protected const string CultureCookieDomain = ".gettyimages.com";

        /// <summary>
        /// API client
        /// </summary>
        public HttpClient Client;

        /// <summary>
        /// API base URL
        /// </summary>
        public string BaseUrl { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Logs into the API
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GTYW() {
            // The agency site's mapping (Options.MapGTYW); BaseAddress allows relative request URIs on Client.
            BaseUrl = App.CUR.Options.MapGTYW.TrimEnd('/') + "/";
            Client = new HttpClient() {
                BaseAddress = new Uri(BaseUrl)
            };
            Client.DefaultRequestHeaders.Add("Accept-Charset", Encoding.UTF8.WebName);
            // Reads ACM.Singleton, so the first GTYW access also constructs ACM. The
            // StringWithQualityHeaderValue constructor throws if ImageLocale is null or empty.
            Client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(ACM.Singleton.ImageLocale));
            // Replies over 32,000,000 bytes make buffered reads throw.
            Client.MaxResponseContentBufferSize = MaxContentBufferSize;
        }

    }

}
