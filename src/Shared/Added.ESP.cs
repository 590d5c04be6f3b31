using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// The ETag a storage part upload answered with, sent back with its part number to complete
	/// the multipart upload.
	/// </summary>
	public class AWS_ETag
	{
		/// <summary>The part's number, from 1.</summary>
		public int part_number { get; set; }
		/// <summary>The ETag header of the part's PUT reply.</summary>
		public string etag { get; set; }
	}

	/// <summary>
	/// The transport of the contributor service: one JSON request per action to
	/// "{base}/{action}[/{pathSuffix}]", the base being the service's mapping in Options, with the
	/// signed-in user's bearer token. A reply of status 400 or above throws ESP_RequestFailed.
	/// </summary>
	public static class Steward
	{
		static readonly HttpClient Client = new HttpClient();

		/// <summary>Wire options: names as written, public fields included, nulls sent.</summary>
		public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, TypeInfoResolver = SetOnlyProperties.Resolver };

		/// <summary>
		/// The base address of a service: ESP and its helper services (Vendors, Spec) live under
		/// the ESP API mapping.
		/// </summary>
		public static string BaseFor(string service)
		{
			string root = App.CUR?.Options?.MapESPAPI ?? throw new InvalidOperationException("no service mapping");
			return service == "ESP" ? root : root.TrimEnd('/') + "/" + service.ToLowerInvariant();
		}

		/// <summary>The address of one action.</summary>
		public static string Url(string service, string action, string pathSuffix) =>
			BaseFor(service).TrimEnd('/') + "/" + action + (pathSuffix == null ? "" : "/" + pathSuffix);

		/// <summary>Calls an action and reads its reply as T.</summary>
		public static async Task<T> API<T>(string service, string action, string verb, string pathSuffix, object body, CancellationToken cancellationToken)
		{
			string reply = await Send(service, action, verb, pathSuffix, body, cancellationToken).ConfigureAwait(false);
			return string.IsNullOrWhiteSpace(reply) ? default : JsonSerializer.Deserialize<T>(reply, Json);
		}

		/// <summary>Calls an action whose reply carries nothing the caller reads.</summary>
		public static Task API(string service, string action, string verb, string pathSuffix, object body, CancellationToken cancellationToken) =>
			Send(service, action, verb, pathSuffix, body, cancellationToken);

		static async Task<string> Send(string service, string action, string verb, string pathSuffix, object body, CancellationToken cancellationToken)
		{
			string token = await ESPAuth.Default.GetTokenAsync(cancellationToken).ConfigureAwait(false);
			using var request = new HttpRequestMessage(new HttpMethod(verb), Url(service, action, pathSuffix));
			if (token != null)
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
			if (body != null)
				request.Content = new StringContent(JsonSerializer.Serialize(body, Json), Encoding.UTF8, "application/json");
			using var response = await Client.SendAsync(request, cancellationToken).ConfigureAwait(false);
			string reply = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
			if (response.StatusCode == HttpStatusCode.Unauthorized)
				ESPAuth.Default.InvalidateAuthToken();
			if ((int)response.StatusCode >= 400)
				throw new ESP_RequestFailed(ESP_Error.Parse(reply, response.StatusCode));
			return reply;
		}

		/// <summary>Posts a JSON body to an address outside the API mapping (sign-in) and reads T.</summary>
		public static async Task<(HttpStatusCode status, T reply)> Post<T>(string url, object body, CancellationToken cancellationToken)
		{
			using var content = new StringContent(JsonSerializer.Serialize(body, Json), Encoding.UTF8, "application/json");
			using var response = await Client.PostAsync(url, content, cancellationToken).ConfigureAwait(false);
			string reply = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
			if ((int)response.StatusCode >= 400)
				throw new ESP_RequestFailed(ESP_Error.Parse(reply, response.StatusCode));
			return (response.StatusCode, string.IsNullOrWhiteSpace(reply) ? default : JsonSerializer.Deserialize<T>(reply, Json));
		}
	}

	/// <summary>
	/// The error body of a refused request.
	/// </summary>
	public class ESP_Error
	{
		public string error { get; set; }
		public string error_description { get; set; }
		public string message { get; set; }

		/// <summary>The service's own words, else the HTTP status.</summary>
		public string Text => error_description ?? message ?? error;

		/// <summary>Reads an error body; a body that is no JSON object keeps the status only.</summary>
		public static ESP_Error Parse(string body, HttpStatusCode status)
		{
			ESP_Error error = null;
			try { error = JsonSerializer.Deserialize<ESP_Error>(body); }
			catch (JsonException) { }
			error ??= new ESP_Error();
			error.error ??= ((int)status).ToString();
			return error;
		}
	}

	/// <summary>
	/// A request the service refused; the message is the service's error.
	/// </summary>
	public class ESP_RequestFailed : Exception
	{
		public ESP_Error Error { get; }
		public ESP_RequestFailed(ESP_Error error) : base(error?.Text) { Error = error; }
	}

	/// <summary>A user and the roles it takes in a submission or release.</summary>
	public class SubmissionVirtualRole
	{
		public string user_espid { get; set; }
		public string user_id { get; set; }
		public IEnumerable<SubmissionRole> roles { get; set; }
	}

	/// <summary>One role of a user.</summary>
	public class SubmissionRole
	{
		public string role_descriptor { get; set; }
		public string name { get; set; }
	}

	/// <summary>A term sent with a submission, release or contribution.</summary>
	public class SubmissionTerm
	{
		public string name { get; set; }
		public string relation_descriptor { get; set; }
	}

	/// <summary>
	/// A role of a user, as the catalogue keeps it for the submission calls.
	/// </summary>
	public class VirtualRole
	{
		public string UserESPID;
		public string UserID;
		public List<VirtualRoleEntry> Roles;
	}

	/// <summary>One role's descriptor and name.</summary>
	public class VirtualRoleEntry
	{
		public string RoleDescriptor;
		public string Name;
	}

	/// <summary>A term with its relation, as sent with a submission.</summary>
	public class SubmissionTermRef
	{
		public string Name;
		public string RelationDescriptor;
	}

	/// <summary>
	/// Rules of the submission payloads.
	/// </summary>
	public static class SubmissionAPIPayload
	{
		/// <summary>An identifier of the service: a GUID or a number.</summary>
		public static bool IsID(string value) => Guid.TryParse(value, out _) || long.TryParse(value, out _);
	}

	/// <summary>
	/// The catalogue's side of the submission calls: the catalogue keeps no roles or submission
	/// terms for batches and releases, so these are sent as null.
	/// </summary>
	public static class SubmissionExtensions
	{
		extension(Batch batch)
		{
			/// <summary>The batch's title on the service: its name.</summary>
			public string Title => batch.Name;
			public List<VirtualRole> VirtualRoles => null;
			public List<SubmissionTermRef> Terms => null;
		}

		extension(Release release)
		{
			public List<VirtualRole> VirtualRoles => null;
			public List<SubmissionTermRef> Terms => null;
			/// <summary>The release's licence kind: its type's name in lower case.</summary>
			public string LicenseDescriptor => release.Type.ToString().ToLowerInvariant();
		}

		extension(ESP_SubmissionTermUpdate term)
		{
			public string Name => term.term;
			public string RelationDescriptor => term.valid ? "keyword" : null;
		}
	}

	/// <summary>
	/// Language helpers of the service calls.
	/// </summary>
	public static class LanguageExt
	{
		public static class Converter
		{
			/// <summary>The validation locale of a language, as "en-US" from its culture name.</summary>
			public static string Locale(Language language) => language?.Locale;
		}
	}
}


namespace EldaTro.Shared
{
	/// <summary>
	/// A sign-in session: its id and the address of its login window.
	/// </summary>
	public class ESP_LoginSession
	{
		public string session_id { get; set; }
		public string login_url { get; set; }
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// The contributor service's sign-in state, as the account status shows it: the stored login
	/// (Admin.ESPLoginData), the login job (Macros.FormLogin) and the held token.
	/// </summary>
	public static class ESP
	{
		/// <summary>The stored login.</summary>
		public static class Credentials
		{
			/// <summary>Raised when the stored login changes.</summary>
			public static event Admin.CredentialsEventHandler OnCredentialsChanged
			{
				add { if (App.CUR?.Admin != null) App.CUR.Admin.CredentialsChanged += value; }
				remove { if (App.CUR?.Admin != null) App.CUR.Admin.CredentialsChanged -= value; }
			}

			/// <summary>True once a login was stored (a user signed in on this account).</summary>
			public static bool Exists => App.CUR?.Admin?.ESPLoginData?.LastSuccessfulLogin != null;
		}

		/// <summary>The login job's state.</summary>
		public static class Progress
		{
			/// <summary>Raised when the login job starts or ends.</summary>
			public static event Macro.StatusEventHandler OnStatusChanged
			{
				add { if (Macros.FormLogin != null) Macros.FormLogin.StatusChanged += value; }
				remove { if (Macros.FormLogin != null) Macros.FormLogin.StatusChanged -= value; }
			}

			public static bool IsRunning => Macros.FormLogin?.IsBusy ?? false;
		}

		/// <summary>The upload job (Macros.UploadAssets), as the upload controls drive it.</summary>
		public static UploadJob Upload { get; } = new UploadJob();

		/// <summary>Starts the login window's sign-in.</summary>
		public static void PerformLogin() => Macros.FormLogin?.Request();

		/// <summary>
		/// The token the program signs its calls with: the held one, else the stored one while
		/// the stored login is valid.
		/// </summary>
		public static string SoftAuthToken =>
			ESPAuth.Default.AuthToken?.Token ?? (App.CUR?.Admin?.ESPLoginData?.LoginIsOk == true ? App.CUR.Admin.ESPLoginData.AuthApiKey : null);

		/// <summary>The user signed in, or the last login error, or "".</summary>
		public static string StatusMessage =>
			SoftAuthToken != null ? App.CUR?.Admin?.ReportedUsername ?? "" : Macros.FormLogin?.LoginError ?? "";
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// How the service's status words map to the catalogue's statuses.
	/// </summary>
	public static class ESP_StatusMapping
	{
		/// <summary>
		/// A submission batch's status: open batches are pending, closed ones closed, and one with
		/// contributions to revise needs revision; an unknown word keeps the batch pending.
		/// </summary>
		public static BatchStatus BatchStatusOf(string status) => status?.Trim().ToLowerInvariant() switch
		{
			"closed" or "submitted" or "reviewed" => BatchStatus.Closed,
			"needs_revision" or "revisable" => BatchStatus.NeedsRevision,
			_ => BatchStatus.Pending,
		};
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// The program's state the service's reply models read.
	/// </summary>
	public static class EldaTroApp
	{
		/// <summary>
		/// The account's settings on the service. The service names no settings ID to this
		/// program, so the ID is empty and a contribution's own codes decide.
		/// </summary>
		public static ESPSettings esp_settings { get; } = new ESPSettings();

		/// <summary>The catalogue's countries.</summary>
		public static CountryLookup Countries { get; } = new CountryLookup();
	}

	/// <summary>The account's settings on the service.</summary>
	public class ESPSettings
	{
		public string ID = "";
	}

	/// <summary>Finds a country of the catalogue by its service code, ISO code or name.</summary>
	public class CountryLookup
	{
		public Country GetCountry(string text)
		{
			string key = text?.Trim();
			if (string.IsNullOrEmpty(key))
				return null;
			return App.CUR?.Refs?.Countries?.List?.FirstOrDefault(c =>
				string.Equals(c.ESPCode, key, StringComparison.OrdinalIgnoreCase) ||
				string.Equals(c.IsoCode, key, StringComparison.OrdinalIgnoreCase) ||
				string.Equals(c.Name, key, StringComparison.OrdinalIgnoreCase));
		}
	}

	/// <summary>
	/// The log of the service calls: lines go to the trace.
	/// </summary>
	public static class Bro
	{
		public static void FullInfo_App(string text) => System.Diagnostics.Trace.WriteLine(text);
		public static void Warning_App(string text) => System.Diagnostics.Trace.WriteLine("Warning: " + text);
		public static void Important_App(string format, params object[] args) => System.Diagnostics.Trace.WriteLine(string.Format(format, args));
	}

	/// <summary>
	/// The service's time stamps: ISO 8601 in UTC.
	/// </summary>
	public static class DeepTools
	{
		public static string FormatTimestamp_API(DateTime time) =>
			time.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", System.Globalization.CultureInfo.InvariantCulture);

		/// <summary>The time of an ISO 8601 text; null when it is none.</summary>
		public static DateTime? ParseTimestampOrDefault_API(string text) =>
			DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out DateTime time) ? time : null;
	}

	/// <summary>An ethnicity of a release: its index in Release.EthnicityEntries.</summary>
	public enum ReleaseEthnicity { Undefined = -1 }

	/// <summary>
	/// The service's words for a release's type, gender and ethnicity.
	/// </summary>
	public static class ESP_Extensions
	{
		public static ReleaseType ToReleaseType(string text) => text.ToEnum<ReleaseType>() ?? Release.DefaultType;
		public static ReleaseGender ToReleaseGender(string text) => text?.Replace("_", "").ToEnum<ReleaseGender>() ?? ReleaseGender.Other;
		public static ReleaseEthnicity ToReleaseEthnicity(string text) =>
			(ReleaseEthnicity)Release.EthnicityEntries.FindIndex(e => string.Equals(e.NameForUI, text?.Replace("_", " "), StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// The MIME type of a file by its extension.
	/// </summary>
	public static class MimeTypes
	{
		public static string GetMimeType(string fileName) => System.IO.Path.GetExtension(fileName ?? "").ToLowerInvariant() switch
		{
			".jpg" or ".jpeg" => "image/jpeg",
			".png" => "image/png",
			".tif" or ".tiff" => "image/tiff",
			".eps" => "application/postscript",
			".pdf" => "application/pdf",
			".mov" => "video/quicktime",
			".mp4" => "video/mp4",
			".zip" => "application/zip",
			_ => "application/octet-stream",
		};
	}

	/// <summary>
	/// The content warnings of a contribution, one flag each.
	/// </summary>
	public static class ContentWarningExtensions
	{
		extension(ref AssetContentWarnings warnings)
		{
			public bool ContainsRace { get => warnings.HasFlag(AssetContentWarnings.Race); set => warnings = Set(warnings, AssetContentWarnings.Race, value); }
			public bool ContainsGender { get => warnings.HasFlag(AssetContentWarnings.Gender); set => warnings = Set(warnings, AssetContentWarnings.Gender, value); }
			public bool ContainsViolence { get => warnings.HasFlag(AssetContentWarnings.Violence); set => warnings = Set(warnings, AssetContentWarnings.Violence, value); }
			public bool ContainsDrugSubstances { get => warnings.HasFlag(AssetContentWarnings.DrugSubstances); set => warnings = Set(warnings, AssetContentWarnings.DrugSubstances, value); }
			public bool ContainsPartialNudity { get => warnings.HasFlag(AssetContentWarnings.PartialNudity); set => warnings = Set(warnings, AssetContentWarnings.PartialNudity, value); }
			public bool ContainsBreastNudity { get => warnings.HasFlag(AssetContentWarnings.BreastNudity); set => warnings = Set(warnings, AssetContentWarnings.BreastNudity, value); }
			public bool ContainsFullNudity { get => warnings.HasFlag(AssetContentWarnings.FullNudity); set => warnings = Set(warnings, AssetContentWarnings.FullNudity, value); }
			public bool ContainsSexualActivity { get => warnings.HasFlag(AssetContentWarnings.SexualActivity); set => warnings = Set(warnings, AssetContentWarnings.SexualActivity, value); }
		}

		static AssetContentWarnings Set(AssetContentWarnings warnings, AssetContentWarnings flag, bool on) => on ? warnings | flag : warnings & ~flag;
	}

	/// <summary>
	/// The program's host of the service clients, as the recent-activity client and the grids
	/// reach it.
	/// </summary>
	public class Backend
	{
		public static Backend Instance { get; } = new Backend();

		/// <summary>The catalogue.</summary>
		public static App Shared => App.CUR;

		/// <summary>Requests in flight at start.</summary>
		public int InvokeCounter;

		/// <summary>The error log.</summary>
		public ErrorLog Five9 { get; } = new ErrorLog();

		/// <summary>Errors go to the program's error report.</summary>
		public class ErrorLog
		{
			public void LogError(string text) => Global.ReportError(text);
		}
	}

	/// <summary>
	/// The recent-activity client: its HTTP client on the ESPUI mapping, and the site pages.
	/// </summary>
	public partial class ESPUI
	{
		/// <summary>The log of the client; none is set.</summary>
		ESPUILog _logger = null;

		/// <summary>Same as Default.</summary>
		public static ESPUI Shared => Default;

		/// <summary>Nothing to show about versions on this host.</summary>
		void DisplayVersionSummary() { }

		/// <summary>The client with its cookies, on the ESPUI mapping (again when the account changed).</summary>
		public void CreateHttpHandlers()
		{
			Cookies = new CookieContainer();
			Client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies }) { MaxResponseContentBufferSize = MaxContentBufferSize };
			string root = App.CUR?.Options?.MapESPUI;
			if (!string.IsNullOrEmpty(root))
				Client.BaseAddress = new Uri(root.EndsWith("/") ? root : root + "/");
		}

		/// <summary>Opens the contribution's page on the service's site.</summary>
		public void ViewOnESPSite(string contributionESPID) =>
			Env.Platform?.ShowInBrowser(Env.Url_ESPApp + "/contributions/{1}", App.CUR.Options.MapESPSITE?.TrimEnd('/'), contributionESPID);

		/// <summary>The recent activity of the signed-in user.</summary>
		public Task<ESPUI_RecentActivity> GetRecentActivity(CancellationToken cancellationToken) =>
			Invoke<ESPUI_RecentActivity>(HttpMethod.Get, "recent_activity", null, cancellationToken);

		/// <summary>A log that keeps nothing.</summary>
		class ESPUILog
		{
			public void Verbose(string text) { }
		}
	}

	/// <summary>
	/// Reviews removed from the catalogue.
	/// </summary>
	public static class ReviewsExtensions
	{
		public static void Delete(this Reviews reviews, IList<Review> items)
		{
			foreach (Review review in items.ToList())
				reviews.Remove(review);
		}
	}
}

namespace EldaTro.Shared
{
	public static partial class AppSettings
	{
		/// <summary>The catalogue's reviews.</summary>
		public static Reviews ReviewStore => App.CUR?.Reviews;
	}

	public partial class FastSort<T>
	{
		/// <summary>Sorts by the named property in the given direction.</summary>
		protected void Init(int dir, string sortProperty)
		{
			Dir = dir;
			SortProperty = sortProperty;
		}
	}
}

namespace EldaTro.Shared
{
	public static partial class ReviewGrid
	{
		/// <summary>The columns of the reviews' grid.</summary>
		static readonly ColumnID?[] ManagedColumns = {
			ColumnID.Review_ESPID,
			ColumnID.Review_Status,
			ColumnID.Review_BatchName,
			ColumnID.Review_Note,
			ColumnID.Review_UpdatedAt,
		};

		/// <summary>The commands of the reviews' context menu.</summary>
		static readonly GridCommand[] ReviewGridContextMenu = {
			new GridCommand(ReviewGridCommand.Delete, 3),
			new GridCommand(ReviewGridCommand.GoToBatch, 3),
			new GridCommand(ReviewGridCommand.ViewOnESPSite, 3),
			new GridCommand(ReviewGridCommand.Copy, 3),
		};

		/// <summary>
		/// The reviews as text: a header line of the grid's columns, then one line per review with
		/// its values and its reasons, separated by semicolons.
		/// </summary>
		static string GenerateCellValuesFromReview(IList<Review> reviews, IDataGridVM<Review> dataGridVM)
		{
			var sb = new StringBuilder();
			sb.Append(string.Join(";", ManagedColumns.Select(c => ColumnIDExtensions.PropertyNameOf(c.ToString())))).Append(";Reasons\r\n");
			foreach (Review review in reviews)
			{
				sb.Append(string.Join(";", review.ESPID, review.StatusStr, review.BatchName, review.Note, review.UpdatedAt?.ToString("u")));
				sb.Append(';').Append(string.Join(", ", (review.Reasons ?? new List<Reason>()).Select(r => r.Title)));
				sb.Append("\r\n");
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// The clipboard, as the grids' copy commands reach it.
	/// </summary>
	public static class Input
	{
		public static void SetClipboardString(string text) => Env.Platform.StoreToClipboard(text);
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// The services' addresses from the setting ELDATRO_SERVICES_URL (default
	/// http://127.0.0.1:5081/): the contributor service's API, sign-in and site, the
	/// recent-activity service, and the agency's asset API, sign-in, site, iStock site and
	/// statements site, under that one root.
	/// </summary>
	public static class ServiceMappings
	{
		public const string DefaultRoot = "http://127.0.0.1:5081/";

		/// <summary>The root address the setting names.</summary>
		public static string Root
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("ELDATRO_SERVICES_URL");
				root = string.IsNullOrWhiteSpace(root) ? DefaultRoot : root.Trim();
				return root.EndsWith("/") ? root : root + "/";
			}
		}

		public static DM_Mappings FromSetting()
		{
			string root = Root;
			return new DM_Mappings
			{
				EspApi = root + "esp/api",
				EspAuth = root + "esp/auth",
				EspSite = root + "esp/site",
				EspUi = root + "espui",
				EspUiAuth = root + "espui/auth",
				Cont = root + "cont",
				Fir = root + "fir",
				FirBrief = root + "fir/briefs",
				GtyApi = root + "gty/api/",
				GtyAuth = root + "gty/auth",
				GtyW = root + "gty/web",
				Ist = root + "ist",
				Acm = root + "acm",
				AcmAuth = root + "acm/auth",
			};
		}
	}
}
