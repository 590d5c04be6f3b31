using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace EldaTro.Shared {
    /// <summary>
    /// Shared instance through Singleton&lt;JAG&gt;. The constructor makes the Client and takes
    /// BaseSiteUrl from the setting ELDATRO_SERVICES_URL (its "jag" path).
    /// </summary>
    public class JAG : Singleton<JAG> {
        /// <summary>
        /// Max output data size (doubled just to be safe)
        /// </summary>
        private const long MaxContentBufferSize = 2_000_000;

        /// <summary>
        /// The Adobe Stock API key
        /// </summary>
        public string MKey;

        /// <summary>
        /// The Adobe Stock API secret
        /// </summary>
        public string MSec;

        /// <summary>
        /// The Adobe Stock API URL
        /// </summary>
        public string BaseSiteUrl;

        /// <summary>
        /// Associated HTTP client
        /// </summary>
        private HttpClient Client;

        /// <summary>
        /// API base URL
        /// </summary>
        public string BaseAPIUrl {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => $"{BaseSiteUrl.TrimEnd('/')}/api/v2";
        }

        /// <summary>
        /// Claims a window lock to prevent being relaxed
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JAG() {
            // The WindowLag setter has an empty body, so this assignment has no effect on state.
            WindowLag = true;
            Client = new HttpClient() { MaxResponseContentBufferSize = MaxContentBufferSize };
            BaseSiteUrl = ServiceMappings.Root + "jag";
        }

        /// <summary>
        /// Toggles window lag
        /// </summary>
        private bool WindowLag {
            // Setter body is empty; the assignments in the constructor and in SendAPIRequest
            // change nothing.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        /// <summary>
        /// Request Seller Data
        /// </summary>
        private class Data {

            /// <summary>
            /// Backing fields are write-only through the F1 to F17 setters; no getter reads them
            /// back.
            /// </summary>
            private string f1;
            private long? f2;
            private string f3;
            private string f4;
            private string f5;
            private string f6;
            private string f7;
            private long? f8;
            private string f9;
            private string f10;
            private string f11;
            private string f12;
            private string f13;
            private int? f14;
            private string f15;
            private string f16;
            private string f17;

            /// <summary>
            /// File format type
            /// </summary>
            public string F1 { [MethodImpl(MethodImplOptions.NoInlining)] set => f1 = value; }

            /// <summary>
            /// Comp ID
            /// </summary>
            public long? F2 { [MethodImpl(MethodImplOptions.NoInlining)] set => f2 = value; }

            /// <summary>
            /// Creator name
            /// </summary>
            public string F3 { [MethodImpl(MethodImplOptions.NoInlining)] set => f3 = value; }

            /// <summary>
            /// Seller name
            /// </summary>
            public string F4 { [MethodImpl(MethodImplOptions.NoInlining)] set => f4 = value; }

            /// <summary>
            /// Title name
            /// </summary>
            public string F5 { [MethodImpl(MethodImplOptions.NoInlining)] set => f5 = value; }

            /// <summary>
            /// Keyword list
            /// </summary>
            public string F6 { [MethodImpl(MethodImplOptions.NoInlining)] set => f6 = value; }

            /// <summary>
            /// Porpoise (?)
            /// </summary>
            public string F7 { [MethodImpl(MethodImplOptions.NoInlining)] set => f7 = value; }

            /// <summary>
            /// Asset ID
            /// </summary>
            public long? F8 { [MethodImpl(MethodImplOptions.NoInlining)] set => f8 = value; }

            /// <summary>
            /// Thumbnail URL
            /// </summary>
            public string F9 { [MethodImpl(MethodImplOptions.NoInlining)] set => f9 = value; }

            /// <summary>
            /// Creator thumbnail URL
            /// </summary>
            public string F10 { [MethodImpl(MethodImplOptions.NoInlining)] set => f10 = value; }

            /// <summary>
            /// 16:9 thumbnail URL
            /// </summary>
            public string F11 { [MethodImpl(MethodImplOptions.NoInlining)] set => f11 = value; }

            /// <summary>
            /// Creator profile URL
            /// </summary>
            public string F12 { [MethodImpl(MethodImplOptions.NoInlining)] set => f12 = value; }

            /// <summary>
            /// Copyright owner name
            /// </summary>
            public string F13 { [MethodImpl(MethodImplOptions.NoInlining)] set => f13 = value; }

            /// <summary>
            /// Porpoise (?)
            /// </summary>
            public int? F14 { [MethodImpl(MethodImplOptions.NoInlining)] set => f14 = value; }

            /// <summary>
            /// Porpoise (?)
            /// </summary>
            public string F15 { [MethodImpl(MethodImplOptions.NoInlining)] set => f15 = value; }

            /// <summary>
            /// Porpoise (?)
            /// </summary>
            public string F16 { [MethodImpl(MethodImplOptions.NoInlining)] set => f16 = value; }

            /// <summary>
            /// Porpoise (?)
            /// </summary>
            public string F17 { [MethodImpl(MethodImplOptions.NoInlining)] set => f17 = value; }

        }

        /// <summary>
        /// Host information for search results
        /// </summary>
        private class DataHost {

            /// <summary>
            /// Write-only fields; C840013 stores into osBuild.
            /// </summary>
            private Version softVersion;
            private string username;
            private string osBuild;

            /// <summary>
            /// Software version
            /// </summary>
            public Version SoftVersion { [MethodImpl(MethodImplOptions.NoInlining)] set => softVersion = value; }

            /// <summary>
            /// User name
            /// </summary>
            public string Username { [MethodImpl(MethodImplOptions.NoInlining)] set => username = value; }

            /// <summary>
            /// OS build
            /// </summary>
            public string C840013 { [MethodImpl(MethodImplOptions.NoInlining)] set => osBuild = value; }

        }

        /// <summary>
        /// Sends an API request. It's asynchronous.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="method"></param>
        /// <param name="uri"></param>
        /// <param name="content"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<T> Send<T>(HttpMethod method, string uri, string content, CancellationToken cancellationToken, int logEventID) where T : IAPI_Response {
            // Throws NullReferenceException before any request is sent if content is null.
            DebugLog.IfMac($"Text was sent to the server for event ID#{logEventID}. \n Text = { content.ToString()}");
            // Every failure in the request path comes back as an empty HttpResponseMessage rather
            // than an exception, so the status check below is the only error signal.
            var response = await SendAPIRequest(method, uri, content, cancellationToken).ConfigureAwait(false);
            // The empty reply from a failed send or login carries a non-success status, so it
            // fails this check and is not decoded.
            if (response.IsSuccessStatusCode) {
                var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var result = Singleton<PS>.Singleton.Decode<T>(text);
                return result;
            } else {
                // The cast throws InvalidCastException unless T is JAG_ESP_Response or a type it
                // converts to.
                return (T)(IAPI_Response)new JAG_ESP_Response {
                    Status = "cancelled"
                };
            }
        }

        /// <summary>
        /// Asynchronous request helper
        /// </summary>
        /// <param name="method"></param>
        /// <param name="uri"></param>
        /// <param name="content"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<HttpResponseMessage> SendAPIRequest(HttpMethod method, string uri, string content, CancellationToken cancellationToken) {
            // Login runs before every request; only a non-null token lets the request go out.
            var authResponse = await JAGAuth.Singleton.Login(cancellationToken).ConfigureAwait(false);
            if (authResponse != null && authResponse.Token != null) {
                var request = await CreateRequest(method, uri, content, cancellationToken).ConfigureAwait(false);
                try {
                    var response = await Client.SendAsync(request, cancellationToken).ConfigureAwait(false);
                    return response;
                } catch (Exception) {
                    return new HttpResponseMessage(HttpStatusCode.ServiceUnavailable);
                } finally {
                    // Runs on both the success and the exception path.
                    WindowLag = false;
                }
            }
            WindowLag = false;
            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
        }

        /// <summary>
        /// API request (async) helper
        /// </summary>
        /// <param name="method"></param>
        /// <param name="uri"></param>
        /// <param name="content"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private async Task<HttpRequestMessage> CreateRequest(HttpMethod method, string uri, string content, CancellationToken cancellationToken) {
            // Reference comparison against the shared HttpMethod.Get instance.
            if (method == HttpMethod.Get) {
                // Content is appended only when it is non-empty, so "" sends no query. It is
                // added without URL encoding.
                if (content.Length > 0) {
                    uri = uri + "?compID=" + content;
                }
                // Adds a slash only when uri lacks one, so "items" and "/items" both give
                // ".../api/v2/items".
                var request = new HttpRequestMessage(method, $"{BaseAPIUrl.TrimEnd('/')}{(uri.StartsWith("/") ? "" : "/")}{uri}");
                request.Headers.Add("x-api-key", MKey);
                return request;
            } else {
                // Non-GET bodies go as UTF-8 StringContent, which defaults to text/plain rather
                // than JSON.
                var request = new HttpRequestMessage(method, $"{BaseAPIUrl.TrimEnd('/')}{(uri.StartsWith("/") ? "" : "/")}{uri}") {
                    Content = new StringContent(content, Encoding.UTF8)
                };
                request.Headers.Add("x-api-key", MKey);
                return request;
            }
        }

    }

}
