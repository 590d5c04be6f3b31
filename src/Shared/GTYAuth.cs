using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// Single shared sign-in client that keeps separate tokens for the two services.
	/// </summary>
	public class GTYAuth : Singleton<GTYAuth>
	{
		/// <summary>
		/// Auth responses are small, so the buffer cap is 256,000 bytes.
		/// </summary>
		private const long MaxContentBufferSize = 256000L;
		private HttpClient Client;
		public GTY_AuthToken TokenIstock;
		public GTY_AuthToken TokenGetty;

		public string BaseUrl_Auth
		{
			get
			{
				return App.CUR.Options.MapGTYAUTH;
			}
		}

		public GTYAuth()
		{
			Client = new HttpClient { MaxResponseContentBufferSize = MaxContentBufferSize };
		}
		
		/// <summary>
		/// The key selects which of the two stored tokens is being invalidated.
		/// </summary>
		public void InvalidateAuthToken(GTYKey key)
		{
			if (key == GTYKey.GETTY)
				TokenGetty = null;
			else
				TokenIstock = null;
		}

		/// <summary>
		/// The credentials of the key's site in Admin (Preferences' iStock or Getty fields).
		/// </summary>
		public static Credentials CredentialsFor(GTYKey key) => key == GTYKey.GETTY ? App.CUR.Admin.GETTYCredentials : App.CUR.Admin.ISTOCKCredentials;

		/// <summary>
		/// A valid token of the key's site: the one held, else a new one for the site's credentials
		/// (password grant at {BaseUrl_Auth}/oauth2/token); null when the service refuses them.
		/// </summary>
		public async Task<string> GetTokenAsync(GTYKey key, CancellationToken cancellationToken = default)
		{
			GTY_AuthToken held = key == GTYKey.GETTY ? TokenGetty : TokenIstock;
			if (held?.Token != null)
				return held.Token;
			Credentials credentials = CredentialsFor(key);
			if (credentials == null || !credentials.ArePresent)
				return null;
			var form = AgencyHttp.CredentialsForm(credentials);
			form["grant_type"] = "password";
			form["site"] = key == GTYKey.GETTY ? "getty" : "istock";
			using var response = await AgencyHttp.PostForm(Client, BaseUrl_Auth.TrimEnd('/') + "/oauth2/token", form, cancellationToken).ConfigureAwait(false);
			if (!response.IsSuccessStatusCode)
			{
				InvalidateAuthToken(key);
				return null;
			}
			var token = Singleton<PS>.Singleton.Decode<GTY_AuthToken>(await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false));
			if (key == GTYKey.GETTY)
				TokenGetty = token;
			else
				TokenIstock = token;
			return token?.Token;
		}
	}
}
