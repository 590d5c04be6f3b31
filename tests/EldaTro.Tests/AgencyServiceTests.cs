/*
 * Runs the program against a local services server to check the agency features. Sync fetches
 * boards and statement periods, Preferences verifies site credentials and imports the portfolio,
 * and imported sales feed the boards' totals. The helpers seed the server by posting JSON for
 * accounts, boards, portfolio entries and statements. They sign in to the contributor service when
 * sync needs it, and they run sync from the Sync section and wait for one more Sync History item.
 * The rule tests call Match, NewPeriods, StatementDownloadDue and ByBoard directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using AppKit;
using EldaTro.Shared;
using ServicesServer;
using Xunit;
using static EldaTro.Tests.ContributorServiceTests;

namespace EldaTro.Tests
{
	/// <summary>
	/// The agency's services through the running program against the services' stand-in: boards
	/// and the portfolio by sync and Preferences, statements downloaded and imported, credential
	/// checks; then the rules they rest on.
	/// </summary>
	public class AgencyServiceTests
	{
		/// <summary>
		/// Statement files must give their tab-separated columns in this order, and every posted
		/// statement starts with this line.
		/// </summary>
		const string Header = "Contract ID\tContract Name\tContact ID\tRoyalty Month\tSales Date\tAsset Number\tContent Type\tSale Region\tPurchase from Site\tLicense Fee in USD\tRoyalty Rate\tGross Royalty in USD\tExclusivity";

		/// <summary>Gives the stand-in an account of the site (istock, getty, acm).</summary>
		static void Account(ServicesStandIn services, string site, string user, string password) =>
			Post(services.Root + "standin/agency/accounts", new JsonObject { ["site"] = site, ["username"] = user, ["password"] = password }.ToJsonString());

		/// <summary>Starts the program against the stand-in, signed in to the contributor service (sync needs it).</summary>
		static (ProgramRunner, ServicesStandIn) StartSignedIn(string user)
		{
			// Start, SignIn, Post and Stop come from ContributorServiceTests through the using
			// static directive.
			var (program, services) = Start();
			SignIn(program, user, "pw");
			// Login is awaited before returning, because sync is refused without the contributor
			// sign-in.
			Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
			return (program, services);
		}

		/// <summary>Runs sync from the Sync section's button and waits for its History item.</summary>
		static SyncPaneController SyncFromThePane(ProgramRunner program, params string[] options)
		{
			SyncPaneController pane = null;
			program.OnMainThread(() => MacPlatform.Default.MainWindowController.GoToUISection(UISection.Sync));
			program.OnMainThread(() => pane = MacPlatform.Default.MainWindowController.SectionController as SyncPaneController);
			// The pane is read on the main thread after the section switch, and null means the
			// Sync section did not show a SyncPaneController.
			Assert.NotNull(pane);
			foreach (string option in options)
				program.OnMainThread(() =>
				{
					var box = ProgramRunner.Outlet<NSButton>(pane, option);
					// Each named checkbox is set On and clicked so that its action runs and sync
					// includes that part.
					box.State = NSCellStateValue.On;
					box.PerformClick(null);
				});
			// The count taken before the click lets the wait tell this sync's History item apart
			// from earlier ones.
			int before = App.CUR.History.AsList.Count(h => h.Type == HistoryItemType.Sync);
			program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(pane, "sync").PerformClick(null));
			// Waiting for IsBusy to clear as well keeps the next step from overlapping a sync that
			// is still finishing.
			Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Count(h => h.Type == HistoryItemType.Sync) == before + 1 && !Macros.Sync.IsBusy), program.Output.ToString());
			return pane;
		}

		[Fact]
		public void SyncFetchesTheAccountsBoardsWithTheirAssetsAndTheBoardsSectionListsThem()
		{
			var (program, services) = StartSignedIn("gina");
			try
			{
				Account(services, "istock", "gina", "ist-pw");
				Post(services.Root + "standin/agency/boards", new JsonObject
				{
					["user"] = "gina",
					["board"] = new JsonObject
					{
						["id"] = "bd-1", ["name"] = "Harbours", ["description"] = "Boats", ["board_relationship"] = "owner",
						["assets"] = new JsonArray(new JsonObject { ["id"] = "A1" }, new JsonObject { ["id"] = "A2", ["display_sizes"] = new JsonArray(new JsonObject { ["name"] = "comp", ["uri"] = "http://x/a2.jpg" }) }),
					},
				}.ToJsonString());
				Post(services.Root + "standin/agency/boards", new JsonObject
				{
					["user"] = "gina",
					["board"] = new JsonObject { ["id"] = "bd-2", ["name"] = "Shared winter", ["board_relationship"] = "invited", ["assets"] = new JsonArray(new JsonObject { ["id"] = "A3" }) },
				}.ToJsonString());
				// Another user's board is not the account's.
				Post(services.Root + "standin/agency/boards", new JsonObject { ["user"] = "olaf", ["board"] = new JsonObject { ["id"] = "bd-9", ["name"] = "Not mine" } }.ToJsonString());
				// Sync uses the credentials stored here to get the site's token.
				program.OnMainThread(() => App.CUR.Admin.ISTOCKCredentials.SetAndReportChange("gina", "ist-pw"));

				SyncFromThePane(program, "syncBoards");
				// Only the account's own two boards are fetched; the other user's board is left
				// out.
				Assert.Equal(new[] { "Harbours", "Shared winter" }, App.CUR.Boards.Select(b => b.Name).OrderBy(n => n));
				Board harbours = App.CUR.Boards.Single(b => b.APIID == "bd-1");
				Assert.Equal(new[] { "A1", "A2" }, harbours.AssetMasterIDs);
				// The owner relationship gives BoardType.Owned, the invited one gives Invited, and
				// the site gives BoardSource.Istock.
				Assert.Equal(BoardType.Owned, harbours.Type);
				Assert.Equal(BoardSource.Istock, harbours.Source);
				Assert.Equal(BoardType.Invited, App.CUR.Boards.Single(b => b.APIID == "bd-2").Type);

				program.OnMainThread(() => MacPlatform.Default.MainWindowController.GoToUISection(UISection.Boards));
				BoardListController boards = null;
				program.OnMainThread(() => boards = MacPlatform.Default.MainWindowController.SectionController as BoardListController);
				Assert.NotNull(boards);
				// The grid fills after the section switch, so its count is polled.
				Assert.True(ProgramRunner.WaitFor(() => boards.Grid.ItemCount == 2));

				// Preferences' Verify refuses a changed password; the next sync has no token for the account, not the old one.
				program.OnMainThread(() => ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuPreferences").PerformClick());
				var preferences = MacPlatform.Default.PreferencesController;
				program.OnMainThread(() =>
				{
					ProgramRunner.Outlet<NSTextField>(preferences, "usernameIST").StringValue = "gina";
					ProgramRunner.Outlet<NSTextField>(preferences, "passwordIST").StringValue = "changed";
					ProgramRunner.Outlet<NSButton>(preferences, "verifyCredentialsIST").PerformClick(null);
				});
				// The result box's title reports the outcome of the verify.
				Assert.True(ProgramRunner.WaitFor(() => ProgramRunner.Outlet<NSBox>(preferences, "verificationResultIST").Title == "Not verified."));
				// This board is posted only after the failed verify, so its absence after the next
				// sync can come only from that sync.
				Post(services.Root + "standin/agency/boards", new JsonObject { ["user"] = "gina", ["board"] = new JsonObject { ["id"] = "bd-3", ["name"] = "Later" } }.ToJsonString());
				SyncFromThePane(program);
				Assert.DoesNotContain(App.CUR.Boards, b => b.APIID == "bd-3");
			}
			finally
			{
				Stop(program, services);
			}
		}

		[Fact]
		public void ImportPortfolioInPreferencesFillsTheMatchingAssetsOnlineFields()
		{
			// Portfolio import starts from Preferences and does not need the contributor sign-in,
			// so a plain Start is used.
			var (program, services) = Start();
			try
			{
				Account(services, "istock", "hana", "ist-pw");
				// P100 is by the account's artist, with harbour.jpg as its object name and an
				// IStockPhoto alternative ID. P200 is by another artist.
				Post(services.Root + "standin/agency/portfolio", new JsonArray(
					new JsonObject
					{
						["id"] = "P100", ["artist"] = "hana", ["title"] = "Harbour at dawn", ["object_name"] = "harbour.jpg", ["collection_code"] = "ISS",
						["asset_family"] = "image", ["date_created"] = "2024-02-01T00:00:00Z", ["alternative_ids"] = new JsonObject { ["IStockPhoto"] = "555123" },
					},
					new JsonObject { ["id"] = "P200", ["artist"] = "someone", ["title"] = "Lake", ["asset_family"] = "image" }).ToJsonString());
				// This asset's file name equals P100's object name, so the two are matched by
				// file.
				var harbour = new Asset { ID = Guid.NewGuid(), FileOrigPath = "/photos/harbour.jpg", Title = "Harbour" };
				var lake = new Asset { ID = Guid.NewGuid(), FileOrigPath = "/photos/lake.jpg", Title = "Lake" };
				program.OnMainThread(() =>
				{
					App.CUR.Assets.Add(harbour);
					App.CUR.Assets.Add(lake);
					App.CUR.Admin.ISTOCKCredentials.SetAndReportChange("hana", "ist-pw");
				});

				var menuPreferences = ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuPreferences");
				program.OnMainThread(() => menuPreferences.PerformClick());
				Assert.True(program.Printed("window shown: Preferences"));
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(MacPlatform.Default.PreferencesController, "importPortfolio").PerformClick(null));
				// Waiting for both MasterID P100 and GetPortfolio to be idle means every field has
				// been written before the checks.
				Assert.True(ProgramRunner.WaitFor(() => harbour.MasterID == "P100" && !Macros.GetPortfolio.IsBusy), program.Output.ToString());
				// The alternative ID's text is stored as a number in IStockID.
				Assert.Equal(555123, harbour.IStockID);
				Assert.Equal("hana", harbour.ArtistName);
				Assert.Equal("ISS", harbour.CollectionCode);
				Assert.True(harbour.Published);
				// The other artist's asset is not the account's, so the lake keeps no agency number.
				Assert.Null(lake.MasterID);
				// The time of this fetch is recorded in Admin.
				Assert.NotNull(App.CUR.Admin.LastPortfolioFetch);
			}
			finally
			{
				Stop(program, services);
			}
		}

		[Fact]
		public void SyncDownloadsTheNewStatementPeriodAndImportsIt()
		{
			var (program, services) = StartSignedIn("ivo");
			try
			{
				Account(services, "acm", "ivo", "acm-pw");
				// Two periods are posted, each as the header plus one row for A1; the earlier
				// row's gross royalty is 2.00 and the later one's is 3.00.
				foreach (var (period, text, row) in new[]
				{
					("2023-12", "December 2023", "C1\tAlpha\tP9\tDec 2023\t2023-12-05\tA1\tCreative Still\tUS\tiStock\t10.00\t20\t2.00\tExclusive"),
					("2024-01", "January 2024", "C1\tAlpha\tP9\tJan 2024\t2024-01-05\tA1\tCreative Still\tUS\tiStock\t10.00\t20\t3.00\tExclusive"),
				})
					Post(services.Root + "standin/agency/statements", new JsonObject
					{
						["user"] = "ivo", ["period"] = period, ["text"] = text, ["contract_id"] = "C1", ["contract_description"] = "Alpha", ["tsv"] = Header + "\n" + row + "\n",
					}.ToJsonString());
				// The board holds A1, the asset that the statement rows sell.
				var board = new Board { ID = Guid.NewGuid(), Name = "Mine", Type = BoardType.Owned };
				program.OnMainThread(() =>
				{
					// A wrong password is set first so that the first sync is refused.
					App.CUR.Admin.ACMCredentials.SetAndReportChange("ivo", "wrong");
					// December is synced already; the download is forced, whatever the day.
					App.CUR.Admin.LastSyncedRoyaltyPeriod = new DateTime(2023, 12, 1);
					App.CUR.Options.TargetedFlags0 |= Options.TargetedFlag0_ForceStatementDownload;
					// ReadFromAPI takes the board's asset IDs from the GTY_Board.
					board.ReadFromAPI(new GTY_Board { id = "bd-5", name = "Mine", assets = new List<GTY_BoardAsset> { new GTY_BoardAsset { id = "A1" } } }, false);
					App.CUR.Boards.Add(board);
				});
				// A wrong statements password: the sync's refusal is shown in an alert.
				SyncFromThePane(program);
				// The refusal message names the statements step of the sync.
				Assert.True(program.Printed("alert: EldaTro | Sync statements: refused"), program.Output.ToString());
				program.OnMainThread(() => App.CUR.Admin.ACMCredentials.SetAndReportChange("ivo", "acm-pw"));
				SyncFromThePane(program);
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Any(h => h.Type == HistoryItemType.AddStatements)), program.Output.ToString());
				// December is already synced, so only January is imported: one statement and one
				// sale of 3.00, not the 2.00 row.
				Statement statement = Assert.Single(App.CUR.Statements.AsList);
				Assert.Equal("C1", statement.ContractID);
				Assert.Equal(3.00m, Assert.Single(App.CUR.Sales.AsList).GrossRoyalty);
				// The downloaded file is kept under dbs/Statements and named by contract ID and
				// period.
				Assert.True(File.Exists(Path.Combine(App.CUR.DbsPath, "Statements", "C1_2024-01.tsv")));
				// The last synced period moves forward to the imported month.
				Assert.Equal(new DateTime(2024, 1, 1), App.CUR.Admin.LastSyncedRoyaltyPeriod);
				Assert.NotNull(App.CUR.Admin.LastRoyaltyFetch);
				// The board's sales follow the imported sales.
				Assert.True(ProgramRunner.WaitFor(() => board.Downloads == 1 && board.Royalty == 3.00m), board.Downloads + " " + board.Royalty);
			}
			finally
			{
				Stop(program, services);
			}
		}

		[Theory]
		[InlineData("gtyuser", "wrong", "Not verified.")]
		[InlineData("gtyuser", "right", "Verification OK.")]
		public void PreferencesVerifiesTheGettyCredentialsWithTheServiceAndShowsWrongOnesRefused(string user, string password, string shown)
		{
			var (program, services) = Start();
			try
			{
				Account(services, "getty", "gtyuser", "right");
				var menuPreferences = ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuPreferences");
				program.OnMainThread(() => menuPreferences.PerformClick());
				Assert.True(program.Printed("window shown: Preferences"));
				var preferences = MacPlatform.Default.PreferencesController;
				program.OnMainThread(() =>
				{
					ProgramRunner.Outlet<NSTextField>(preferences, "usernameGTY").StringValue = user;
					ProgramRunner.Outlet<NSTextField>(preferences, "passwordGTY").StringValue = password;
					ProgramRunner.Outlet<NSButton>(preferences, "verifyCredentialsGTY").PerformClick(null);
				});
				var result = ProgramRunner.Outlet<NSBox>(preferences, "verificationResultGTY");
				Assert.True(ProgramRunner.WaitFor(() => result.Title == shown), result.Title);
				// The username is stored in Admin whether or not verification succeeds.
				Assert.Equal(user, App.CUR.Admin.GETTYCredentials.Username);
			}
			finally
			{
				Stop(program, services);
			}
		}

		// --- Rules

		static Asset NewAsset(string masterID, string file, string title) => new Asset { ID = Guid.NewGuid(), MasterID = masterID, FileOrigPath = file, Title = title };

		/// <summary>
		/// Each row is a portfolio image and the label of the asset it should find among the six
		/// below. P1 finds its asset by MasterID. P9 with harbour.jpg finds one by file name. With
		/// no file, the title Lake finds the asset titled lake with a trailing space. Forest finds
		/// none because that asset already has MasterID P2, and Dunes fits two assets.
		/// </summary>
		[Theory]
		[InlineData("P1", "x.jpg", "X", "by number")]
		[InlineData("P9", "harbour.jpg", "X", "by file")]
		[InlineData("P9", "", "Lake", "by title")]
		[InlineData("P9", "", "Forest", null)]
		[InlineData("P9", "", "Dunes", "duplicate")]
		public void ThePortfolioMatchesByAgencyNumberThenFileThenTitle(string id, string objectName, string title, string expected)
		{
			var assets = new List<Asset>
			{
				NewAsset("P1", "/a/one.jpg", "One"),
				NewAsset(null, "/a/harbour.jpg", "Harbour"),
				NewAsset(null, "/a/lake.jpg", "lake "),
				NewAsset("P2", "/a/forest.jpg", "Forest"),
				NewAsset(null, "/a/d1.jpg", "Dunes"),
				NewAsset(null, "/a/d2.jpg", "Dunes"),
			};
			// This map turns the found asset back into the row's expected label.
			var names = new Dictionary<Asset, string> { [assets[0]] = "by number", [assets[1]] = "by file", [assets[2]] = "by title" };
			// Match returns the one asset found, or null, and lists the candidates in duplicates
			// when more than one fits.
			Asset found = Macro_GetPortfolio.Match(new GTY_Image { id = id, object_name = objectName, title = title }, assets, out List<Asset> duplicates);
			if (expected == "duplicate")
			{
				Assert.Null(found);
				Assert.Equal(2, duplicates.Count);
			}
			else
				Assert.Equal(expected, found == null ? null : names[found]);
		}

		[Fact]
		public void OnlyPeriodsNewerThanTheLastSyncedOneAreDownloadedInOrder()
		{
			// The values include two months newer than the last synced one in reverse order, the
			// synced month itself, an unparseable value and a repeat.
			var periods = new[] { "2024-02", "2023-12", "bad", "2024-01", "2024-01" }.Select(v => new ACM_StatementPeriodEntry { Value = v }).ToList();
			// NewPeriods keeps only the newer months, sorted ascending, and drops the bad value
			// and the repeat.
			Assert.Equal(new[] { "2024-01", "2024-02" }, Macro_Sync.NewPeriods(periods, new DateTime(2023, 12, 1)).Select(p => p.Value));
			// With no last synced period, every valid distinct period counts, which is three here.
			Assert.Equal(3, Macro_Sync.NewPeriods(periods, null).Count);
		}

		/// <summary>
		/// Each row gives flags, the day of the last fetch in the same month or none, today's day,
		/// and whether a download is due. With no flags and no fetch, day 18 is not due and day 19
		/// is. A fetch on the 19th makes day 25 not due, while a fetch on the 18th leaves it due.
		/// Skip suppresses the download, Force wins over Skip even after a fetch the same day, and
		/// SkipStatementOn20thCheck makes day 3 due.
		/// </summary>
		[Theory]
		[InlineData(0L, null, 18, false)]
		[InlineData(0L, null, 19, true)]
		[InlineData(0L, 19, 25, false)]
		[InlineData(0L, 18, 25, true)]
		[InlineData(Options.TargetedFlag0_SkipStatementDownload, null, 25, false)]
		[InlineData(Options.TargetedFlag0_ForceStatementDownload | Options.TargetedFlag0_SkipStatementDownload, 25, 25, true)]
		[InlineData(Options.TargetedFlag0_SkipStatementOn20thCheck, null, 3, true)]
		public void TheStatementDownloadIsDueFromThe19thUnlessOptionsSkipOrForceIt(long flags, int? lastFetchDay, int today, bool due)
		{
			var options = new Options { TargetedFlags0 = flags };
			// The last fetch is placed in today's month, so only the day numbers decide the
			// result.
			DateTime? lastFetch = lastFetchDay == null ? null : new DateTime(2024, 5, lastFetchDay.Value, 9, 0, 0);
			Assert.Equal(due, Macro_Sync.StatementDownloadDue(options, lastFetch, new DateTime(2024, 5, today, 12, 0, 0)));
		}

		[Fact]
		public void ABoardsSalesAreTheImportedSalesOfItsAssets()
		{
			var statement = new Statement();
			// A1 sells twice for 2 and 1, A2 once for 4, and A9 for 8, but A9 is not on the board.
			var sales = new[] { ("A1", 2m), ("A1", 1m), ("A2", 4m), ("A9", 8m) }
				.Select(s => new Sale { ID = Guid.NewGuid(), Statement = statement, AssetMasterID = s.Item1, GrossRoyalty = s.Item2 }).ToList();
			var board = new Board { ID = Guid.NewGuid() };
			// The board holds A1, A2 and A3, and A3 has no sale.
			board.ReadFromAPI(new GTY_Board { id = "b", assets = new List<GTY_BoardAsset> { new GTY_BoardAsset { id = "A1" }, new GTY_BoardAsset { id = "A2" }, new GTY_BoardAsset { id = "A3" } } }, false);
			AssetsSaleAggregate aggregate = Macro_AggregateBoardSales.ByBoard(new[] { board }, sales)[board.ID];
			// Downloads counts the three sales of board assets, and A9's sale is left out.
			Assert.Equal(3, aggregate.Downloads);
			// The gross royalty is 2 + 1 + 4 = 7, without A9's 8.
			Assert.Equal(7m, aggregate.GrossRoyalty);
			// HasDownload counts the assets with at least one sale: A1 and A2.
			Assert.Equal(2, aggregate.HasDownload);
		}
	}
}
