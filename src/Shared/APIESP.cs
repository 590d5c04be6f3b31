using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
#if !SERVER
using AppKit;
using Foundation;
#endif

namespace EldaTro.Shared {
	public class APIESPException : Exception {
		[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
		public APIESPException(string message):base(message){}
	}
	public class APIESPAuthException : Exception {
		public override string Message {
			[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
			get { return "Not logged in to Photodesk. Make sure you\'re logged in, or alternatively, pass in the username and password as parameters.\nhttps://www.photodesk.example/"; }
		} 
	}

	public class APIESPEmptyAuthException : Exception
	{
		public override string Message {
			[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
			get { return "Not logged in to Photodesk. Make sure you\'re logged in, or alternatively, pass in the username and password as parameters.\nhttps://www.photodesk.example/"; }}
	}

	public class APIGTYAuthException : Exception
	{
		[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
		public APIGTYAuthException(string message):base(message){}
	}

	public class ACMAuthException : Exception {
		public override string Message {
			[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
			get { return "Not logged in to our Server. Make sure you\'re logged in, or alternatively, pass in the username and password as parameters.\nhttps://metadata.mediahub.example/"; }
		}
	}

	public class APIContributionNotFoundException : Exception {
		public override string Message {
			[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
			get { return "Attachment can't find either master_id or image id in metadata fields."; }
		}
	}

	public class APIParseException : Exception
	{
		protected Exception JSONException;

		[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
		public APIParseException(Exception jsonException){
			this.JSONException = jsonException;
		}

		public override string Message {
			[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
				get { return this.JSONException.Message; }
		}
	}

	public class APIHttpException : Exception
	{
		public HttpStatusCode? StatusCode;
		public string Error;

		[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
		public APIHttpException(HttpStatusCode? statusCode, string error){
			this.StatusCode = statusCode;
			this.Error = error;
		}

		public bool WorthRetrying {
			[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
				get {
					if(this.StatusCode == null) {return false;}
					return API.StatusCodesWorthRetrying.Contains((int)this.StatusCode);
				}
		}

		public override string Message {
			[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
				get { return String.Format("{0} (status code: {1})", this.Error, (int?)this.StatusCode); }
		}
	}

	public static class API
	{
		public static JsonSerializerOptions DefaultJsonOptions = new JsonSerializerOptions{
			WriteIndented = true,
			DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
		};

		public static JsonSerializerOptions NoformatJsonOptions = new JsonSerializerOptions{
			DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
		};
		public static DecompressionMethods DecompressionMethods = DecompressionMethods.GZip | DecompressionMethods.Deflate;
		public static int[] StatusCodesWorthRetrying = new int[]{
			408, // Request Timeout
			500, // Internal Server Error
			502, // Bad Gateway
			503, // Service Unavailable
			504  // Gateway Timeout
		};

		[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
		public static void SetDefaultJsonRequestHeaders(HttpClient client){
			client.DefaultRequestHeaders.AcceptEncoding.ParseAdd("deflate");
			client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
		}
			
		[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
		public static void SetDefaultMixedRequestHeaders(HttpClient client){
			client.DefaultRequestHeaders.AcceptEncoding.ParseAdd(API.DecompressionMethods.ToString());
			client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/html"));
			client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
		}

		private static string UserAgent {
			[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
			get
		{
#if SERVER
			return "EldaTro";
#else
			return string.Format(Other.Strings.format_user_agent,
					NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleName"),
					NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleVersion"));
#endif
		}}
	}

	public class ESPUIAuth : Singleton<ESPUIAuth>
	{
		private const long MaxContentBufferSize = 256000;

		public HttpClient Client; 
		private bool loggedIn;

		public string BaseUrl {
			[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
			 get{ return App.CUR.Options.MapESPUIAUTH; }
		}

		public bool LoggedIn {
			get { return this.loggedIn; }
			[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
			protected set {
				if (this.loggedIn == value) {
					return;
				}

				this.loggedIn = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
		public ESPUIAuth()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
		public async Task<string> LogIn(string username, string password, string returnPath, CancellationToken cancellationToken = default(CancellationToken))
		{
            var httpClientHandler = new HttpClientHandler();
#if !SERVER
			httpClientHandler.UseProxy = false;
#endif
			this.Client = new HttpClient(httpClientHandler);
			this.Client.MaxResponseContentBufferSize = ESPUIAuth.MaxContentBufferSize;

#if SERVER
			// Server
			const string loginPath = "/login";

#else
			// Client
			const string loginPath = "/api/login_use_api";

#endif

			try
			{
				using(var responseMessage = await Retry.Async(async () =>
				{
					var loginUri = new Uri(this.BaseUrl + loginPath + "?return_path=" + Uri.EscapeDataString(returnPath ?? string.Empty));
					var credentials = new FormUrlEncodedContent(new Dictionary<string, string> { ["username"] = username ?? string.Empty, ["password"] = password ?? string.Empty });
					return await this.Client.PostAsync(loginUri, credentials, cancellationToken).ConfigureAwait(false);
				})){
					if(responseMessage.StatusCode == HttpStatusCode.Found)
					{
						var cookieContainer = httpClientHandler.CookieContainer;
						System.Net.CookieCollection cookieCollection = cookieContainer.GetCookies(new Uri(this.BaseUrl));
						return cookieCollection["wp-metadataedit"].Value;
					}else{
						var contentString = string.Empty;

						if(responseMessage.Content != null){
							contentString = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
						}
						throw new APIHttpException(responseMessage.StatusCode, contentString);
					}
				}
			}
			catch (APIHttpException)
			{
				this.LoggedIn = false;
				throw;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
		public async Task<string> GetAuthCookie(string username, string password, string returnPath, CancellationToken cancellationToken = default(CancellationToken))
		{
			var handler = new HttpClientHandler();
			handler.UseProxy = false;
			this.Client = new HttpClient(handler);
			this.Client.MaxResponseContentBufferSize = ESPUIAuth.MaxContentBufferSize;

			const string loginPath = "/?metadata_editor_access=1";

			try
			{
				var loginUri = new Uri(this.BaseUrl + loginPath);
				HttpMethod method = HttpMethod.Post;

                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("log",username);
                postData.Add("pwd",password);
                postData.Add("wp-submit","Log In");

                HttpContent content = new FormUrlEncodedContent(postData);
				var httpRequest = new HttpRequestMessage(method, loginUri);

                httpRequest.Version = System.Net.HttpVersion.Version11;
                httpRequest.Content = content;

				HttpResponseMessage responseMessage = await this.Client.SendAsync(httpRequest, cancellationToken).ConfigureAwait(false);

				var cookieContainer = handler.CookieContainer;
				System.Net.CookieCollection cookieCollection = cookieContainer.GetCookies(new Uri(this.BaseUrl));
				return cookieCollection["wp-metadataeditor"].Value;
			}
			catch (Exception)
			{
				this.LoggedIn = false;
				throw;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
		public void ClearCookies(){
			this.LoggedIn = false;
		}
	}

	public class ESPUI_Response : IESPUI_Response
	{
		string error_string;
		List<string> errors_list; 

		public string Status { [MethodImpl(MethodImplOptions.NoInlining)] set{ 
			}}

		public List<string> errors{
			[MethodImpl(MethodImplOptions.NoInlining)] set { this.errors_list = value; }
		}

		public virtual string ErrorStr { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.error_string; }}
	}

	public class ESPUI_RawResponseBody: ESPUI_Response
	{
		public string Body;
	}

	public class GTY_Result : IAPI_Response
	{
		int resultCount =  0;

		public int result_count {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set{ this.resultCount = value; }
		}
		public string ErrorStr { [MethodImpl(MethodImplOptions.NoInlining)] get { return ""; }}
	}

	public static class GTYCmd
	{
		public static readonly string Fields1 = "fields=id,artist,image_gallery_url,datetaken,description.en,title.en,locationcreated.en,usageterms.en,copyrighturl";
		public static readonly string Fields1_Video = Fields1 + ",video_gallery,duration";
		public static readonly string Fields1_Image = Fields1 + ",large_thumb";

		public static readonly string Fields3 = "fields=id,datecreated,artist,copyrighturl,headline.en,description.en,datetaken,genre,usageterms.en,locationcreated.en,copyrightstatus,copyrightnotice.en,caption_writer,credit,creator_contacts,copyrightnotice.en_mobile,copyrightnotice.en_quicktips,globalid";
		public static readonly string Fields3_Image = Fields3 + ",large_thumb,fofolder";
		public static readonly string Fields3_Video = Fields3 + ",video_gallery,duration";

		public static readonly string Fields_Id = "fields=id";
		public static readonly string Fields_IdArtistCollection = "fields=id,artist,collection";

		public static readonly string Fields_Keywords = "fields=keyword";

		public static readonly string Fields_WebAPI  = "fields=media_assets.Media.Assets.Asset.id,total_count,local_count,shared_count,microstock_count,deleted_count";
		public static readonly string Fields_WebAPI_Image = Fields_WebAPI + ",media_assets.Media.Assets.Asset.large_thumb,media_assets.Media.Assets.Asset.fullscreen,media_assets.Media.Assets.Asset.copyrightnotice.en_quicktips";
		public static readonly string Fields_WebAPI_Video = Fields_WebAPI + ",media_assets.Media.Assets.Asset.video_gallery";

		public static readonly string Fields_WebAPI_Search = "fields=media_assets.Media.Assets.Asset.id,total_count,local_count,shared_count,microstock_count,deleted_count";
		public static readonly string Fields_WebAPI_Search_Image = Fields_WebAPI_Search + ",media_assets.Media.Assets.Asset.large_thumb,media_assets.Media.Assets.Asset.fullscreen,media_assets.Media.Assets.Asset.copyrightnotice.en_quicktips";
		public static readonly string Fields_WebAPI_Search_Video = Fields_WebAPI_Search + ",media_assets.Media.Assets.Asset.video_gallery";
		public static async Task<string> Suggest(string word, string sort, GTYKey key, Language language, CancellationToken cancellationToken = default(CancellationToken))
		{
			string action = "suggest/";
			var fields = "fields=keyword";
			var phrase = "top=10&word=" + word + "&sort=" + sort;

			return await GTY.Default.Execute(action + "?" + phrase + "&" + fields, key, language, cancellationToken).ConfigureAwait(false);
		}
		public static async Task<string> RelatedkeywordFetch(IEnumerable<string> masterIDs, string type, GTYKey key, CancellationToken cancellationToken = default(CancellationToken))
		{
			string action = "search";
			var groupedMasterIDs=masterIDs.Select(t=>t=type+"_id="+t);
            var phrase = string.Join("&", groupedMasterIDs)+"&phrase=";

			return await GTY.Default.Execute(action + "?" + phrase, key, App.CUR.Refs.Languages[0], cancellationToken).ConfigureAwait(false);
		}

		public static async Task<GTY_Assets> AssetsSearch(string type, string artists, string phrase, int page, int pageSize, string sort, GTYKey key, CancellationToken cancellationToken = default(CancellationToken))
		{
			string action = "assets/search_fixed.php";
			string artistIDs = string.Empty;
			if(string.IsNullOrEmpty(artists) == false) {artistIDs = "&artist_ids=" + artists;}
			string query = "type=" + type + "&page_number=" + page + "&page_size=" + pageSize + "&order_by=" + sort + "&phrase=" + phrase + artistIDs + "&top="+pageSize;

			string json_result = await GTY.Default.Execute(action + "?" + query, key, App.CUR.Refs.Languages[0], cancellationToken).ConfigureAwait(false);

			return JsonSerializer.Deserialize<GTY_Assets>(json_result);
		}

		public static async Task<string> AssetsFetch(bool isVideo, string ids, GTYKey key, Language language, CancellationToken cancellationToken = default(CancellationToken))
		{
			string action = isVideo == false ? "images/" : "videos/";
			var query = "action=fetch&ids=" + ids;

			return await GTY.Default.Execute(action + "?" + query, key, language, cancellationToken).ConfigureAwait(false);
		}

		public static async Task<string> AssetsFetch(bool isVideo, string ids, string fields, GTYKey key, Language language, CancellationToken cancellationToken = default(CancellationToken))
		{
			string action = isVideo == false ? "images/" : "videos/";
			var query = "action=fetch&ids=" + ids + "&"+fields;

			return await GTY.Default.Execute(action + "?" + query, key, language, cancellationToken).ConfigureAwait(false);
		}

		public static async Task<GTY_Assets> AssetsPrivateAllFetch(bool isVideo, string ids, string fields, GTYKey key, Language language, CancellationToken cancellationToken = default(CancellationToken))
		{
			string action = isVideo == false ? "images/" : "videos/";
			var query = "action=fetch&ids=" + ids + "&"+fields;

			string json_result =  await GTY.Default.Execute(action + "?" + query, key, language, cancellationToken).ConfigureAwait(false);

			return JsonSerializer.Deserialize<GTY_Assets>(json_result);
		}

		public static async Task<string> AssetGlobalFetch(string id, GTYKey key, Language language, GTYAuthenticate auth, CancellationToken cancellationToken = default(CancellationToken))
		{
			string action = "assets/";
			string json_result = await GTY.Default.Execute(action + "?id=" + id, key, language, auth, cancellationToken).ConfigureAwait(false);

			json_result = json_result.Replace(": null", ": \"\"");

			return json_result;
		}

		/// <summary>
		/// One page of the account's boards (the key's site, signed in).
		/// </summary>
		public static async Task<GTY_Boards> GetBoards(int page, int pageSize, GTYKey key, CancellationToken cancellationToken = default(CancellationToken))
		{
			string json_result = await GTY.Default.Execute("boards?page=" + page + "&page_size=" + pageSize, key, App.CUR.Refs.Languages[0], GTYAuthenticate.Yes, cancellationToken).ConfigureAwait(false);
			return Utility.JsonDeserializeFromString<GTY_Boards>(json_result);
		}

		/// <summary>
		/// A board by its id with one page of its assets (the key's site, signed in).
		/// </summary>
		public static async Task<GTY_Board> GetBoard(string boardID, int page, int pageSize, GTYKey key, CancellationToken cancellationToken = default(CancellationToken))
		{
			string json_result = await GTY.Default.Execute("boards/" + Uri.EscapeDataString(boardID) + "?page=" + page + "&page_size=" + pageSize, key, App.CUR.Refs.Languages[0], GTYAuthenticate.Yes, cancellationToken).ConfigureAwait(false);
			return Utility.JsonDeserializeFromString<GTY_Board>(json_result);
		}

		public static async Task<string> CopyrightStatus(string imageUrl, GTYKey key, Language language, CancellationToken cancellationToken = default(CancellationToken))
		{
			string action = "copyrightstatus/";
			var query = "image_url=" + Uri.EscapeDataString(imageUrl ?? string.Empty);

			return await GTY.Default.Execute(action + "?" + query, key, language, cancellationToken).ConfigureAwait(false);
		}
	}
	public class GTY : Singleton<GTY>
	{
		HttpClient Client;
		const long MaxContentBufferSize = 100000000;

		string BaseAPIUrl {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{
				return App.CUR.Options.MapGTYAPI;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] // do not inline to keep caller information!
		public GTY()
		{
			this.Client = new HttpClient();
			this.Client.MaxResponseContentBufferSize = GTY.MaxContentBufferSize;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<string> Execute(string uri, GTYKey key,Language language, CancellationToken cancellationToken = default(CancellationToken))
		{
			using (var response = await this.SendRequest(HttpMethod.Get, uri, null, GTYAuthenticate.No, key, language, cancellationToken).ConfigureAwait(false))
			{
				var contentString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				return contentString;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<string> Execute(string uri, GTYKey key, Language language, GTYAuthenticate authenticate, CancellationToken cancellationToken = default(CancellationToken))
		{ 
			using (var response =  await this.SendRequest(HttpMethod.Get, uri, null, authenticate, key, language, cancellationToken).ConfigureAwait(false)) {
				var contentString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				return contentString;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<HttpResponseMessage> SendRequest(HttpMethod method, string uri, string content, GTYAuthenticate authenticate, GTYKey key, Language language, CancellationToken cancellationToken = default(CancellationToken))
		{
			var result = await Retry.Async<HttpResponseMessage>(async () =>
			{
				var request = await this.CreateRequestMessage(method, uri, content, authenticate, key, language, cancellationToken);

				var responseMessage = await this.Client.SendAsync(request, cancellationToken).ConfigureAwait(false);

				if (responseMessage.IsSuccessStatusCode == false){
					var contentString = string.Empty;

					if (responseMessage.Content != null){
						contentString = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
					}

					// A refused token is dropped, so the next request signs in again.
					if (responseMessage.StatusCode == HttpStatusCode.Unauthorized){ GTYAuth.Default.InvalidateAuthToken(key == GTYKey.GETTY ? GTYKey.GETTY : GTYKey.ISTOCK); }
					throw new APIHttpException(responseMessage.StatusCode, contentString);
				}

				return responseMessage;
			}).ConfigureAwait(false);

			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<HttpRequestMessage> CreateRequestMessage(HttpMethod method, string uri, string content, GTYAuthenticate authenticate, GTYKey key ,Language language ,CancellationToken cancellationToken = default(CancellationToken)){
			var standardUri = new Uri(this.BaseAPIUrl + language.CultureInfo.TwoLetterISOLanguageName + "/"+ uri);

			var httpRequest = new HttpRequestMessage(method, standardUri);
			httpRequest.Version = System.Net.HttpVersion.Version11;

			if (content != null){ httpRequest.Content = new StringContent(content); }

			// Requests that need the account go with the key's bearer token (GTYAuth); without one they go anonymously.
			string token = authenticate == GTYAuthenticate.No ? null : await GTYAuth.Default.GetTokenAsync(key == GTYKey.GETTY ? GTYKey.GETTY : GTYKey.ISTOCK, cancellationToken).ConfigureAwait(false);
			if (token != null){ httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token); }
			return httpRequest;
		}

		/// <summary>
		/// Checks the account's Getty credentials (Admin.GETTYCredentials) with the sign-in
		/// service: true when it grants a token for them.
		/// </summary>
		public static async Task<bool> DoCheckCreds(CancellationToken cancellationToken = default(CancellationToken))
		{
			GTYAuth.Default.InvalidateAuthToken(GTYKey.GETTY);
			try { return await GTYAuth.Default.GetTokenAsync(GTYKey.GETTY, cancellationToken).ConfigureAwait(false) != null; }
			catch (HttpRequestException) { return false; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<string> GetImageByID(Guid assetID, CancellationToken cancellationToken = default(CancellationToken))
		{
			var imageUri = App.CUR.Options.MapGTYW + "/photos/!-" + assetID + ".jpg?s=594x594";

			var webClient = new WebClient ();
			byte[] result = await webClient.DownloadDataTaskAsync(new Uri(imageUri)).ConfigureAwait(false);

			return Convert.ToBase64String(result);
		}
	}
}
