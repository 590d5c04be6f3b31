using System;
using System.Linq;
using AppKit;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The Sync and Upload sections and the main window's upload strip, run through the program
	/// against the services' stand-in.
	/// </summary>
	public class SyncUploadPaneTests
	{
		static T ShowSection<T>(ProgramRunner program, UISection section) where T : NSViewController
		{
			T pane = null;
			program.OnMainThread(() => MacPlatform.Default.MainWindowController.GoToUISection(section));
			program.OnMainThread(() => pane = MacPlatform.Default.MainWindowController.SectionController as T);
			Assert.NotNull(pane);
			return pane;
		}

		static (ProgramRunner, ServicesServer.ServicesStandIn) StartSignedIn(string user)
		{
			var (program, services) = ContributorServiceTests.Start();
			ContributorServiceTests.SignIn(program, user, "pw");
			Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
			return (program, services);
		}

		[Fact]
		public void TheSyncButtonRunsSyncAndThePaneShowsItsProgressStatusAndHistory()
		{
			var (program, services) = ContributorServiceTests.Start();
			try
			{
				// Before signing in the button says there is no access and is off; signing in turns it on.
				var pane = ShowSection<SyncPaneController>(program, UISection.Sync);
				var button = ProgramRunner.Outlet<NSButton>(pane, "sync");
				Assert.True(ProgramRunner.WaitFor(() => button.Title == "No Access" && !button.Enabled), button.Title);
				ContributorServiceTests.SignIn(program, "dora", "pw");
				Assert.True(ProgramRunner.WaitFor(() => button.Enabled), button.Title);
				int historyBefore = App.CUR.History.AsList.Count;

				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(pane, "sync").PerformClick(null));
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Count == historyBefore + 1), "no history item");
				Assert.Equal(HistoryItemType.Sync, App.CUR.History.AsList.Last().Type);
				// When the sync ends its status and its bar are cleared.
				Assert.True(ProgramRunner.WaitFor(() => !Macros.Sync.IsBusy && ProgramRunner.Outlet<NSProgressIndicator>(pane, "syncProgress").DoubleValue == 0));
				Assert.True(ProgramRunner.WaitFor(() => ProgramRunner.Outlet<NSBox>(pane, "_syncStatus").Title == ""));
				Assert.True(ProgramRunner.WaitFor(() => ProgramRunner.Outlet<NSDMTableView>(pane, "historyGrid").RowCount == historyBefore + 1));
				// Nothing waits to go up, so the button says the catalogue is up to date.
				Assert.True(ProgramRunner.WaitFor(() => ProgramRunner.Outlet<NSButton>(pane, "sync").Title == "Up-to-Date"));
				// Edit > Copy, sent by no menu item of the pane, puts an empty text on the clipboard.
				NSPasteboard.GeneralPasteboard.SetStringForType("before", NSPasteboard.NSPasteboardTypeString);
				program.OnMainThread(() => pane.copy(null));
				Assert.Equal("", NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString));
			}
			finally
			{
				ContributorServiceTests.Stop(program, services);
			}
		}

		[Fact]
		public void TheAssetsQueueUploadCommandPutsTheAssetInTheUploadQueue()
		{
			var (program, services) = ContributorServiceTests.Start();
			try
			{
				string folder = System.IO.Directory.CreateTempSubdirectory().FullName;
				var assets = ContributorServiceTests.AddAssets(program, new Batch { Name = "Quay" }, folder, AssetStatus.ToUpload, "gull.jpg", "rope.jpg");
				program.OnMainThread(() => AssetGrid.CommandExec(AssetGridCommand.QueueUpload, assets.Take(1).ToList()));
				Assert.Equal(AssetStatus.QueuedForUpload, assets[0].UploadStatus);

				var pane = ShowSection<UploadPaneController>(program, UISection.Upload);
				Assert.Equal(1, ProgramRunner.Outlet<NSDMTableView>(pane, "queueGrid").RowCount);
				Assert.Equal(1, ProgramRunner.Outlet<NSDMTableView>(pane, "newGrid").RowCount);

				// Not signed in, the upload fails and says why, and the computer is not shut down.
				program.OnMainThread(() => { var box = ProgramRunner.Outlet<NSButton>(pane, "shutdownAfterUpload"); box.State = NSCellStateValue.On; box.PerformClick(null); });
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(pane, "upload").PerformClick(null));
				Assert.True(program.Printed("alert: EldaTro | UploadAssets: " + assets[0].FileOrigPath + ": "), program.Output.ToString());
				Assert.False(ProgramRunner.WaitFor(() => program.Output.ToString().Contains("apple script:"), 2));
			}
			finally
			{
				ContributorServiceTests.Stop(program, services);
			}
		}

		[Fact]
		public void TheUploadSectionQueuesTheNewAssetsUploadsThemAndTheMainWindowsStripFollows()
		{
			var (program, services) = StartSignedIn("eve");
			try
			{
				string folder = System.IO.Directory.CreateTempSubdirectory().FullName;
				var assets = ContributorServiceTests.AddAssets(program, new Batch { Name = "Quay" }, folder, AssetStatus.ToEdit, "gull.jpg", "rope.jpg");
				// Added assets are to edit; an edit in the editor makes them ready for upload.
				program.OnMainThread(() => AppSettings.AssetLogic.Save(FieldDef.city, assets, "Hull"));

				var pane = ShowSection<UploadPaneController>(program, UISection.Upload);
				var newGrid = ProgramRunner.Outlet<NSDMTableView>(pane, "newGrid");
				var queueGrid = ProgramRunner.Outlet<NSDMTableView>(pane, "queueGrid");
				Assert.Equal(2, newGrid.RowCount);
				Assert.Equal(0, queueGrid.RowCount);
				Assert.StartsWith("2 files in list", ProgramRunner.Outlet<NSTextField>(pane, "_newGrid").StringValue);

				// Both go to the queue, then up.
				program.OnMainThread(() => { newGrid.SelectRow(0, false); newGrid.SelectRow(1, true); });
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(pane, "moveToQueue").PerformClick(null));
				Assert.True(ProgramRunner.WaitFor(() => queueGrid.RowCount == 2 && newGrid.RowCount == 0));
				Assert.All(assets, a => Assert.Equal(AssetStatus.QueuedForUpload, a.UploadStatus));
				program.OnMainThread(() => { queueGrid.SelectRow(0, false); pane.copy(null); });
				// The queue's order is the grid's sort: either asset may come first.
				Assert.Matches("\"Title\": \"Title [01]\"", NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString));

				// An upload cancelled at once (the button clicked again) uploads nothing, and its History item says so.
				int cancelledBefore = App.CUR.History.AsList.Count;
				program.OnMainThread(() => { var upload = ProgramRunner.Outlet<NSButton>(pane, "upload"); upload.PerformClick(null); upload.PerformClick(null); });
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Count == cancelledBefore + 1 && !Macros.UploadAssets.IsBusy));
				Assert.Equal("0 / 2", App.CUR.History.AsList.Last().Result);
				Assert.All(assets, a => Assert.Equal(AssetStatus.QueuedForUpload, a.UploadStatus));

				// The user asks for the computer to shut down when the upload is done; the choice is kept in Admin.
				program.OnMainThread(() => { var box = ProgramRunner.Outlet<NSButton>(pane, "shutdownAfterUpload"); box.State = NSCellStateValue.On; box.PerformClick(null); });
				Assert.True(App.CUR.Admin.Flags.ShutdownAfterUpload);
				int historyBefore = App.CUR.History.AsList.Count;
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(pane, "upload").PerformClick(null));
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Count == historyBefore + 1), "no history item");
				Assert.Equal(HistoryItemType.Upload, App.CUR.History.AsList.Last().Type);
				Assert.Equal("2 / 2", App.CUR.History.AsList.Last().Result);
				Assert.Equal("Quay", App.CUR.History.AsList.Last().BatchName);
				Assert.True(ProgramRunner.WaitFor(() => ProgramRunner.Outlet<NSDMTableView>(pane, "historyGrid").RowCount == historyBefore + 1));
				Assert.All(assets, a => Assert.Equal(AssetStatus.Submitted, a.UploadStatus));
				Assert.All(assets, a => Assert.True(services.Contributions.ContainsKey(a.ESPID)));
				Assert.True(ProgramRunner.WaitFor(() => queueGrid.RowCount == 0));
				Assert.True(program.Printed("apple script: tell application \"System Events\" to shut down"));

				// The main window's strip followed the upload to its end and hid.
				var window = MacPlatform.Default.MainWindowController;
				Assert.True(ProgramRunner.WaitFor(() => ProgramRunner.Outlet<NSProgressIndicator>(window, "uploadProgressBar").DoubleValue == 100));
				Assert.True(ProgramRunner.WaitFor(() => ProgramRunner.Outlet<NSBox>(window, "uploadStatus").Hidden), $"strip shown: running {Macros.UploadAssets.Running}, busy {Macros.UploadAssets.IsBusy}, progress {Macros.UploadAssets.Progress}");
			}
			finally
			{
				ContributorServiceTests.Stop(program, services);
			}
		}
	}
}
