using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    /// <summary>
    /// Command group for the ACM area.
    /// </summary>
    public static class ACMCmd
    {
        /// <summary>
        /// The statement periods and contracts the signed-in account can download.
        /// </summary>
        public static Task<ACM_StatementPeriod> GetStatementPeriods(System.Threading.CancellationToken cancellationToken = default) =>
            Get<ACM_StatementPeriod>("statements/periods", cancellationToken);

        /// <summary>
        /// The royalty statement (TSV text in Body) of one period and contract.
        /// </summary>
        public static Task<ACM_RawResponseBody> DownloadStatement(ACM_StatementPeriodEntry period, ACM_StatementContractEntry contract, System.Threading.CancellationToken cancellationToken = default) =>
            Get<ACM_RawResponseBody>("statements/download?period=" + System.Uri.EscapeDataString(period.Value) + "&contract=" + System.Uri.EscapeDataString(contract.ContractID), cancellationToken);

        /// <summary>
        /// A GET on the statements site with the session of ACMAuth's sign-in (its cookie's value as a Session authorisation) (signing in first
        /// when there is none); a refused request gives a reply whose Status says so.
        /// </summary>
        static async Task<T> Get<T>(string uri, System.Threading.CancellationToken cancellationToken) where T : ACM_Response, new()
        {
            if (!ACMAuth.Singleton.LoggedIn && !await ACMAuth.Singleton.Login(cancellationToken).ConfigureAwait(false))
                return new T { Status = "refused" };
            // The address follows the mapping of the account open now (the client's BaseAddress is the first one's).
            using var request = new HttpRequestMessage(HttpMethod.Get, ACM.Singleton.BaseUrl + uri);
            // The session goes as the site's session authorisation: the cookie's value.
            request.Headers.TryAddWithoutValidation("Authorization", "Session " + ACMAuth.Singleton.SessionCookie.Split('=', 2).Last());
            using var response = await ACM.Singleton.Client.SendAsync(request, cancellationToken).ConfigureAwait(false);
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                ACMAuth.Singleton.ClearCookies();
            if (!response.IsSuccessStatusCode)
                return new T { Status = ((int)response.StatusCode).ToString() };
            return Singleton<PS>.Singleton.Decode<T>(await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false));
        }
    }
}
