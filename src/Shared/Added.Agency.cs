using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// A bearer token of the agency's sign-in service (GTYAuth keeps one per site); it counts as
	/// expired tolerance seconds early.
	/// </summary>
	public class GTY_AuthToken : IAPI_Response
	{
		protected const int tolerance = 60;
		private string _access_token;
		private string _token_type;
		private int _expires_in;
		private readonly DateTime timestamp = DateTime.UtcNow;

		public string access_token { set { _access_token = value; } }
		public string token_type { set { _token_type = value; } }
		public int expires_in { set { _expires_in = value; } }
		public string ErrorStr => null;

		/// <summary>The access token while it is valid, else null.</summary>
		public string Token => !string.IsNullOrEmpty(_access_token) && timestamp.AddSeconds(_expires_in - tolerance) > DateTime.UtcNow ? _access_token : null;
	}

	/// <summary>
	/// Base of the marketplace API's (JAG) replies.
	/// </summary>
	public class JAG_Response : IAPI_Response
	{
		public string Status;
		public virtual string ErrorStr => Status == "ok" ? null : Status;
	}

	/// <summary>
	/// The reply JAG gives for a request that did not go through.
	/// </summary>
	public class JAG_ESP_Response : JAG_Response
	{
	}

	/// <summary>
	/// Decoding of the agency services' JSON replies: names as written, public fields and set-only
	/// properties included.
	/// </summary>
	public class PS : Singleton<PS>
	{
		public T Decode<T>(string text) => Utility.JsonDeserializeFromString<T>(text);
	}

	/// <summary>
	/// Trace output of the Mac build.
	/// </summary>
	public static class DebugLog
	{
		/// <summary>Writes the line to the debug trace (the Mac build's log).</summary>
		public static void IfMac(string text) => System.Diagnostics.Debug.WriteLine(text);
	}

	/// <summary>
	/// The asset's fields the agency's portfolio fills (Macros.GetPortfolio).
	/// </summary>
	public partial class Asset
	{
		/// <summary>The asset's number on the iStock site.</summary>
		public long IStockID { get => _this.IStockID; set => _this.IStockID = value; }
		/// <summary>The artist the agency names for the asset.</summary>
		public string ArtistName { get => _this.ArtistName; set => _this.ArtistName = value; }
		/// <summary>When the agency published the asset.</summary>
		public DateTime? ESPPublishedAt { get => _this.ESPPublishedAt; set => _this.ESPPublishedAt = value; }
		/// <summary>Whether the portfolio import found the asset published: null while that is not known.</summary>
		public bool? Published => _this.PublishedValid ? _this.PublishedIST || _this.PublishedGTY : null;

		/// <summary>Records where the portfolio import found the asset published (iStock or Getty), or that it found it nowhere.</summary>
		public void SetPublished(bool onIStock, bool onGetty)
		{
			_this.PublishedValid = true;
			_this.PublishedIST = onIStock;
			_this.PublishedGTY = onGetty;
		}
	}

	public partial class ACM
	{
		/// <summary>
		/// The locale the agency's sites answer in: the user interface's language, else en-US.
		/// </summary>
		public string ImageLocale => string.IsNullOrEmpty(App.Language?.CultureInfo?.Name) ? "en-US" : App.Language.CultureInfo.Name;
	}

	/// <summary>
	/// Statement periods as the statements site (ACM) names them.
	/// </summary>
	public static class StatementPeriodExtensions
	{
		static readonly string[] Formats = { "yyyy-MM", "yyyyMM", "yyyy-MM-dd", "MMM yyyy", "MMMM yyyy", "MM/yyyy" };

		/// <summary>
		/// The first day of the period's month ("2024-01", "202401", "Jan 2024", "January 2024",
		/// "01/2024"); DateTime.MinValue for text that names no month.
		/// </summary>
		public static DateTime ToStatementPeriodDate(this string value)
		{
			if (DateTime.TryParseExact(value?.Trim(), Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
				return new DateTime(date.Year, date.Month, 1);
			return DateTime.MinValue;
		}
	}

	/// <summary>
	/// The agency-service requests the clients share: a form post, a JSON reply read by PS.
	/// </summary>
	public static class AgencyHttp
	{
		/// <summary>Posts the form and gives the response (the caller disposes it).</summary>
		public static Task<HttpResponseMessage> PostForm(HttpClient client, string url, IDictionary<string, string> form, CancellationToken cancellationToken) =>
			client.PostAsync(url, new FormUrlEncodedContent(form), cancellationToken);

		/// <summary>The form of a user name and password.</summary>
		public static Dictionary<string, string> CredentialsForm(Credentials credentials) =>
			new Dictionary<string, string> { ["username"] = credentials?.Username ?? "", ["password"] = credentials?.Password ?? "" };
	}
}
