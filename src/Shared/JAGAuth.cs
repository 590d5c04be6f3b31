using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Serialization;
using System.Threading;
using System.Web;

namespace EldaTro.Shared {
    /// <summary>
    /// Shared instance through Singleton&lt;JAGAuth&gt;; its BaseUrl_Auth reads JAG's BaseSiteUrl.
    /// </summary>
    public class JAGAuth : Singleton<JAGAuth> {

        /// <summary>
        /// Max output data size (doubled just to be safe)
        /// </summary>
        private const long MaxContentBufferSize = 256_000;

        /// <summary>
        /// Associated HTTP client
        /// </summary>
        private HttpClient Client;

        /// <summary>
        /// OAuth token from the server
        /// </summary>
        public JAG_AuthToken Token;

        /// <summary>
        /// Authentication base URL
        /// </summary>
        public string BaseUrl_Auth {
            // Throws if JAG.BaseSiteUrl has not been set.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Singleton<JAG>.Singleton.BaseSiteUrl.TrimEnd('/');
        }

        /// <summary>
        /// Logs into the API
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JAGAuth() {
            // A five-minute timeout and a 256,000-byte response buffer cap apply to every call on
            // this client.
            Client = new HttpClient() {
                Timeout = TimeSpan.FromMinutes(5)
            };
            Client.DefaultRequestHeaders.Add("Accept-Charset", Encoding.UTF8.WebName);
            Client.MaxResponseContentBufferSize = MaxContentBufferSize;
            // Starts with an empty token object rather than null, so Token is never null after
            // construction.
            InvalidateAuthToken();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InvalidateAuthToken() {
            // Replaces rather than clears the token, so references held elsewhere keep the old
            // object.
            Token = new JAG_AuthToken();
        }

    }

}
