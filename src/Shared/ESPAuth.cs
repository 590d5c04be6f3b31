using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    public class ESPAuth : Singleton<ESPAuth>
    {
        public ESP_AuthToken AuthToken = null;
        /// <summary>
        /// Static, so one semaphore is shared by every ESPAuth instance.
        /// </summary>
        private static SemaphoreSlim loginSemaphore = null;

        protected string LoginSessionId = null;

        /// <summary>
        /// True while a token that has not expired is held.
        /// </summary>
        public bool IsLoggedIn { get { return AuthToken?.Token != null; } }

        public ESPAuth() {}

        /// <summary>
        /// Drops the token the service no longer takes, and the stored login with it.
        /// </summary>
        public void InvalidateAuthToken()
        {
            AuthToken = null;
            App.CUR?.Admin?.ESPLoginData?.Invalidate();
            App.CUR?.Admin?.TriggerCredentialsChanged();
        }

        /// <summary>
        /// The sign-in address of the service (its auth mapping).
        /// </summary>
        static string AuthUrl(string path) => (App.CUR.Options.MapESPAUTH ?? "").TrimEnd('/') + "/" + path;

        /// <summary>
        /// Opens a sign-in session: the service answers the address of the login window, where the
        /// user gives the user name and password.
        /// </summary>
        public async Task<string> StartLoginAsync(CancellationToken cancellationToken)
        {
            var (_, session) = await Steward.Post<ESP_LoginSession>(AuthUrl("sessions"), new { }, cancellationToken).ConfigureAwait(false);
            LoginSessionId = session?.session_id;
            return session?.login_url;
        }

        /// <summary>
        /// Asks whether the login window's session was signed in: true with the token kept, false
        /// while the user has not answered. A refused sign-in throws with the service's error.
        /// </summary>
        public async Task<bool> PollLoginAsync(CancellationToken cancellationToken)
        {
            if (LoginSessionId == null)
                return false;
            var (status, token) = await Steward.Post<ESP_AuthToken>(AuthUrl("sessions/" + LoginSessionId + "/token"), new { }, cancellationToken).ConfigureAwait(false);
            if (status != System.Net.HttpStatusCode.OK || token?.Token == null)
                return false;
            LoginSessionId = null;
            Keep(token);
            return true;
        }

        /// <summary>
        /// The token of the signed-in user; an expired one is refreshed with the stored refresh
        /// token first. Null when nobody is signed in.
        /// </summary>
        public async Task<string> GetTokenAsync(CancellationToken cancellationToken)
        {
            if (AuthToken?.Token != null)
                return AuthToken.Token;
            LoginData login = App.CUR?.Admin?.ESPLoginData;
            if (login == null || !login.AuthRefreshIsPossible || string.IsNullOrEmpty(login.AuthHandle))
                return null;
            loginSemaphore ??= new SemaphoreSlim(1, 1);
            await loginSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                if (AuthToken?.Token == null)
                    await RefreshAsync(login.AuthHandle, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                loginSemaphore.Release();
            }
            return AuthToken?.Token;
        }

        /// <summary>
        /// Trades the refresh token for a new token.
        /// </summary>
        public async Task RefreshAsync(string refreshToken, CancellationToken cancellationToken)
        {
            var (_, token) = await Steward.Post<ESP_AuthToken>(AuthUrl("token"), new { grant_type = "refresh_token", refresh_token = refreshToken }, cancellationToken).ConfigureAwait(false);
            Keep(token);
        }

        /// <summary>
        /// Holds the token and stores it in the account's login data.
        /// </summary>
        void Keep(ESP_AuthToken token)
        {
            AuthToken = token;
            App.CUR?.Admin?.ESPLoginData?.SetAndReportChange(token.Token, token.RefreshToken);
        }
    }
}
