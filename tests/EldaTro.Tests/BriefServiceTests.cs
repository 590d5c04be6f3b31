/*
 * Drives the running program's brief sync and Briefs section against the services server from
 * ContributorServiceTests.Start, then checks what the program requested, stored and showed. Each
 * test posts briefs, reviews or events to the server's standin endpoints first. SyncWith posts the
 * briefs, turns on brief sync, requests one sync and waits for one new history item as the sign
 * that the sync has finished. ShowBriefs switches the main window to the Briefs section and
 * returns its controller. UI work runs through program.OnMainThread, asynchronous results are
 * polled with ProgramRunner.WaitFor, and every test stops its program and services in a finally
 * block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using EldaTro;
using EldaTro.Shared;
using Xunit;
using static EldaTro.Tests.ContributorServiceTests;

namespace EldaTro.Tests
{
	/// <summary>
	/// The agency's brief services beside the contributor service's: the FIR feed, the contributor
	/// hub (CONT), thumbnails, the Briefs section's filters and what changes between fetches.
	/// </summary>
	public class BriefServiceTests
	{
		/// <summary>
		/// Computed once for the class: thirty days after the class is first used, formatted as UTC
		/// with a literal T and Z, so every brief's end date lies ahead while the tests run.
		/// </summary>
		static readonly string Later = DateTime.UtcNow.AddDays(30).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");

		/// <summary>Signs in, gives the stand-in the briefs and runs one sync to its end.</summary>
		static void SyncWith(ProgramRunner program, ServicesServer.ServicesStandIn services, JsonArray briefs, bool signIn = true)
		{
			// A second sync in the same program passes false, because the session from the first
			// call is still signed in.
			if (signIn)
			{
				SignIn(program, "dana", "pw");
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
			}
			// The briefs must be posted before the sync is requested, or the sync could read the
			// server's earlier list.
			Post(services.Root + "standin/briefs", briefs.ToJsonString());
			// Counting before the request means an item left by an earlier sync cannot satisfy the
			// wait below.
			int historyBefore = App.CUR.History.AsList.Count;
			// The Sync section's briefs option, as a user ticks it.
			program.OnMainThread(() => Registration.SynchronizeToBriefs = true);
			Macros.Sync.Request();
			Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Count == historyBefore + 1), program.Output.ToString());
		}

		static BriefListController ShowBriefs(ProgramRunner program)
		{
			// Both the navigation and the read of SectionController run on the main thread; the
			// as-cast yields null if another section's controller is showing, which the assert
			// catches.
			program.OnMainThread(() => MacPlatform.Default.MainWindowController.GoToUISection(UISection.Briefs));
			BriefListController briefs = null;
			program.OnMainThread(() => briefs = MacPlatform.Default.MainWindowController.SectionController as BriefListController);
			Assert.NotNull(briefs);
			return briefs;
		}

		[Fact]
		public void BriefsThroughFIRAndTheHubAreListedAndTheirThumbnailIsDownloadedAndPreviewed()
		{
			var (program, services) = Start();
			try
			{
				// The |= sets only the FIR bit and keeps the other targeted flags; with it set,
				// the fir/briefs request asserted below is expected, unlike in the test that
				// leaves it unset.
				program.OnMainThread(() => App.CUR.Options.TargetedFlags1 |= Options.TargetedFlag1_UseFIRForBriefs);
				byte[] image = { 0x89, 0x50, 0x4e, 0x47, 1, 2, 3, 200 };
				// The FIR brief's backgroundImageUrl names the same file under fir/thumbs, and the
				// downloaded thumbnail is later expected to equal these bytes exactly.
				new System.Net.Http.HttpClient().PostAsync(services.Root + "standin/brief_thumbs/harbour.png", new System.Net.Http.ByteArrayContent(image)).Wait();
				// The first brief has the FIR shape, with its summary under en; the second has the
				// hub's shape, with a group and an HTML description.
				SyncWith(program, services, new JsonArray(
					new JsonObject { ["id"] = "f-1", ["title"] = "Harbour at dawn", ["briefType"] = "stills", ["endDate"] = Later, ["backgroundImageUrl"] = services.Root + "fir/thumbs/harbour.png", ["en"] = new JsonObject { ["summary"] = "Boats at first light" } },
					new JsonObject { ["id"] = "42", ["group"] = "Brief_3", ["briefType"] = "custom", ["title"] = "Custom: bakeries", ["description"] = "<h1>Bakeries at night</h1><p>MEID 77</p><p>Regions: Europe</p>", ["endDate"] = Later, ["tags"] = new JsonObject { ["bread"] = true } }));

				Assert.Contains("fir/briefs", services.BriefRequests);
				// One hub request is expected for each entry of CONTCmd.BriefGroups, counted by
				// the cont/briefs/ prefix.
				Assert.Equal(CONTCmd.BriefGroups.Length, services.BriefRequests.Count(r => r.StartsWith("cont/briefs/")));
				Brief harbour = App.CUR.Briefs.AsList.Single(b => b.ESPID == "f-1");
				// The briefType "stills" is read as BriefType.Creative.
				Assert.Equal(BriefType.Creative, harbour.Type);
				Brief bakeries = App.CUR.Briefs.AsList.Single(b => b.ESPID == "42");
				// The title comes from the description's h1, replacing "Custom: bakeries"; "MEID
				// 77" becomes "0077", padded to four digits; "Regions: Europe" gives "Europe". The
				// tuple compares all four values in one assert.
				Assert.Equal((BriefType.CustomContent, "Bakeries at night", "0077", "Europe"), (bakeries.Type, bakeries.Title, bakeries.MEID, bakeries.Regions));
				// Each key of the tags object becomes a keyword.
				Assert.Contains("bread", bakeries.Keywords);

				// The download runs asynchronously, so the test waits first for the file and then,
				// separately, for its full content.
				Assert.True(ProgramRunner.WaitFor(() => File.Exists(harbour.LargeThumbFilePath)));
				Assert.True(ProgramRunner.WaitFor(() => File.ReadAllBytes(harbour.LargeThumbFilePath).SequenceEqual(image)));

				BriefListController briefs = ShowBriefs(program);
				Assert.True(ProgramRunner.WaitFor(() => briefs.Grid.ItemCount == 2));
				var webView = ProgramRunner.Outlet<WebKit.WebView>(briefs, "webViewInfo");
				// The row is chosen by harbour's index in the grid's items, because the test does
				// not rely on the grid's order.
				program.OnMainThread(() => ProgramRunner.Outlet<NSDMTableView>(briefs, "grid").SelectRow(briefs.Grid.Items.ToList().IndexOf(harbour), false));
				string page = "";
				Assert.True(ProgramRunner.WaitFor(() => webView.LastRequestUrl != null
					&& (page = File.ReadAllText(webView.LastRequestUrl.Path)).Contains("src='file://" + harbour.LargeThumbFilePath + "'")), program.Output.ToString());
				// The brief's body is shown as the HTML it is.
				Assert.Contains("<div class=\"fr_cover\"><p class=\"mediumtext fr_justify\">Boats at first light</p>", page);
			}
			finally
			{
				Stop(program, services);
			}
		}

		[Fact]
		public void TheTypeAndMediaTypeSegmentsFilterTheListThroughTheirViewModels()
		{
			var (program, services) = Start();
			try
			{
				SyncWith(program, services, new JsonArray(
					new JsonObject { ["id"] = "f-1", ["title"] = "Harbour", ["briefType"] = "stills", ["endDate"] = Later },
					new JsonObject { ["id"] = "f-2", ["title"] = "Traffic", ["briefType"] = "video", ["endDate"] = Later },
					new JsonObject { ["id"] = "43", ["group"] = "Brief_1", ["briefType"] = "custom", ["title"] = "Bakeries", ["description"] = "Bakeries", ["endDate"] = Later }));
				// The FIR flag is not set here, so the fir/briefs path must never be requested,
				// and all three briefs still reach the grid.
				Assert.DoesNotContain("fir/briefs", services.BriefRequests);
				// The hub's brief is read once: three briefs, three changes.
				Assert.Equal(3, Macros.Sync.BriefChanges.Count);
				BriefListController briefs = ShowBriefs(program);
				Assert.True(ProgramRunner.WaitFor(() => briefs.Grid.ItemCount == 3));

				var type = ProgramRunner.Outlet<AppKit.NSSegmentedControl>(briefs, "type");
				var mediaType = ProgramRunner.Outlet<AppKit.NSSegmentedControl>(briefs, "mediaType");
				// The user turns custom content off: only the creative briefs stay.
				program.OnMainThread(() => { type.SetSelected(false, 1); type.PerformClick(null); });
				Assert.False(Ctx.Prefs.ShowCustomContent);
				// The view model clears both the preference and the custom-content bit of
				// BriefListTypeFlags.
				Assert.Equal(0, App.CUR.Options.BriefListTypeFlags & Options.BriefListTypeFlag_CustomContent);
				// Two remain: f-1 and f-2.
				Assert.True(ProgramRunner.WaitFor(() => briefs.Grid.ItemCount == 2));

				// Video off too: the still brief stays.
				program.OnMainThread(() => { mediaType.SetSelected(false, 1); mediaType.PerformClick(null); });
				// With video off as well, only the stills brief f-1 remains.
				Assert.True(ProgramRunner.WaitFor(() => briefs.Grid.ItemCount == 1 && briefs.Grid.Items.Single().ESPID == "f-1"));

				// A preference set elsewhere reaches the segment and the list.
				program.OnMainThread(() => Ctx.Prefs.ShowVideo = true);
				// This is checked without waiting, because the segment follows the preference at
				// once; the list is refreshed asynchronously.
				Assert.True(mediaType.IsSelectedForSegment(1));
				// Back to two, f-1 and f-2, since custom content stays off.
				Assert.True(ProgramRunner.WaitFor(() => briefs.Grid.ItemCount == 2));
			}
			finally
			{
				Stop(program, services);
			}
		}

		[Fact]
		public void ASecondFetchTellsWhatChangedInEachBrief()
		{
			var (program, services) = Start();
			try
			{
				SyncWith(program, services, new JsonArray(
					new JsonObject { ["id"] = "f-1", ["title"] = "Harbour", ["briefType"] = "stills", ["endDate"] = Later, ["rewardValue"] = 5 },
					new JsonObject { ["id"] = "f-2", ["title"] = "Traffic", ["briefType"] = "video", ["endDate"] = Later }));
				Assert.Equal(2, Macros.Sync.BriefChanges.Count);
				Assert.All(Macros.Sync.BriefChanges, c => Assert.True(c.IsNew));

				// This fetch returns only f-1, with a new title, a new type and a reward of 8.
				// f-2's absence adds no entry, so exactly one change is expected.
				SyncWith(program, services, new JsonArray(
					new JsonObject { ["id"] = "f-1", ["title"] = "Harbour at dusk", ["briefType"] = "illustration", ["endDate"] = Later, ["rewardValue"] = 8 }), signIn: false);
				BriefChanges changed = Assert.Single(Macros.Sync.BriefChanges);
				Assert.False(changed.IsNew);
				// Title keeps the old value and NewTitle holds the fetched one.
				Assert.Equal(("Harbour", "Harbour at dusk"), (changed.Title, changed.NewTitle));
				// Going from stills to illustration flips two flags, so IsStills and
				// IsIllustration are both listed, after Title and RewardPoints, separated by
				// commas.
				Assert.Equal("Title, RewardPoints, IsStills, IsIllustration", changed.WhatHasChanged);
			}
			finally
			{
				Stop(program, services);
			}
		}
			[Fact]
		public void TheSyncPreviewShowsTheSyncsResultAndAReviewOpensItsContributionsPage()
		{
			var (program, services) = Start();
			try
			{
				SignIn(program, "dana", "pw");
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
				var asset = new Asset { ID = Guid.NewGuid(), Title = "Pier", ESPID = "c-77" };
				program.OnMainThread(() => App.CUR.Assets.Add(asset));
				// Result blocks until the batch exists, so its id can be used as the review's
				// batch_id.
				ESP_SubmissionBatch submission = ESPCmd.CreateSubmissionBatch(new Batch { ID = Guid.NewGuid(), Name = "Harbour" }, default).Result;
				Post(services.Root + "standin/reviews", new JsonObject
				{
					["id"] = "r-1", ["batch_id"] = submission.id, ["status"] = "review", ["note"] = "Soft focus",
					["contribution_ids"] = new JsonArray(asset.ESPID),
				}.ToJsonString());

				program.OnMainThread(() => MacPlatform.Default.MainWindowController.GoToUISection(UISection.Sync));
				SyncPaneController sync = null;
				program.OnMainThread(() => sync = MacPlatform.Default.MainWindowController.SectionController as SyncPaneController);
				Assert.NotNull(sync);
				var webView = ProgramRunner.Outlet<WebKit.WebView>(sync, "webView");
				int historyBefore = App.CUR.History.AsList.Count;
				// This sync is started from the Sync pane's button, not through
				// Macros.Sync.Request.
				program.OnMainThread(() => ProgramRunner.Outlet<AppKit.NSButton>(sync, "sync").PerformClick(null));
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Count == historyBefore + 1), program.Output.ToString());
				Assert.NotNull(App.CUR.Admin.LastSync);
				// The preview shows the sync's result: its time, its numbers and the review it read.
				string result = App.CUR.History.AsList.Last().Result;
				// The preview must show LastSync to the minute, the newest history item's result
				// text and the review's note "Soft focus".
				Assert.True(ProgramRunner.WaitFor(() => webView.LastRequestUrl != null && File.ReadAllText(webView.LastRequestUrl.Path) is string page
					&& page.Contains(App.CUR.Admin.LastSync.Value.ToString("yyyy-MM-dd HH:mm")) && page.Contains(result) && page.Contains("Soft focus")), program.Output.ToString());

				program.OnMainThread(() => MacPlatform.Default.MainWindowController.GoToUISection(UISection.Reviews));
				ReviewListController reviews = null;
				program.OnMainThread(() => reviews = MacPlatform.Default.MainWindowController.SectionController as ReviewListController);
				Assert.True(ProgramRunner.WaitFor(() => reviews.Grid.ItemCount == 1));
				program.OnMainThread(() => ProgramRunner.Outlet<NSDMTableView>(reviews, "grid").SelectRow(0, false));
				program.OnMainThread(() => reviews.Exec(ReviewGridCommand.ViewOnESPSite));
				// The opened URL joins the server root, esp/site/app/contributions/ and the
				// contribution's ESPID c-77 from the selected review.
				Assert.True(program.Printed("open url: " + services.Root + "esp/site/app/contributions/c-77"), program.Output.ToString());
			}
			finally
			{
				Stop(program, services);
			}
		}

		[Fact]
		public void TheBatchFormLooksUpTheTypedEventAndShowsItsHeadline()
		{
			var (program, services) = Start();
			try
			{
				SignIn(program, "dana", "pw");
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
				// The event is stored under the meid "0042", the text typed into the form below.
				Post(services.Root + "standin/events", new JsonObject { ["meid"] = "0042", ["event_id"] = 42, ["headline"] = "Harbour regatta" }.ToJsonString());
				program.OnMainThread(() => MacPlatform.Default.DoBatch(null, null, MediaType.Still));
				Assert.True(program.Printed("window shown: BatchForm"));
				var form = MacPlatform.Default.BatchFormController;
				var eventType = ProgramRunner.Outlet<AppKit.NSPopUpButton>(form, "eventType");
				var id = ProgramRunner.Outlet<AppKit.NSTextField>(form, "briefOrEventID");
				// The event type is chosen (the pop-up's third item, after its placeholder and Brief).
				program.OnMainThread(() => { eventType.SelectItem(2); eventType.PerformClick(null); });
				// Typing the ID starts the lookup; the next wait passes only once the headline has
				// arrived.
				program.OnMainThread(() => id.TypeText("0042"));
				// The ?. keeps the poll from throwing while no event has been read yet.
				Assert.True(ProgramRunner.WaitFor(() => form.VM.Event?.Headline == "Harbour regatta"), program.Output.ToString());
				// EndsWith allows for the label's text before the headline.
				Assert.EndsWith("Harbour regatta", ProgramRunner.Outlet<AppKit.NSTextField>(form, "_briefLabel").StringValue);

				// An ID the service knows no event for shows none.
				program.OnMainThread(() => id.TypeText("0043"));
				// After an unknown ID, both the view model's event and the label's headline are
				// cleared.
				Assert.True(ProgramRunner.WaitFor(() => form.VM.Event == null && !ProgramRunner.Outlet<AppKit.NSTextField>(form, "_briefLabel").StringValue.Contains("Harbour")));
				// The form is dismissed with its cancel button before the program stops.
				program.OnMainThread(() => ProgramRunner.Outlet<AppKit.NSButton>(form, "cancel").PerformClick(null));
			}
			finally
			{
				Stop(program, services);
			}
		}
	}
}
