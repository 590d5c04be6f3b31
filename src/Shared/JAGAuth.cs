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

        /// <summary>
        /// The token for JAG's API key and secret (client-credentials grant at
        /// {BaseUrl_Auth}/oauth/token), the one held while it is valid. When the service refuses,
        /// the token is emptied, so its Token is null and no request goes out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async System.Threading.Tasks.Task<JAG_AuthToken> Login(CancellationToken cancellationToken) {
            if (Token?.Token != null)
                return Token;
            var jag = Singleton<JAG>.Singleton;
            var form = new System.Collections.Generic.Dictionary<string, string> { ["grant_type"] = "client_credentials", ["client_id"] = jag.MKey ?? "", ["client_secret"] = jag.MSec ?? "" };
            try {
                using var response = await AgencyHttp.PostForm(Client, BaseUrl_Auth + "/oauth/token", form, cancellationToken).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) {
                    InvalidateAuthToken();
                    return Token;
                }
                Token = Singleton<PS>.Singleton.Decode<JAG_AuthToken>(await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false)) ?? new JAG_AuthToken();
            } catch (HttpRequestException) {
                InvalidateAuthToken();
            }
            return Token;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InvalidateAuthToken() {
            // Replaces rather than clears the token, so references held elsewhere keep the old
            // object.
            Token = new JAG_AuthToken();
        }

    }

}
