using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// Single shared client, so every caller goes through one HttpClient.
	/// </summary>
	public class IST : Singleton<IST>
	{
		/// <summary>
		/// Response buffer cap in bytes, 1,000,000.
		/// </summary>
		private const long MaxContentBufferSize = 1000000L;
		private HttpClient Client;

		private string BaseUrl
		{
			get
			{
				return App.CUR.Options.MapIST;
			}
		}

		public IST()
		{
			Client = new HttpClient { MaxResponseContentBufferSize = MaxContentBufferSize };
		}

		/// <summary>
		/// Checks the account's iStock credentials (Admin.ISTOCKCredentials) with the site's
		/// sign-in ({BaseUrl}/signin): true when the site accepts them.
		/// </summary>
		public static async Task<bool> DoCheckCreds(CancellationToken cancellationToken = default)
		{
			// The token held for the account's former credentials goes, as GTY.DoCheckCreds drops Getty's.
			GTYAuth.Default.InvalidateAuthToken(GTYKey.ISTOCK);
			Credentials credentials = App.CUR.Admin.ISTOCKCredentials;
			if (credentials == null || !credentials.ArePresent)
				return false;
			try
			{
				using var response = await AgencyHttp.PostForm(Default.Client, Default.BaseUrl.TrimEnd('/') + "/signin", AgencyHttp.CredentialsForm(credentials), cancellationToken).ConfigureAwait(false);
				return response.IsSuccessStatusCode;
			}
			catch (HttpRequestException)
			{
				return false;
			}
		}
	}
}
