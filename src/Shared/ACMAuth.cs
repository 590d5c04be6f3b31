using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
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
            // The statements site's sign-in mapping (Options.MapACMAUTH).
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => App.CUR.Options.MapACMAUTH;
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
        /// Drops the session cookie and the signed-in state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCookies() {
            SessionCookie = null;
            LoggedIn = false;
        }

        /// <summary>
        /// The session cookie ("name=value") the sign-in set; the statements site's requests carry it.
        /// </summary>
        public string SessionCookie { get; private set; }

        /// <summary>
        /// Signs in to the statements site with the account's ACM credentials (Admin.ACMCredentials)
        /// at {BaseUrl}/login and keeps the session cookie it sets; false when it refuses them.
        /// </summary>
        public async Task<bool> Login(CancellationToken cancellationToken = default) {
            ClearCookies();
            Credentials credentials = App.CUR.Admin.ACMCredentials;
            if (credentials == null || !credentials.ArePresent)
                return false;
            using var response = await AgencyHttp.PostForm(Client, BaseUrl.TrimEnd('/') + "/login", AgencyHttp.CredentialsForm(credentials), cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode || !response.Headers.TryGetValues("Set-Cookie", out var cookies))
                return false;
            SessionCookie = cookies.First().Split(';')[0];
            LoggedIn = true;
            return true;
        }

    }


}
