using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;

namespace EldaTro.Shared {
    /// <summary>
    /// Adobe Stock Core API authentication client
    /// </summary>
    public class ACMAuth : Singleton<ACMAuth> {

        /// <summary>
        /// Max output data size (doubled just to be safe)
        /// </summary>
        private const long MaxContentBufferSize = 256_000;

        /// <summary>
        /// Are we logged in?
        /// </summary>
        private bool loggedIn;

        /// <summary>
        /// Associated HTTP client
        /// </summary>
        private HttpClient Client;

        /// <summary>
        /// Only this class and derived types can change the login flag.
        /// </summary>
        public bool LoggedIn {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => loggedIn;
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set => loggedIn = value;
        }

        /// <summary>
        /// Authentication base URL
        /// </summary>
        public string BaseUrl {
            // Reads ACM.Singleton, so using it constructs ACM.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => ACM.Singleton.BaseUrl;
        }

        /// <summary>
        /// Logs into the API
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ACMAuth() {
            // No BaseAddress is set, so requests on this client need absolute URIs.
            Client = new HttpClient();
            Client.DefaultRequestHeaders.Add("Accept-Charset", Encoding.UTF8.WebName);
            Client.MaxResponseContentBufferSize = MaxContentBufferSize;
            // Starts logged out.
            LoggedIn = false;
        }

        /// <summary>
        /// Empty body; calling it has no effect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCookies() {
        }

    }


}
