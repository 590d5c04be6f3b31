using System.Net.Http;
using System.Runtime.CompilerServices;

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
				return null;
			}
		}

		public IST()
		{
		}
	}
}
