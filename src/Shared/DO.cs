using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared {

	#pragma warning disable IDE1006
	/// <summary>
	/// Functions DO (Download with Objects);
	/// For data-sending-and-receiveing for HTTP REST API
	/// </summary>
	public class DO : Singleton<DO> {
		/// <summary>
		/// 50000000 bytes, which is 50 MB decimal, about 47.7 MiB.
		/// </summary>
		private const long   MaxContentBufferSize = 50000000L;
		private       HttpClient Client;

		public string BaseUrl => App.CUR.Options.MapFIR;
		public string BriefPath => App.CUR.Options.MapFIRBRIEF;

		public DO() {
			this.Client = new HttpClient { MaxResponseContentBufferSize = MaxContentBufferSize };
		}

		/// <summary>
		/// The agency's brief feed (FIR), at the brief mapping in Options.
		/// </summary>
		public Task<FIR_Briefs> GetBriefs(CancellationToken cancellationToken) =>
			this.RequestAsync<FIR_Briefs>(HttpMethod.Get, this.BriefPath, null, cancellationToken);

		/// <summary>
		/// The body is deserialized before the status check, so an error body must still parse as T
		/// or this throws before any Error is set.
		/// </summary>
		private async Task<T> RequestAsync<T>(HttpMethod method, string uri, string content = null, CancellationToken cancellationToken =default) where T : IAPI_Response {
			var __response = await this.SendRequestAsync(method, uri, content, cancellationToken).ConfigureAwait(false);
			var __content  = await __response.Content.ReadAsStringAsync().ConfigureAwait(false);
			// Error is assigned on __T, so a deserializer result of null would throw here.
			var __T        =  Utility.JsonDeserializeFromString<T>(__content);
			
			//  Defining an error
			if (!__response.IsSuccessStatusCode)  __T.Error = new ApplicationException("UnknownError REST response code " + __response.StatusCode.ToString("D") + ", message "+ __content.ToString());

			//  Condition when there was an error inside of the Cloud
			if ((__T.Error == null) && !String.IsNullOrEmpty(__T.ErrorStr))  __T.Error = new ApplicationException(__T.ErrorStr);
			
			// HTTP failure takes precedence: a service ErrorStr is used only when no status error
			// was already set.
			return __T;
		}

		private async Task<HttpResponseMessage> SendRequestAsync(HttpMethod method, string uri, string content, CancellationToken cancellationToken) {
			var __request = new HttpRequestMessage(method, uri);
			// With no content, the request goes out with an empty body and no content type, as a
			// GET needs.
			if (content != null)  __request.Content = new StringContent(content, System.Text.Encoding.UTF8 , "application/json");

			//  Send file with Json request body
			var __response = await this.Client.SendAsync(__request, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
			// ResponseContentRead buffers the whole body before returning, so the caller's
			// ReadAsStringAsync does not wait on the network.
			return __response;
		}
	}
}
