/*
 * Sends HTTP requests to BaseUrl plus a relative path and retries on any status other than 200.
 * Get then deserializes a successful JSON body into the requested type.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	public class AZU : Singleton<AZU>
	{
		public string BaseUrl;
		/// <summary>
		/// Caps how many bytes of a response body the shared client will buffer; a larger body
		/// makes the request throw.
		/// </summary>
		const long MaxContentBufferSize = 256000;
		HttpClient BlobClient;

		public AZU()
		{
			BlobClient = new HttpClient();
			BlobClient.MaxResponseContentBufferSize = MaxContentBufferSize;
		}

		/// <summary>
		/// Returns null when all retries end with an unsuccessful status.
		/// </summary>
		public async Task<T> Get<T>(string uri, CancellationToken cancellationToken = default(CancellationToken)) where T : class
		{
			HttpResponseMessage response = await SendRequestAsync(HttpMethod.Get, uri, null, cancellationToken).ConfigureAwait(false);
			if (!response.IsSuccessStatusCode)
				return null;
			string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			return System.Text.Json.JsonSerializer.Deserialize<T>(json);
		}

		public async Task<HttpResponseMessage> SendRequestAsync(HttpMethod method, string uri, string content, CancellationToken cancellationToken = default(CancellationToken))
		{
			HttpResponseMessage result;

			// Milliseconds to wait before each attempt: the first goes at once, then 2, 5 and 10
			// seconds, for at most four attempts and 17 seconds of waiting.
			int[] delay = new int[] { 0, 2000, 5000, 10000 };
			int retries = 0;

			do
			{
				await Task.Delay(delay[retries]).ConfigureAwait(false);

				// BaseUrl and uri are joined as plain strings, so one of them must supply the
				// separating slash. A fresh request is built per attempt because a request message
				// cannot be sent twice.
				HttpRequestMessage request = new HttpRequestMessage(method, BaseUrl + uri);
				if (content != null)
					request.Content = new StringContent(content);
				result = await BlobClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
				++retries;
			}
			while (result.StatusCode != System.Net.HttpStatusCode.OK && retries < delay.Length);

			return result;
		}
    }

    public class AZU_RuntimeItem
    {
        /// <summary>
        /// The lowercase names match the JSON keys as written, since System.Text.Json matches names
        /// case-sensitively by default.
        /// </summary>
        public int version { get; set; }
        public string sig { get; set; }
    }

    public class AZU_RuntimeItems
    {
		public Dictionary<string, AZU_RuntimeItem> items { get; set; }
	}
}
