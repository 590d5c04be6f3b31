/*
 * Drives the running program end to end against a ServicesStandIn HTTP server. Each test calls
 * Start to get a fresh data folder, a free port and the program pointed at that server through
 * ELDATRO_SERVICES_URL. It then works the UI on the main thread and checks the catalogue, the
 * program's printed output and what the server recorded. SignIn clicks Log In, reads the login URL
 * the program printed and posts the form itself, so later requests run signed in. Data the service
 * should return is posted as JSON to the server's standin/ paths before the program's own request
 * runs. Each test calls Stop from its finally block.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using AppKit;
using EldaTro.Shared;
using ServicesServer;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The contributor service's jobs, run through the program against the services' stand-in.
	/// </summary>
	public class ContributorServiceTests
	{
		/// <summary>
		/// One client is shared by every Post call, including those KeywordPaneTests makes through
		/// this class.
		/// </summary>
		static readonly HttpClient Http = new HttpClient();

		/// <summary>
		/// A fresh data folder, the services' stand-in on a free port and the program pointed at it.
		/// </summary>
		internal static (ProgramRunner program, ServicesStandIn services) Start()
		{
			// The data folder is made fresh before the program starts, so no sign-in, account or
			// catalogue from an earlier test is loaded.
			ProgramRunner.NewDataFolder();
			// Tests concatenate paths such as standin/keywords straight onto Root, so the base URL
			// is given with its trailing slash.
			var services = new ServicesStandIn("http://127.0.0.1:" + ProgramRunner.FreePort() + "/");
			// The variable is set before ProgramRunner.Start so the program reads this address at
			// launch; site pages are later checked to open under the same Root.
			Environment.SetEnvironmentVariable("ELDATRO_SERVICES_URL", services.Root);
			var program = ProgramRunner.Start();
			// Asserting the main window line makes a launch that never shows it fail here rather
			// than at a later outlet lookup.
			Assert.True(program.Printed("window shown: MainWindow"));
			return (program, services);
		}

		/// <summary>
		/// Closes the windows the test opened, quits the program and stops the stand-in.
		/// </summary>
		internal static void Stop(ProgramRunner program, ServicesStandIn services)
		{
			// PreferencesController is null when the test never opened Preferences, hence the
			// null-conditional call.
			program.OnMainThread(() => MacPlatform.Default.PreferencesController?.Close());
			// Quit is asserted, so a program that does not exit fails the test before the server
			// is disposed.
			Assert.True(program.Quit());
			services.Dispose();
		}

		/// <summary>A stand-in call or a form post, as a test or the user's browser makes it.</summary>
		internal static string Post(string url, string body, string type = "application/json")
		{
			// Blocks on Result because the tests run synchronously; only the reply body is
			// returned and the status code is not looked at.
			var reply = Http.PostAsync(url, new StringContent(body, Encoding.UTF8, type)).Result;
			return reply.Content.ReadAsStringAsync().Result;
		}

		/// <summary>
		/// Clicks Log In in Preferences and answers the login window the program opened with the
		/// user name and password, as the user does in the browser.
		/// </summary>
		internal static void SignIn(ProgramRunner program, string user, string password)
		{
			// The Preferences menu item is found by its outlet name on the application delegate
			// and clicked on the main thread, where AppKit controls are driven.
			var menuPreferences = ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuPreferences");
			program.OnMainThread(() => menuPreferences.PerformClick());
			Assert.True(program.Printed("window shown: Preferences"));
			// Counts the URLs printed so far, so the wait below can tell the login URL this click
			// opens from any printed earlier in the same run.
			int before = Regex.Matches(program.Output.ToString(), "open url: ").Count;
			program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(MacPlatform.Default.PreferencesController, "loginButtonESP").PerformClick(null));
			// The login URL is printed some time after the click, so both conditions are polled:
			// at least one login URL and more URLs than before.
			Assert.True(ProgramRunner.WaitFor(() => Regex.Matches(program.Output.ToString(), "open url: (\\S*esp/auth/login\\S*)").Count > 0
				&& Regex.Matches(program.Output.ToString(), "open url: ").Count > before));
			// Last() takes the newest login URL, the one this click opened; the group captures
			// everything up to the next whitespace.
			string url = Regex.Matches(program.Output.ToString(), "open url: (\\S*esp/auth/login\\S*)").Last().Groups[1].Value;
			// Query keeps its leading '?', so splitting on '=' and taking index 1 yields the first
			// parameter's value; for example, '?x=abc' gives 'abc'.
			string session = new Uri(url).Query.Split('=')[1];
			// The form goes to the URL without its query, as a browser submits it. User and
			// password are escaped so characters such as '&' or '=' cannot split the body. An
			// empty password is still sent, which the refused sign-in test uses.
			Post(url.Split('?')[0], "session=" + session + "&username=" + Uri.EscapeDataString(user) + "&password=" + Uri.EscapeDataString(password), "application/x-www-form-urlencoded");
		}

		/// <summary>
		/// Assets of files in the folder (random bytes), with titles and captions, in the batch, added
		/// to the catalogue with the given upload status.
		/// </summary>
		internal static System.Collections.Generic.List<Asset> AddAssets(ProgramRunner program, Batch batch, string folder, AssetStatus status, params string[] names)
		{
			// File i gets 20000 + i random bytes, so the files differ in size and content and none
			// holds a real picture; for example, the second name gets 20001 bytes, 'Title 1' and
			// 'Caption 1'.
			var assets = names.Select((name, i) =>
			{
				var asset = new Asset { ID = Guid.NewGuid(), FileOrigPath = System.IO.Path.Combine(folder, name), Title = "Title " + i, Description = "Caption " + i };
				System.IO.File.WriteAllBytes(asset.FileOrigPath, System.Security.Cryptography.RandomNumberGenerator.GetBytes(20000 + i));
				asset.UploadStatus = status;
				return asset;
			}).ToList();
			// The catalogue is changed on the main thread. The batch is added first, and each
			// asset goes into App.CUR.Assets before batch.AddAsset links its ID.
			program.OnMainThread(() =>
			{
				App.CUR.Batches.Add(batch);
				foreach (Asset asset in assets)
				{
					App.CUR.Assets.Add(asset);
					batch.AddAsset(asset.ID);
				}
			});
			// The same Asset objects placed in the catalogue are returned, so tests read upload
			// results such as ESPID and UploadStatus straight from them.
			return assets;
		}

		/// <summary>
		/// The Preferences login result box shows 'OK_User=' followed by the user name after a good
		/// sign-in, or the service's error text after a refusal.
		/// </summary>
		static string LoginResult() => ProgramRunner.Outlet<NSBox>(MacPlatform.Default.PreferencesController, "loginResultESP").Title;

		[Fact]
		public void SignInFromPreferencesKeepsTheTokenAndTheAccountButtonShowsTheUser()
		{
			var (program, services) = Start();
			try
			{
				SignIn(program, "alice", "secret");
				// Sign-in completes some time after the form post, so each outcome is polled with
				// WaitFor, and the current value is passed as the failure message.
				Assert.True(ProgramRunner.WaitFor(() => LoginResult() == "OK_User=alice"), LoginResult());
				Assert.True(App.CUR.Admin.ESPLoginData.LoginIsOk);
				Assert.True(ESPAuth.Default.IsLoggedIn);
				var accountStatus = ProgramRunner.Outlet<NSButton>(MacPlatform.Default.MainWindowController, "accountStatus");
				// The main window's accountStatus button takes the reported user name as its title
				// once the sign-in is done.
				Assert.True(ProgramRunner.WaitFor(() => accountStatus.Title == "alice"), accountStatus.Title);

				// The account button signs in again: it opens a new login window.
				int opened = Regex.Matches(program.Output.ToString(), "open url: \\S*esp/auth/login").Count;
				program.OnMainThread(() => accountStatus.PerformClick(null));
				Assert.True(ProgramRunner.WaitFor(() => Regex.Matches(program.Output.ToString(), "open url: \\S*esp/auth/login").Count == opened + 1));
				// Cancel ends the login flow the account button started, and the IsBusy wait lets
				// it finish before the program quits.
				Macros.FormLogin.Cancel();
				Assert.True(ProgramRunner.WaitFor(() => !Macros.FormLogin.IsBusy));

				// The sign-in is kept: at the next start its token is refreshed.
				program.OnMainThread(() => MacPlatform.Default.PreferencesController?.Close());
				Assert.True(program.Quit());
				// No NewDataFolder here: the kept data folder still holds the sign-in, so the new
				// run refreshes its token and reports the user again.
				program = ProgramRunner.Start();
				Assert.True(program.Printed("window shown: MainWindow"));
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn && App.CUR.Admin.ReportedUsername == "alice"), program.Output.ToString());
				// Preferences show the kept sign-in.
				var menuPreferences = ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuPreferences");
				program.OnMainThread(() => menuPreferences.PerformClick());
				Assert.True(program.Printed("window shown: Preferences"));
				// loginStatusTextESP shows the kept sign-in's user name without a new login.
				Assert.Equal("alice", ProgramRunner.Outlet<NSBox>(MacPlatform.Default.PreferencesController, "loginStatusTextESP").Title);

				// Started on an account that is not signed in, a switch to the signed-in one: the account button names its user.
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(MacPlatform.Default.PreferencesController, "addAccount").PerformClick(null));
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(MacPlatform.Default.PreferencesController, "restart").PerformClick(null));
				Assert.True(program.Quit());
				program = ProgramRunner.Start();
				Assert.True(program.Printed("window shown: MainWindow"));
				// Outlets are looked up again after each start, because the earlier button
				// belonged to the run that quit.
				accountStatus = ProgramRunner.Outlet<NSButton>(MacPlatform.Default.MainWindowController, "accountStatus");
				string notSignedIn = accountStatus.Title;
				Assert.NotEqual("alice", notSignedIn);
				program.OnMainThread(() => menuPreferences.PerformClick());
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(MacPlatform.Default.PreferencesController, "account0").PerformClick(null));
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(MacPlatform.Default.PreferencesController, "restart").PerformClick(null));
				// Here restart switches accounts inside the running program: the same
				// accountStatus outlet is polled afterwards without a new Start. Button account0
				// selects folder Account1, and account1 selects Account2, so the button indices
				// run one below the folder numbers.
				Assert.Equal("Account1", App.CUR.Options.ActiveAccountDirName);
				Assert.True(ProgramRunner.WaitFor(() => accountStatus.Title == "alice"), accountStatus.Title);
				// Its kept sign-in is refreshed, as at the start.
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
				// And back to the account that is not signed in: the button is as at its start.
				program.OnMainThread(() => menuPreferences.PerformClick());
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(MacPlatform.Default.PreferencesController, "account1").PerformClick(null));
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(MacPlatform.Default.PreferencesController, "restart").PerformClick(null));
				Assert.Equal("Account2", App.CUR.Options.ActiveAccountDirName);
				Assert.True(ProgramRunner.WaitFor(() => accountStatus.Title == notSignedIn), accountStatus.Title);
				// Through the signed-in account and straight back: its sign-in's refresh does not land in this one.
				program.OnMainThread(() => { App.CUR.SwitchAccount("Account1"); App.CUR.SwitchAccount("Account2"); });
				System.Threading.Thread.Sleep(1000);
				Assert.True(string.IsNullOrEmpty(App.CUR.Admin.ReportedUsername), App.CUR.Admin.ReportedUsername);
			}
			finally
			{
				Stop(program, services);
			}
		}

		[Fact]
		public void ARefusedSignInShowsTheServicesError()
		{
			var (program, services) = Start();
			try
			{
				// An empty password is refused by the service; the test checks that its message is
				// shown and that neither login flag is set.
				SignIn(program, "bob", "");
				Assert.True(ProgramRunner.WaitFor(() => LoginResult() == "A user name and a password are needed."), LoginResult());
				Assert.False(App.CUR.Admin.ESPLoginData.LoginIsOk);
				Assert.False(ESPAuth.Default.IsLoggedIn);
			}
			finally
			{
				Stop(program, services);
			}
		}
	
		[Fact]
		public void SyncBringsTheBatchStatusAndAReviewIntoTheCatalogueAndTheReviewsGrid()
		{
			var (program, services) = Start();
			try
			{
				SignIn(program, "carol", "pw");
				// Waiting for the reported user name, not just IsLoggedIn, makes sure the account
				// data the later calls use has arrived.
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn && App.CUR.Admin.ReportedUsername == "carol"));
				var batch = new Batch { Name = "Harbour", Note = "Low tide" };
				var asset = AddAssets(program, batch, System.IO.Directory.CreateTempSubdirectory().FullName, AssetStatus.QueuedForUpload, "harbour.jpg")[0];
				// MasterID is set after the asset is added; the recent-activity data posted below
				// names this asset by master_id 'm1'.
				asset.MasterID = "m1";
				// The batch goes to the service, with its note, as the program creates batches there.
				Macros.UpdateBatches.Request(batch.ID);
				Assert.True(ProgramRunner.WaitFor(() => batch.ESPID != null), "batch not created");
				Assert.Equal("Harbour", services.Batches[batch.ESPID]["submission_name"].ToString());
				Assert.Equal("Low tide", services.Batches[batch.ESPID]["note"]?.ToString());
				Assert.True(ProgramRunner.WaitFor(() => batch.Status == BatchStatus.Pending));
				// The upload keeps the asset's contribution id.
				int uploadsBefore = App.CUR.History.AsList.Count;
				program.OnMainThread(() => MacPlatform.Default.StartUpload());
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Count == uploadsBefore + 1 && asset.ESPID != null), "not uploaded");

				// The service closes the batch and reviews the asset.
				Post(services.Root + "standin/batch_status", new JsonObject { ["id"] = batch.ESPID, ["status"] = "closed" }.ToJsonString());
				Post(services.Root + "standin/reviews", new JsonObject
				{
					["id"] = "r-1", ["batch_id"] = batch.ESPID, ["status"] = "review", ["note"] = "Soft focus",
					["contribution_ids"] = new JsonArray(asset.ESPID),
					["review_rejection_reasons"] = new JsonArray(new JsonObject { ["id"] = 7, ["title"] = "Focus", ["description"] = "The subject is not sharp." }),
				}.ToJsonString());

				// Activity is matched to assets by master_id; the totals of 3 views and 2
				// interactions go to the Admin figures, and the asset's view_count goes to
				// RecentViews.
				Post(services.Root + "standin/recent_activity", new JsonObject
				{
					["total_views"] = 3, ["total_interactions"] = 2,
					["assets"] = new JsonArray(new JsonObject { ["master_id"] = "m1", ["istock_file_id"] = "123", ["view_count"] = 3 }),
				}.ToJsonString());
				int historyBefore = App.CUR.History.AsList.Count;
				// The sync is done once one more history item exists; the batch status and figures
				// are still polled, as they may be applied separately.
				Macros.Sync.Request();
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Count == historyBefore + 1), "no history item");
				Assert.Equal(HistoryItemType.Sync, App.CUR.History.AsList.Last().Type);
				Assert.True(ProgramRunner.WaitFor(() => batch.Status == BatchStatus.Closed));
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Admin.LastRecentActivityViews == 3 && App.CUR.Admin.LastRecentActivityInteractions == 2));
				Assert.Equal("1 / 1", App.CUR.History.AsList.Last().Result);
				Assert.Equal(3, asset.RecentViews);
				// A second sync reads the service's new figures.
				Post(services.Root + "standin/recent_activity", new JsonObject
				{
					["total_views"] = 5, ["total_interactions"] = 2,
					["assets"] = new JsonArray(new JsonObject { ["master_id"] = "m1", ["istock_file_id"] = "123", ["view_count"] = 5 }),
				}.ToJsonString());
				// Saving before the second sync makes the IsDiskDirty wait below depend on the
				// change that sync makes to the asset.
				program.OnMainThread(App.CUR.Save);
				Macros.Sync.Request();
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Admin.LastRecentActivityViews == 5 && asset.RecentViews == 5), "activity not read again");
				// The asset's new figures are saved.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Assets.IsDiskDirty));
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Reviews.AsList.Count == 1));
				Review review = Assert.Single(App.CUR.Reviews.AsList);
				Assert.Equal("r-1", review.ESPID);
				// A review posted with status 'review' and a rejection reason is read as
				// ReviewStatus.Rejected, with the reason's title kept.
				Assert.Equal(ReviewStatus.Rejected, review.Status);
				Assert.Equal("Focus", Assert.Single(review.Reasons).Title);
				Assert.Equal(batch.ID, review.BatchID);
				// FirstAsset is the very Asset in the catalogue, found through the contribution id
				// the review names.
				Assert.Same(asset, review.FirstAsset);
				// The batch's counts follow the review: reviewed, none pending.
				Assert.True(ProgramRunner.WaitFor(() => batch.ReviewedCount == 1 && batch.PendingCount == 0));

				// The section is switched and its controller read on the main thread. The cast
				// leaves reviews null if another section is showing, which the NotNull check
				// catches.
				program.OnMainThread(() => MacPlatform.Default.MainWindowController.GoToUISection(UISection.Reviews));
				ReviewListController reviews = null;
				program.OnMainThread(() => reviews = MacPlatform.Default.MainWindowController.SectionController as ReviewListController);
				Assert.NotNull(reviews);
				Assert.True(ProgramRunner.WaitFor(() => reviews.Grid.ItemCount == 1));

				// Copy puts the review with its reasons on the clipboard; Delete takes it out.
				program.OnMainThread(() => ProgramRunner.Outlet<NSDMTableView>(reviews, "grid").SelectRow(0, false));
				program.OnMainThread(() => reviews.Exec(ReviewGridCommand.Copy));
				string copied = NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString);
				// The copied line is semicolon separated: review id, status, batch name and note,
				// with the reason's title also in the text.
				Assert.Contains("r-1;Rejected;Harbour;Soft focus", copied);
				Assert.Contains("Focus", copied);
				program.OnMainThread(() => reviews.Exec(ReviewGridCommand.ViewOnESPSite));
				// ViewOnESPSite prints a URL ending in the contribution's page, built from the
				// asset's ESPID.
				Assert.True(program.Printed("/contributions/" + asset.ESPID), program.Output.ToString());
				program.OnMainThread(() => reviews.Exec(ReviewGridCommand.Delete));
				// Delete removes the review from both the catalogue and the grid, so both counts
				// are polled together.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Reviews.Count == 0 && reviews.Grid.ItemCount == 0));
			}
			finally
			{
				Stop(program, services);
			}
		}
	
		[Fact]
		public void KeywordSuggestionsAndLookupsComeFromTheServicesKeywords()
		{
			var (program, services) = Start();
			try
			{
				SignIn(program, "fay", "pw");
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
				// Two service keywords are posted: term 42 'harbour' with the alias 'port', and
				// term 7 'boat'.
				Post(services.Root + "standin/keywords", new JsonArray(
					new JsonObject { ["term_id"] = "42", ["term"] = "harbour", ["aliases"] = new JsonArray("port") },
					new JsonObject { ["term_id"] = "7", ["term"] = "boat" }).ToJsonString());

				Macros.GetTextualSuggestions.RequestIfNeeded("harbour at dusk");
				Assert.True(ProgramRunner.WaitFor(() => Macros.GetTextualSuggestions.SuggestionsAvailable));
				// Only term 42 is suggested: 'harbour' occurs in 'harbour at dusk' and 'boat' does
				// not.
				Assert.Equal(new[] { 42 }, Macros.GetTextualSuggestions.SuggestedTermRefs.ToArray());

				// Found gets one key per looked-up word. 'sky' matches nothing and gets an empty
				// list, so waiting for its key waits for the whole lookup. 'port' resolves through
				// its alias to term 42.
				Macros.LookupKeywords.Request(new[] { "port", "sky" });
				Assert.True(ProgramRunner.WaitFor(() => Macros.LookupKeywords.Found.ContainsKey("sky")));
				Assert.Equal(42, Assert.Single(Macros.LookupKeywords.Found["port"]).TermID);
				Assert.Empty(Macros.LookupKeywords.Found["sky"]);
			}
			finally
			{
				Stop(program, services);
			}
		}
	
		[Fact]
		public void DownloadAndSearchOfAnAssetOnSaleSaveTheSitesFilesInDownloadsAndItsPageOpens()
		{
			// HOME is pointed at a new temp folder, so downloads land in its Downloads folder and
			// can be read back; the old value is restored in finally.
			string home = Environment.GetEnvironmentVariable("HOME");
			string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "eldatro-home-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable("HOME", folder);
			var (program, services) = Start();
			try
			{
				Guid sale = Guid.NewGuid();
				// The sale's content is base64 of three bytes, which the download must write
				// unchanged to a file named after the sale's name.
				Post(services.Root + "standin/sales", new JsonArray(new JsonObject
				{
					["id"] = sale.ToString(), ["name"] = "alps.jpg", ["keywords"] = new JsonArray("red car", "sky"), ["content"] = Convert.ToBase64String(new byte[] { 1, 2, 3 }),
				}).ToJsonString());
				// The asset is on sale: a sale of the statements names its agency number.
				var batch = new Batch { ID = Guid.NewGuid(), ESPID = "B9", BriefID = "31" };
				// The brief's ESPID '31' matches the batch's BriefID, which is how ViewBrief below
				// finds the brief page.
				var brief = new Brief { ID = Guid.NewGuid(), ESPID = "31" };
				var asset = new Asset { ID = Guid.NewGuid(), MasterID = "M7", KeywordList = new[] { "red car", "sky" } };
				var assets = new System.Collections.Generic.List<Asset> { asset };
				program.OnMainThread(() =>
				{
					App.CUR.Batches.Add(batch);
					App.CUR.Briefs.Add(brief);
					App.CUR.Assets.Add(asset);
					batch.AddAsset(asset.ID);
					// The sale reaches the asset through AssetMasterID 'M7', the asset's MasterID.
					App.CUR.Sales.Add(new Sale { ID = sale, AssetMasterID = "M7", SalesDate = new DateTime(2024, 1, 5) });
				});

				// Download prints 'reveal: ' with the saved path once the file is written under
				// the HOME set above.
				program.OnMainThread(() => AssetGrid.CommandExec(AssetGridCommand.Download, assets));
				string file = System.IO.Path.Combine(folder, "Downloads", "alps.jpg");
				Assert.True(program.Printed("reveal: " + file), program.Output.ToString());
				Assert.Equal(new byte[] { 1, 2, 3 }, System.IO.File.ReadAllBytes(file));

				// GoogleSearch also saves its result to Downloads, as search.json, and the result
				// names the sale's id.
				program.OnMainThread(() => AssetGrid.CommandExec(AssetGridCommand.GoogleSearch, assets));
				string result = System.IO.Path.Combine(folder, "Downloads", "search.json");
				Assert.True(program.Printed("reveal: " + result), program.Output.ToString());
				Assert.Contains(sale.ToString(), System.IO.File.ReadAllText(result));

				program.OnMainThread(() => AssetGrid.CommandExec(AssetGridCommand.ViewOnWebsite, assets));
				// The website page is built from Root and the sale's id, so it only exists for an
				// asset that has a sale.
				Assert.True(program.Printed("open url: " + services.Root + "esp/site/istock/asset/" + sale));

				// The batch's and the brief's pages are on the site of the services setting.
				program.OnMainThread(() => AssetGrid.CommandExec(AssetGridCommand.ViewOnESPSite, assets));
				// ViewOnESPSite uses the batch's ESPID 'B9', and ViewBrief puts the brief's id 31
				// into the brief-page parameter, both under Root.
				Assert.True(program.Printed("open url: " + services.Root + "esp/site/iStock/submit/photos/B9"), program.Output.ToString());
				program.OnMainThread(() => AssetGrid.CommandExec(AssetGridCommand.ViewBrief, assets));
				Assert.True(program.Printed("open url: " + services.Root + "esp/site/istock/pitch-it/contributor-briefs/?type=&geography=0&assetType=0&brief-page=31"), program.Output.ToString());

				// An earlier sale the site does not have is reported, not saved; an asset not on sale has no
				// page on the website.
				program.OnMainThread(() => App.CUR.Sales.Add(new Sale { ID = Guid.NewGuid(), AssetMasterID = "M7", SalesDate = new DateTime(2000, 1, 1) }));
				program.OnMainThread(() => AssetGrid.CommandExec(AssetGridCommand.Download, assets));
				Assert.True(program.Printed("alert: Download failed! download request failed | 404"), program.Output.ToString());
				// With MasterID 'M8' no sale names the asset, so no website page can be built and
				// an error alert is shown instead.
				asset.MasterID = "M8";
				program.OnMainThread(() => AssetGrid.CommandExec(AssetGridCommand.ViewOnWebsite, assets));
				Assert.True(program.Printed("alert: Error | Cannot show asset website"), program.Output.ToString());
			}
			finally
			{
				Stop(program, services);
				Environment.SetEnvironmentVariable("HOME", home);
			}
		}

		[Fact]
		public void TheSitePagesOpenAndTheServicesFieldRulesAndValuesAreRead()
		{
			var (program, services) = Start();
			try
			{
				// Opening the site needs no sign-in: the menu item opens Root plus esp/site/app.
				var menuGoToESP = ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuGoToESP");
				program.OnMainThread(() => menuGoToESP.PerformClick());
				Assert.True(program.Printed("open url: " + services.Root + "esp/site/app"));

				SignIn(program, "gus", "pw");
				// Signing in comes first because GetFieldRestrictions takes Admin.UserID, which
				// the sign-in fills.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Admin.ReportedUsername == "gus"));
				// Rules for model class 'image': a max batch size of 50, and a caption that is
				// read only, required for publish and defaults to 'none'.
				Post(services.Root + "standin/field_restrictions/image", new JsonObject
				{
					["model_class"] = "image", ["max_batch_size"] = 50,
					["body"] = new JsonObject { ["caption"] = new JsonObject { ["restriction"] = "read_only", ["required_for_publish"] = true, ["default_value"] = "none" } },
				}.ToJsonString());
				Post(services.Root + "standin/controlled_values", new JsonObject { ["frame_rate"] = new JsonArray("25", "30") }.ToJsonString());

				// ESPCmd is called directly on the test thread and blocked on with Result,
				// bypassing the UI.
				ESP_FieldRestrictions rules = ESPCmd.GetFieldRestrictions(App.CUR.Admin.UserID, "image", System.Threading.CancellationToken.None).Result;
				Assert.Equal(50, rules.MaxBatchSize);
				ESP_FieldRestriction caption = rules.Rules["caption"];
				Assert.True(caption.ReadOnly && caption.RequiredForPublish && caption.HasDefault);
				Assert.Equal("none", caption.DefaultStr);
				ESP_ControlledValues values = ESPCmd.GetControlledValues(System.Threading.CancellationToken.None).Result;
				Assert.Contains("30", values["frame_rate"].ToString());

				var batch = new Batch { Name = "Quay", ESPID = "b-9" };
				// GoToBatch with 'ESP' opens the batch's page from its ESPID alone; the batch is
				// never added to the catalogue.
				program.OnMainThread(() => BatchGrid.CommandExec(BatchGridCommand.GoToBatch, new System.Collections.Generic.List<Batch> { batch }, "ESP"));
				Assert.True(program.Printed("open url: " + services.Root + "esp/site/app/submission_batches/b-9"));
			}
			finally
			{
				Stop(program, services);
			}
		}
	
		[Fact]
		public void UploadSendsTwoAssetsAndTheirReleaseWithMetadataAndPartsAndSubmits()
		{
			var (program, services) = Start();
			try
			{
				SignIn(program, "hal", "pw");
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
				string folder = System.IO.Directory.CreateTempSubdirectory().FullName;
				// One three-byte release file is shared by both assets, so the upload should send
				// it exactly once.
				var release = new Release { Name = "Model Ann", FilePath = System.IO.Path.Combine(folder, "ann.pdf") };
				System.IO.File.WriteAllBytes(release.FilePath, new byte[] { 1, 2, 3 });
				// BriefID and Type are set only locally; the checks after the upload show the
				// service's reply does not overwrite them.
				var batch = new Batch { Name = "Dock", BriefID = "b-4", Type = BatchType.EditorialStill };
				var assets = AddAssets(program, batch, folder, AssetStatus.QueuedForUpload, "pier.jpg", "crane.jpg");
				foreach (Asset asset in assets)
				{
					asset.ReleaseRefs = new ReleaseRefs();
					asset.ReleaseRefs.Add(new ReleaseRef(release));
				}

				int historyBefore = App.CUR.History.AsList.Count;
				// Saving first makes the IsDiskDirty check after the upload show that the batch's
				// new service id was marked for saving.
				program.OnMainThread(App.CUR.Save);
				program.OnMainThread(() => MacPlatform.Default.StartUpload());
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Count == historyBefore + 1), "no history item");
				HistoryItem item = App.CUR.History.AsList.Last();
				Assert.Equal(HistoryItemType.Upload, item.Type);
				// The upload history item reads '2 / 2', one for each asset.
				Assert.Equal("2 / 2", item.Result);

				Assert.NotNull(batch.ESPID);
				// The batch's service id is saved.
				Assert.True(App.CUR.Batches.IsDiskDirty);
				// The service's reply carries no brief or type: the batch keeps its own.
				Assert.Equal("b-4", batch.BriefID);
				Assert.Equal(BatchType.EditorialStill, batch.Type);
				foreach (Asset asset in assets)
				{
					Assert.Equal(AssetStatus.Submitted, asset.UploadStatus);
					// The server keeps contributions by their id, which the program stored as the
					// asset's ESPID.
					JsonObject contribution = services.Contributions[asset.ESPID];
					Assert.Equal(batch.ESPID, contribution["submission_batch_id"].ToString());
					Assert.Equal("submitted", contribution["status"].ToString());
					Assert.Equal(System.IO.Path.GetFileName(asset.FileOrigPath), contribution["name"].ToString());
					Assert.Equal(asset.Title, contribution["metadata"]["headline"].ToString());
					Assert.Equal(asset.Description, contribution["metadata"]["caption"].ToString());
					// Parts are keyed 'contribution/', then the id, then the part number. Each
					// file is sent whole as part 1, and its single etag matches.
					Assert.Equal(System.IO.File.ReadAllBytes(asset.FileOrigPath), services.Parts["contribution/" + asset.ESPID + "/1"]);
					Assert.Single(contribution["etags"].AsArray());
					Assert.Single(contribution["release_ids"].AsArray());
				}
				// Both assets refer to the same Release, so exactly one release is uploaded and it
				// is tied to the batch's ESPID.
				JsonObject uploadedRelease = Assert.Single(services.Releases.Values);
				Assert.Equal(batch.ESPID, uploadedRelease["batch_espid"].ToString());
				Assert.Equal(new byte[] { 1, 2, 3 }, services.Parts["release/" + uploadedRelease["id"] + "/1"]);

				// A sync reads a review of both assets into one review that names each once.
				Post(services.Root + "standin/reviews", new JsonObject
				{
					["id"] = "r-2", ["batch_id"] = batch.ESPID, ["status"] = "review",
					["contribution_ids"] = new JsonArray(assets[0].ESPID, assets[1].ESPID),
				}.ToJsonString());
				Macros.Sync.Request();
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Last().Type == HistoryItemType.Sync), "sync failed");
				// A review naming both contributions becomes one review whose AssetIDs list each
				// asset once, in the assets' order.
				Assert.Equal(assets.Select(a => a.ID), Assert.Single(App.CUR.Reviews.AsList).AssetIDs);
				// The Assets grid shows the date the service took each asset in.
				StatementTests.Select(program, UISection.Assets);
				var pane = Assert.IsType<AssetListController>(MacPlatform.Default.MainWindowController.SectionController);
				program.OnMainThread(() => pane.Grid.Reload());
				var cells = StatementTests.Cells(pane.Grid, ProgramRunner.Outlet<NSDMTableView>(pane, "grid"), pane.Grid.Items.IndexOf(assets[0]));
				// The Asset_UploadedAt cell shows the contribution's submitted_at, parsed and
				// formatted with DateTime's default ToString.
				Assert.Equal(DateTime.Parse(services.Contributions[assets[0].ESPID]["submitted_at"].ToString()).ToString(), cells[nameof(ColumnID.Asset_UploadedAt)]);
			}
			finally
			{
				Stop(program, services);
			}
		}
	}
}
