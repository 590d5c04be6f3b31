using System;
using System.Threading.Tasks;

using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Net.Http.Json;

using Path = System.IO.Path;
using File = System.IO.File;
using Directory = System.IO.Directory;
using MetadataExtractor;
using MetadataExtractor.Formats.Xmp;

using NReco.VideoConverter;
using NReco.VideoInfo;

namespace EldaTro.Shared
{
	//-------------------------------------------------------------
	public class DM : Singleton<DM>
	{
		public event LatestSoftVersionEventHandler LatestSoftVersionChanged;

		//-------------------------------------------------------------
		const bool DEBUG_MODE = false;

		//-------------------------------------------------------------
		const string BaseUrl = "https://api.service.example/";
		const string BaseUrl2 = "https://api2.service.example/";

		const double HttpTimeout = 60;

		const long MaxContentBufferSize = 256000;

		const int MaxAppErrorCount = 50;
		int AppErrorCount = 0;
		int AppEventCount = 0;
		bool Throttle = false;

		public int ReportDbsFolderContentsForPath_Count;

		//-------------------------------------------------------------
		public HttpClient Client;
		public HttpClient Client2;
		//-------------------------------------------------------------
		public const string HeaderServerVersion = "X-ServerVersion";
		public const string HeaderSessionId = "X-SessionId";
		public const string HeaderXessionId = "X-XessionId";
		public const string HeaderAge = "X-Age";
		public const string HeaderChallenge = "X-Envelope";
		public const string HeaderOptionsId = "X-OptionsId";
		public const string HeaderAdminId = "X-AdminId";
		public const string HeaderStartupIdx = "X-StartupIdx";

		public const string CRPKE = "<crypto-key>";
		//-------------------------------------------------------------
		public DM() : base()
		{
			Client = new HttpClient { Timeout = TimeSpan.FromSeconds(HttpTimeout), MaxResponseContentBufferSize = MaxContentBufferSize };
			Client2 = new HttpClient { Timeout = TimeSpan.FromSeconds(HttpTimeout), MaxResponseContentBufferSize = MaxContentBufferSize };
		}

		/// <summary>
		/// The service's address, a setting (ELDATRO_DM_URL) that points at this machine; it is read
		/// for each request.
		/// </summary>
		public static string ServiceAddress => Environment.GetEnvironmentVariable("ELDATRO_DM_URL") ?? "http://127.0.0.1:5080/";
		//-------------------------------------------------------------
		public delegate void LatestSoftVersionEventHandler();

		//-------------------------------------------------------------
		public void NotifyLatestSoftVersionChanged()
		{
			LatestSoftVersionChanged?.Invoke();
		}

		/// <summary>
		/// The newest version the startup result names on the chosen channel: the beta channel
		/// also takes a beta newer than the release. Null when it names none.
		/// </summary>
		public static Version LatestSoftVersion(DM_LatestVersions latest, bool beta)
		{
			Version release = latest?.ReleaseVersion;
			Version betaVersion = beta ? latest?.BetaVersion : null;
			return betaVersion != null && (release == null || betaVersion > release) ? betaVersion : release;
		}

		/// <summary>
		/// Whether the latest version is newer than the running one; an unknown version is never newer.
		/// </summary>
		public static bool IsNewer(Version latest, Version running) => latest != null && running != null && latest > running;

		/// <summary>
		/// Whether the last startup result names a version newer than the running one on the
		/// channel Options.CheckForBetaDownloads chooses.
		/// </summary>
		public static bool NewerVersionAvailable =>
			IsNewer(LatestSoftVersion(Env.StartupResult?.LatestVersions, App.CUR?.Options?.CheckForBetaDownloads ?? false), Env.SoftVersion);

		/// <summary>
		/// The maker's redirect and download service, a setting (ELDATRO_DOWNLOADS_URL) pointing at
		/// this machine; by default the startup service's address.
		/// </summary>
		public static string DownloadsAddress => Environment.GetEnvironmentVariable("ELDATRO_DOWNLOADS_URL") ?? ServiceAddress;

		/// <summary>
		/// One of Env's links to the maker's redirect service, on the service the settings give.
		/// </summary>
		public static string MakerUrl(string url)
		{
			var uri = new Uri(url);
			return new Uri(new Uri(DownloadsAddress), uri.PathAndQuery.TrimStart('/')).ToString();
		}

		//-------------------------------------------------------------
		int StartupIdx = 0;
		public void RegStartup2()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public async Task<HttpResponseMessage> DoRequestAsync(HttpRequestMessage request)
		{

			// The await resumes on a thread-pool thread instead of the caller's context, so a
			// caller that blocks on the returned task does not deadlock waiting for the UI thread.
			HttpResponseMessage response = await Client.SendAsync(request)
			.ConfigureAwait(continueOnCapturedContext: false);

			return response;
		}
		//-----------------------------------------------------------------------
		public async Task RegStartupAsync()
		{
			// The counter goes up before the request is sent, so it also counts attempts that
			// throw.
			StartupIdx++;

			DM_Startup startup = new DM_Startup();
			startup = new DM_Startup();
			startup.SoftVersion = Env.SoftVersion;
			startup.GSeq = App.CUR?.Admin?.StartupSequence ?? 0;
			startup.NetVersion = Environment.Version;
			startup.OsName = Env.OSName;
			startup.OsVersion = Env.OSVersion;
			startup.CommandLine = Environment.CommandLine;
			startup.RuntimePath = Env.RuntimePath;
			startup.ProcCnt = Environment.ProcessorCount;
			startup.WorkingSet = Environment.WorkingSet;
			startup.Domain = Environment.UserDomainName;
			startup.Username = Environment.UserName;
			startup.Culture = System.Globalization.CultureInfo.CurrentCulture.Name;
			startup.Headers = "EldaTro/" + Env.SoftVersion;
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(ServiceAddress), "startup"));
			request.Content = JsonContent.Create(startup);
			request.Headers.Add(HeaderSessionId, Env.SessionId);
			request.Headers.Add(HeaderStartupIdx, StartupIdx.ToString());
			HttpResponseMessage HttpResponseMessage = await DoRequestAsync(request);

			HttpContent HttpContent = HttpResponseMessage.Content;
			// The body is read to a string here and read again as JSON below; the second read
			// relies on the content having been buffered by the first.
			string Content = HttpContent.ReadAsStringAsync()
			.ConfigureAwait(continueOnCapturedContext: false)
			.GetAwaiter().GetResult();

			// If the body is the JSON literal null, result is null and the next line stores it as
			// Env.StartupResult; an empty body throws.
			DM_StartupResult result = await HttpResponseMessage.Content.ReadFromJsonAsync<DM_StartupResult>()
			.ConfigureAwait(continueOnCapturedContext: false);

			Env.StartupResult = result;
		}
		//-------------------------------------------------------------
		public void ReportAppEvent(int eventType, Exception ex = null, string description = "")
		{
		}
		//-----------------------------------------------------------------------
		public void ReportAppEvent(int eventID, string description)
		{
			// Passes a null exception so this overload and the three-argument one produce the same
			// kind of report.
			this.ReportAppEvent(eventID, null, description);
		}
		//-----------------------------------------------------------------------
		public async Task<DM_Knock> KnockAsync(string sentChallengeSeed, string expectedChallengeSeed, DM_Knock knock, string age)
		{
			// Values are joined without URL encoding, so an ampersand or equals sign in a name or
			// email would split into extra query fields.
			string query = "knock?sentChallengeSeed=" + sentChallengeSeed + "&expected" + "ChallengeSeed=" + expectedChallengeSeed + "&familyName=" + knock.FamilyName + "&givenName=" + knock.GivenName + "&email=" + knock.Email + "&age=" + age + "&origin=" + knock.Origin;

			string query2 = "userId=" + knock.UserId + "&username=" + knock.Username + "&osName=" + knock.OsName + "&osArch=" + knock.OsArch + "&osVersion=" + knock.OsVersion;

			HttpRequestMessage request = new HttpRequestMessage();
			// The send task is kept in r so it can be awaited twice: once through the continuation
			// and once for its response.
			var r = Client2.SendAsync(request);
			await r.ContinueWith(task =>
			{
				// Reading task.Result rethrows here if the send failed; the await on r below then
				// sees the same fault.
				string res = task.Result.ToString();
			}).ConfigureAwait(continueOnCapturedContext: false);

			HttpResponseMessage HttpResponseMessage = await r;

			// Returns null when the response body is the JSON literal null.
			DM_Knock result = await HttpResponseMessage.Content.ReadFromJsonAsync<DM_Knock>()
			.ConfigureAwait(continueOnCapturedContext: false);

			return result;
		}
	}
}
