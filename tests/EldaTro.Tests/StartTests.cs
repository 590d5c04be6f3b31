using System;
using System.Linq;
using DMServer;
using EldaTro.Shared;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EldaTro.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartShowsMainWindowWithSectionsAndTerminateEndsIt()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
			// Nothing answers at the startup service's address: the failed call is counted and the
			// program goes on.
			Assert.True(ProgramRunner.WaitFor(() => App.CUR?.Admin?.DmErrorStartup == 1), "the failed startup call is counted");

			var window = MacPlatform.Default.MainWindowController.Window;
			var sourceList = window.ContentView.Subviews.OfType<SourceListView>().Single();
			var expected = Enum.GetValues(typeof(UISection)).Cast<UISection>().Where(s => s != UISection.None);
			Assert.Equal(expected, sourceList.Items.Select(item => item.Section));
			// A section row has no rows under it, as the outline view asks of each row.
			program.OnMainThread(() => Assert.All(sourceList.Items, item => Assert.True(ObjCRuntime.Runtime.TrySend(sourceList.DataSource,
				"outlineView:isItemExpandable:", new object[] { sourceList, item }, out var expandable) && !(bool)expandable, item.Title)));
			// The undo buttons and panel show the undo history's state from the start (the tests
			// share one process, so an earlier test may have left redo steps).
			var undo = UndoHandler.Default;
			Assert.Equal(undo.UndoIsPossible, ProgramRunner.Outlet<NSDMButton>(MacPlatform.Default.MainWindowController, "undo").Enabled);
			Assert.Equal(!undo.UndoIsPossible && !undo.RedoIsPossible, ProgramRunner.Outlet<AppKit.NSBox>(MacPlatform.Default.MainWindowController, "undoPanel").Hidden);

			Assert.True(program.Quit(), "terminate: ends Main");
			Assert.DoesNotContain("alert:", program.Output.ToString());
		}

		[Fact]
		public void MustQuitShowsTheMessageAndQuits()
		{
			ProgramRunner.NewDataFolder();
			string address = "http://127.0.0.1:" + ProgramRunner.FreePort() + "/";
			using (var server = new DMStandIn(address))
			{
				var program = ProgramRunner.Start(address);
				Assert.True(program.Thread.Join(TimeSpan.FromSeconds(30)), "MustQuit ends Main: " + program.Output);
				string text = program.Output.ToString();
				int shown = text.IndexOf("window shown: MainWindow");
				int alert = text.IndexOf("alert: EldaTro | " + DMStandIn.RefusalMessage);
				Assert.True(shown >= 0 && alert > shown, text);
				Assert.Contains(server.Requests, r => r.StartsWith("POST /startup "));
			}
		}
	}
}
