using System;
using System.Linq;
using System.Text.Json.Nodes;
using EldaTro;
using EldaTro.Shared;
using Xunit;
using static EldaTro.Tests.ContributorServiceTests;

namespace EldaTro.Tests
{
	/// <summary>
	/// The agency's briefs: sync fetches them from the stand-in, the Briefs section lists them, and
	/// its commands mark them and create a batch for one.
	/// </summary>
	public class BriefTests
	{
		[Fact]
		public void SyncFetchesBriefsTheSectionListsThemOneIsMarkedInterestedAndABatchIsCreated()
		{
			var (program, services) = Start();
			try
			{
				SignIn(program, "dana", "pw");
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
				string later = DateTime.UtcNow.AddDays(30).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
				Post(services.Root + "standin/briefs", new JsonArray(
					new JsonObject { ["id"] = "b-1", ["title"] = "Harbour at dawn", ["briefType"] = "stills", ["endDate"] = later, ["rewardValue"] = 5 },
					new JsonObject { ["id"] = "b-2", ["title"] = "City traffic", ["briefType"] = "video", ["endDate"] = later }).ToJsonString());
				int historyBefore = App.CUR.History.AsList.Count;
				// The Sync section's briefs option, as a user ticks it.
				program.OnMainThread(() => Registration.SynchronizeToBriefs = true);
				Macros.Sync.Request();
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Count == historyBefore + 1), "no history item");
				Assert.Equal(2, App.CUR.Briefs.Count);
				Brief harbour = App.CUR.Briefs.AsList.Single(b => b.ESPID == "b-1");
				Assert.Equal("Harbour at dawn", harbour.Title);
				Assert.True(harbour.IsStills);
				Assert.Equal(5, harbour.RewardPoints);

				program.OnMainThread(() => MacPlatform.Default.MainWindowController.GoToUISection(UISection.Briefs));
				BriefListController briefs = null;
				program.OnMainThread(() => briefs = MacPlatform.Default.MainWindowController.SectionController as BriefListController);
				Assert.NotNull(briefs);
				Assert.True(ProgramRunner.WaitFor(() => briefs.Grid.ItemCount == 2));

				var grid = ProgramRunner.Outlet<NSDMTableView>(briefs, "grid");
				// the grid has the brief columns, the title once (headline and body have their own); it shows the brief's title
				var title = grid.TableColumns().Single(c => c.Identifier == ColumnID.Title.ToString());
				Assert.Single(grid.TableColumns(), c => c.Identifier == ColumnID.Headline.ToString());
				Assert.Equal(harbour.Title, briefs.Grid.GetObjectValue(grid, title, briefs.Grid.Items.IndexOf(harbour)).ToString());
				program.OnMainThread(() => grid.SelectRow(briefs.Grid.Items.ToList().IndexOf(harbour), false));
				program.OnMainThread(() => briefs.Exec(BriefGridCommand.Interested));
				Assert.True(harbour.Interested);

				program.OnMainThread(() => briefs.Exec(BriefGridCommand.CreateBatch));
				Assert.True(program.Printed("window shown: BatchForm"));
				Assert.Equal(harbour.ESPID, ProgramRunner.Outlet<AppKit.NSTextField>(MacPlatform.Default.BatchFormController, "briefOrEventID").StringValue);
				// The form starts on the brief's media (stills: creative images); the batch made is the brief's.
				var form = MacPlatform.Default.BatchFormController;
				Assert.True(ProgramRunner.WaitFor(() => ProgramRunner.Outlet<AppKit.NSSegmentedControl>(form, "type").IsSelectedForSegment(0)));
				program.OnMainThread(() =>
				{
					ProgramRunner.Outlet<AppKit.NSTextField>(form, "name").StringValue = "Harbour";
					ProgramRunner.Outlet<AppKit.NSButton>(form, "ok").PerformClick(null);
				});
				Assert.Equal("Harbour", harbour.ToBatch()?.Name);
				Assert.Null(harbour.ToBatch().EventID);
				// with both briefs selected, Create Batch opens the batch form too
				program.OnMainThread(() => grid.SelectRow(1 - briefs.Grid.Items.ToList().IndexOf(harbour), true));
				program.OnMainThread(() => briefs.Exec(BriefGridCommand.CreateBatch));
				Assert.NotSame(form, MacPlatform.Default.BatchFormController);
				program.OnMainThread(() => grid.SelectRow(briefs.Grid.Items.ToList().IndexOf(harbour), false));

				program.OnMainThread(() => briefs.Exec(BriefGridCommand.Delete));
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Briefs.Count == 1 && briefs.Grid.ItemCount == 1));
			}
			finally
			{
				Stop(program, services);
			}
		}
	}
}
