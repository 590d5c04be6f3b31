using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Web;

namespace EldaTro.Shared {
    /// <summary>
    /// Adobe Stock Core API access
    /// </summary>
    public partial class ACM : Singleton<ACM> {

        /// <summary>
        /// Max output data size (doubled just to be safe)
        /// </summary>
        private const long MaxContentBufferSize = 256_000_000;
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
        public string BaseUrl {
            // The statements site's mapping (Options.MapACM).
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => App.CUR.Options.MapACM.TrimEnd('/') + "/";
        }

        /// <summary>
        /// Logs into the API
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ACM() {
            Client = new HttpClient() {
                BaseAddress = new Uri(BaseUrl)
            };
            Client.DefaultRequestHeaders.Add("Accept-Charset", Encoding.UTF8.WebName);
            // ImageLocale is declared in another partial part of ACM. The header value constructor
            // throws if it is null or empty.
            Client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(ImageLocale));
            // Reads over 256,000,000 bytes throw.
            Client.MaxResponseContentBufferSize = MaxContentBufferSize;
        }

    }
}
