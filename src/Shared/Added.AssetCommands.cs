global using TabID = EldaTro.Shared.UISection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// The buttons a dialog can answer with.
	/// </summary>
	public enum Buttons { OK = 1, Cancel = 0 }

	/// <summary>
	/// A question with buttons, shown through the platform (Env.Platform.AskDialog); the chosen
	/// button's action runs, a plain button just closes the dialog with its result.
	/// </summary>
	public class LagoDialog_VM
	{
		public readonly string Title;
		public readonly string Message;
		public readonly LagoDialog_BtnVM[] Buttons;
		/// <summary>The dialog's result: the number Done was given, or the plain button's value.</summary>
		public int Result { get; private set; } = -1;

		public LagoDialog_VM(string title, string message, params LagoDialog_BtnVM[] buttons)
		{
			Title = title;
			Message = message;
			Buttons = buttons;
			foreach (LagoDialog_BtnVM button in buttons)
				button.VM = this;
		}

		/// <summary>
		/// Shows the dialog and starts the answer's action; it goes on without holding the caller
		/// (its own messages need the main thread).
		/// </summary>
		public void Show()
		{
			int chosen = Env.Platform.AskDialog(Title, Message, Buttons.Select(b => b.Text).ToArray());
			if (chosen < 0 || chosen >= Buttons.Length)
				return;
			LagoDialog_BtnVM button = Buttons[chosen];
			if (button.Action != null)
				_ = button.Action(button);
			else
				Done((int)button.Button);
		}

		/// <summary>
		/// Closes the dialog with that result.
		/// </summary>
		public void Done(int result)
		{
			Result = result;
		}
	}

	/// <summary>
	/// A dialog button: its text and either an action or a plain answer.
	/// </summary>
	public class LagoDialog_BtnVM
	{
		public readonly string Text;
		public readonly Func<LagoDialog_BtnVM, Task> Action;
		public readonly Buttons Button;
		/// <summary>The dialog the button belongs to.</summary>
		public LagoDialog_VM VM;

		public LagoDialog_BtnVM(string text, Func<LagoDialog_BtnVM, Task> action) { Text = text; Action = action; }

		public LagoDialog_BtnVM(string text, Buttons button) { Text = text; Button = button; }
	}

	/// <summary>
	/// Finder and browser calls of the core, handed to the platform.
	/// </summary>
	public static class NativeCalls
	{
		/// <summary>Reveals the file in Finder.</summary>
		public static void ShowInFinder(string path) => Env.Platform.ShowInOS("{0}", path);

		/// <summary>Opens the address in the web browser.</summary>
		public static void ShowInBrowser(string url) => Env.Platform.ShowInBrowser("{0}", url);
	}

	/// <summary>
	/// The user-interface thread as the core reaches it.
	/// </summary>
	public static class UI
	{
		public static readonly UIDispatcher Dispatcher = new UIDispatcher();
	}

	/// <summary>
	/// Runs actions on the user-interface thread through the platform.
	/// </summary>
	public class UIDispatcher
	{
		public void Invoke(Action action) => Env.Platform.InvokeOnMainThread(action);
	}

	/// <summary>
	/// The contributor service's web address and downloads, as the asset commands use them; the
	/// addresses come from the service mappings (Options.MapESPSITE), empty until the startup
	/// service gave them.
	/// </summary>
	public class ESPWebService
	{
		/// <summary>The contributor site's address (the services setting's scheme, host, port and path).</summary>
		public string Host => App.CUR.Options.Mappings == null ? "" : App.CUR.Options.MapESPSITE.TrimEnd('/');
		/// <summary>The site's route for the account's domain.</summary>
		public string DomainRoute => App.CUR.Admin.DomainIsGETTY ? "Getty" : "iStock";
		/// <summary>Where the last download was saved.</summary>
		public string DownloadURL { get; private set; }

		/// <summary>
		/// Downloads from the contributor site into the user's Downloads folder: a sale's file (a
		/// sale ID) or the search result for a query (keywords already escaped for the address).
		/// The reply's error, if any, is in the response.
		/// </summary>
		public async Task<ESP_Response> DownloadAsync(object what)
		{
			string address = App.CUR.Admin.DomainUrl + (what is Guid sale ? "download/" + sale : "search?phrase=" + what);
			using var client = new System.Net.Http.HttpClient();
			using var reply = await client.GetAsync(address).ConfigureAwait(false);
			if (!reply.IsSuccessStatusCode)
				return new ESP_Response { error = (int)reply.StatusCode + " " + reply.ReasonPhrase };
			string folder = Macro_DownloadSoftUpdate.DownloadsPath;
			System.IO.Directory.CreateDirectory(folder);
			string name = reply.Content.Headers.ContentDisposition?.FileName?.Trim('"') ?? (what is Guid ? what.ToString() : "search");
			DownloadURL = System.IO.Path.Combine(folder, System.IO.Path.GetFileName(name));
			System.IO.File.WriteAllBytes(DownloadURL, await reply.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
			return new ESP_Response();
		}
	}

	/// <summary>
	/// Helpers the asset commands call.
	/// </summary>
	public static class AssetCommandExtensions
	{
		static readonly ESPWebService webService = new ESPWebService();
		static string holdForNetworkUse;

		/// <summary>Passes the value to the function and returns its result.</summary>
		public static R Pipe<T, R>(this T value, Func<T, R> function) => function(value);

		/// <summary>The texts joined by the separator.</summary>
		public static string StringJoin(this IEnumerable<string> texts, string separator) => string.Join(separator, texts);

		/// <summary>True for null or "".</summary>
		public static bool IsEmpty(this string text) => string.IsNullOrEmpty(text);

		/// <summary>The enum member of that name.</summary>
		public static T GetEnum<T>(this string name) where T : struct, Enum => Enum.Parse<T>(name, true);

		/// <summary>Shows the message with that title.</summary>
		public static void Msg(this string message, string title) => Env.Platform.AskDialog(title, message, new string[0]);

		/// <summary>Shows the message with the exception's text.</summary>
		public static void Msg(this Exception exception, string message) => Env.Platform.AskDialog(message, exception.Message, new string[0]);

		/// <summary>Throws when the response carries an error.</summary>
		public static void Check(this ESP_Response response)
		{
			if (!string.IsNullOrEmpty(response?.ErrorStr))
				throw new InvalidOperationException(response.ErrorStr);
		}

		/// <summary>The batches not deleted.</summary>
		public static IEnumerable<Batch> Available(this Batches batches) => batches.AsList;

		/// <summary>The batch of that ID, or null.</summary>
		public static Batch WithID(this IEnumerable<Batch> batches, Guid id) => batches.FirstOrDefault(b => b.ID == id);

		extension(App app)
		{
			/// <summary>The catalogue's data.</summary>
			public App Data => app;

			/// <summary>The section the main window shows; setting it goes there.</summary>
			public TabID ActiveTab
			{
				get => Env.Platform.CurrentSection;
				set => Env.Platform.GotoUISection(value);
			}

			/// <summary>What holds the network at the moment, or null.</summary>
			public string HoldForNetworkUse { get => holdForNetworkUse; set => holdForNetworkUse = value; }
		}

		extension(Session session)
		{
			/// <summary>The contributor service's web access.</summary>
			public ESPWebService WebService => webService;
		}

		extension(Asset asset)
		{
			/// <summary>The asset's keywords as one comma-separated text.</summary>
			public string Keywordset => string.Join(", ", asset.KeywordList);
			/// <summary>The ID of the asset's first sale (the sales of its agency number); null until it sold.</summary>
			public Guid? ESPSaleID => App.CUR.Sales.AsList.Where(s => s.Asset == asset).OrderBy(s => s.SalesDate).FirstOrDefault()?.ID;
			/// <summary>The brief the asset's batch answers; null for none.</summary>
			public Guid? ESPRequestID => App.CUR.Batches.AsList.FirstOrDefault(b => b.ID == asset.BatchID)?.BriefID is string briefID ? App.CUR.Briefs.AsList.FirstOrDefault(b => b.ESPID == briefID)?.ID : null;
			/// <summary>The video's ID, for video assets only.</summary>
			public Guid? VideoAssetID => asset.AssetType == AssetType.CreativeVideo || asset.AssetType == AssetType.EditorialVideo ? asset.ID : null;
		}
	}

	/// <summary>
	/// One keyword of a keyword set.
	/// </summary>
	public record KeywordEntry(string Main);
}
