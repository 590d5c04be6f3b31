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
		static readonly string Later = DateTime.UtcNow.AddDays(30).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");

		/// <summary>Signs in, gives the stand-in the briefs and runs one sync to its end.</summary>
		static void SyncWith(ProgramRunner program, ServicesServer.ServicesStandIn services, JsonArray briefs, bool signIn = true)
		{
			if (signIn)
			{
				SignIn(program, "dana", "pw");
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
			}
			Post(services.Root + "standin/briefs", briefs.ToJsonString());
			int historyBefore = App.CUR.History.AsList.Count;
			Macros.Sync.Request();
			Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Count == historyBefore + 1), program.Output.ToString());
		}

		static BriefListController ShowBriefs(ProgramRunner program)
		{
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
				program.OnMainThread(() => App.CUR.Options.TargetedFlags1 |= Options.TargetedFlag1_UseFIRForBriefs);
				byte[] image = { 0x89, 0x50, 0x4e, 0x47, 1, 2, 3, 200 };
				new System.Net.Http.HttpClient().PostAsync(services.Root + "standin/brief_thumbs/harbour.png", new System.Net.Http.ByteArrayContent(image)).Wait();
				SyncWith(program, services, new JsonArray(
					new JsonObject { ["id"] = "f-1", ["title"] = "Harbour at dawn", ["briefType"] = "stills", ["endDate"] = Later, ["backgroundImageUrl"] = services.Root + "fir/thumbs/harbour.png" },
					new JsonObject { ["id"] = "42", ["group"] = "Brief_3", ["briefType"] = "custom", ["title"] = "Custom: bakeries", ["description"] = "<h1>Bakeries at night</h1><p>MEID 77</p><p>Regions: Europe</p>", ["endDate"] = Later, ["tags"] = new JsonObject { ["bread"] = true } }));

				Assert.Contains("fir/briefs", services.BriefRequests);
				Assert.Equal(CONTCmd.BriefGroups.Length, services.BriefRequests.Count(r => r.StartsWith("cont/briefs/")));
				Brief harbour = App.CUR.Briefs.AsList.Single(b => b.ESPID == "f-1");
				Assert.Equal(BriefType.Creative, harbour.Type);
				Brief bakeries = App.CUR.Briefs.AsList.Single(b => b.ESPID == "42");
				Assert.Equal((BriefType.CustomContent, "Bakeries at night", "0077", "Europe"), (bakeries.Type, bakeries.Title, bakeries.MEID, bakeries.Regions));
				Assert.Contains("bread", bakeries.Keywords);

				Assert.True(ProgramRunner.WaitFor(() => File.Exists(harbour.LargeThumbFilePath)));
				Assert.True(ProgramRunner.WaitFor(() => File.ReadAllBytes(harbour.LargeThumbFilePath).SequenceEqual(image)));

				BriefListController briefs = ShowBriefs(program);
				Assert.True(ProgramRunner.WaitFor(() => briefs.Grid.ItemCount == 2));
				var webView = ProgramRunner.Outlet<WebKit.WebView>(briefs, "webViewInfo");
				program.OnMainThread(() => ProgramRunner.Outlet<NSDMTableView>(briefs, "grid").SelectRow(briefs.Grid.Items.ToList().IndexOf(harbour), false));
				Assert.True(ProgramRunner.WaitFor(() => webView.LastRequestUrl != null
					&& File.ReadAllText(webView.LastRequestUrl.Path).Contains("src='file://" + harbour.LargeThumbFilePath + "'")), program.Output.ToString());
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
				Assert.DoesNotContain("fir/briefs", services.BriefRequests);
				BriefListController briefs = ShowBriefs(program);
				Assert.True(ProgramRunner.WaitFor(() => briefs.Grid.ItemCount == 3));

				var type = ProgramRunner.Outlet<AppKit.NSSegmentedControl>(briefs, "type");
				var mediaType = ProgramRunner.Outlet<AppKit.NSSegmentedControl>(briefs, "mediaType");
				// The user turns custom content off: only the creative briefs stay.
				program.OnMainThread(() => { type.SetSelected(false, 1); type.PerformClick(null); });
				Assert.False(Ctx.Prefs.ShowCustomContent);
				Assert.Equal(0, App.CUR.Options.BriefListTypeFlags & Options.BriefListTypeFlag_CustomContent);
				Assert.True(ProgramRunner.WaitFor(() => briefs.Grid.ItemCount == 2));

				// Video off too: the still brief stays.
				program.OnMainThread(() => { mediaType.SetSelected(false, 1); mediaType.PerformClick(null); });
				Assert.True(ProgramRunner.WaitFor(() => briefs.Grid.ItemCount == 1 && briefs.Grid.Items.Single().ESPID == "f-1"));

				// A preference set elsewhere reaches the segment and the list.
				program.OnMainThread(() => Ctx.Prefs.ShowVideo = true);
				Assert.True(mediaType.IsSelectedForSegment(1));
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

				SyncWith(program, services, new JsonArray(
					new JsonObject { ["id"] = "f-1", ["title"] = "Harbour at dusk", ["briefType"] = "illustration", ["endDate"] = Later, ["rewardValue"] = 8 }), signIn: false);
				BriefChanges changed = Assert.Single(Macros.Sync.BriefChanges);
				Assert.False(changed.IsNew);
				Assert.Equal(("Harbour", "Harbour at dusk"), (changed.Title, changed.NewTitle));
				Assert.Equal("Title, RewardPoints, IsStills, IsIllustration", changed.WhatHasChanged);
			}
			finally
			{
				Stop(program, services);
			}
		}
	}
}
