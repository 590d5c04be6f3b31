using System.Net.Http;
using System.Runtime.CompilerServices;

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
				return null;
			}
		}

		public GTYAuth()
		{
		}
		
		/// <summary>
		/// The key selects which of the two stored tokens is being invalidated.
		/// </summary>
		public void InvalidateAuthToken(GTYKey key)
		{
		}
	}
}
