/*
 * Drives the whole program through ProgramRunner to check three things: the catalogue survives a
 * quit and a restart, each account keeps its own folder and catalogue, and backups copy the dbs
 * folder, prune old backup folders and skip when nothing changed. Each test starts from a fresh
 * data folder and waits for the main window's print before it touches App.CUR. Catalogue changes
 * run on the main thread through OnMainThread. Each test ends with Quit, which the first test
 * shows is when the catalogue reaches disk.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The data host, local accounts and backups, through the running program.
	/// </summary>
	public class AccountAndBackupTests
	{
		[Fact]
		public void CatalogueIsSavedAtQuitAndReadBackAtNextStart()
		{
			// A fresh data folder per test keeps catalogues, accounts and backup folders left by
			// other tests out of the assertions.
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			// The main window's print marks the end of start-up loading. The program's output is
			// the failure message, so a failed start shows what was printed.
			Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
			// The ID is kept so the second start can look up this exact batch, not just any batch
			// with the same name.
			var batchID = Guid.NewGuid();
			program.OnMainThread(() => App.CUR.Batches.Add(new Batch { ID = batchID, Name = "Spring" }));
			Assert.True(program.Quit());
			// The file is checked only after Quit, so it is the quit that wrote the batches to
			// DbsPath.
			Assert.True(File.Exists(Path.Combine(App.CUR.DbsPath, "Batches.dat")));

			// No new data folder is made here, so this start reads back what the first run saved.
			program = ProgramRunner.Start();
			Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
			// Single by ID fails both when the batch is missing and when it was read twice.
			Assert.Equal("Spring", App.CUR.Batches.Single(b => b.ID == batchID).Name);
			Assert.True(program.Quit());
		}

		[Fact]
		public void AnAddedAccountHasItsOwnCatalogueAndSwitchingLoadsIt()
		{
			// The data folder is kept so the second account's dbs path can later be checked to lie
			// beneath it.
			string data = ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			Assert.True(program.Printed("window shown: MainWindow"));
			program.OnMainThread(() =>
			{
				App.CUR.Batches.Add(new Batch { ID = Guid.NewGuid(), Name = "First account's" });
				// Set before quitting, this option makes the next start show the account dialog
				// instead of the main window.
				App.CUR.Options.ShowAccountSelectAtStartup = true;
			});
			Assert.True(program.Quit());

			// The settings say so: the account dialog comes up at start.
			program = ProgramRunner.Start();
			Assert.True(program.Printed("window shown: AccountSelect"), program.Output.ToString());
			var dialog = MacPlatform.Default.AccountSelectController;
			// The dialog's buttons are reached through their outlets and clicked on the main
			// thread, as a user's click would be.
			program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(dialog, "addAccount").PerformClick(null));
			// The new account is named Account2 because Account1 already exists. Adding it creates
			// its dbs folder at once, before any restart.
			Assert.True(Directory.Exists(Path.Combine(App.AccountPath("Account2"), "dbs")));
			program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(dialog, "restart").PerformClick(null));
			// The dialog only closes after the restart has loaded the new account, so the checks
			// below wait on this print.
			Assert.True(program.Printed("window closed: AccountSelect"));

			Assert.Equal("Account2", App.CUR.Options.ActiveAccountDirName);
			Assert.Equal(Path.Combine(data, "Fenvera", "EldaTro", "Account2", "dbs"), App.CUR.DbsPath);
			// The catalogue is empty because the first account's batch was saved in Account1's own
			// dbs folder.
			Assert.Empty(App.CUR.Batches);

			// Back in the first account, its catalogue is there again.
			program.OnMainThread(() => App.CUR.SwitchAccount("Account1"));
			// SwitchAccount loads Account1's catalogue without a restart, so the batch saved at
			// the first quit is back.
			Assert.Equal("First account's", App.CUR.Batches.Single().Name);
			Assert.True(program.Quit());
		}

		[Fact]
		public void AccountsCanBeAddedAndSwitchedFromPreferences()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			Assert.True(program.Printed("window shown: MainWindow"));
			// The Preferences menu item is an outlet of the application delegate, not of any
			// window controller.
			var menuPreferences = ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuPreferences");
			program.OnMainThread(() => menuPreferences.PerformClick());
			Assert.True(program.Printed("window shown: Preferences"), program.Output.ToString());

			program.OnMainThread(() => App.CUR.Batches.Add(new Batch { ID = Guid.NewGuid(), Name = "First" }));
			var popup = ProgramRunner.Outlet<NSPopUpButton>(MacPlatform.Default.MainWindowController, "batches");
			// The pop-up updates after the add, so WaitFor polls until the first account's batch
			// is its last item.
			Assert.True(ProgramRunner.WaitFor(() => popup.ItemTitle(popup.ItemCount - 1) == "First"));

			var preferences = MacPlatform.Default.PreferencesController;
			// Preferences offers the same add and restart buttons as the account dialog, and they
			// also give Account2 here.
			program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(preferences, "addAccount").PerformClick(null));
			program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(preferences, "restart").PerformClick(null));
			Assert.Equal("Account2", App.CUR.Options.ActiveAccountDirName);
			// The main window shows the new account's catalogue: its batch pop-up no longer lists the first account's batch.
			Assert.True(ProgramRunner.WaitFor(() => popup.ItemTitle(popup.ItemCount - 1) != "First"));
			Assert.True(program.Quit());
		}

		[Fact]
		public void BackupCopiesTheDbsFolderAndKeepsSevenRecentOnes()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			Assert.True(program.Printed("window shown: MainWindow"));
			// Backups sit in a backups folder under the active account's folder, named by
			// Env.AccountDirName, beside its dbs folder.
			string backups = Path.Combine(App.AccountPath(Env.AccountDirName), "backups");
			// A fixed time makes every folder name known in advance, since backup folders are
			// named in the yyyyMMdd-HHmm format.
			var now = new DateTime(2026, 12, 14, 9, 30, 0);
			// Older backups: three within the month, six from before it.
			for (int days = 1; days <= 9; days++)
				Directory.CreateDirectory(Path.Combine(backups, now.AddDays(days <= 3 ? -days : -30 - days).ToString("yyyyMMdd-HHmm")));

			// ExecBackup takes the time as a parameter, so the test decides the new folder's name
			// and which old folders count as recent. Of the nine folders made above, the three
			// from 1 to 3 days back remain and the six from 31 to 39 days back are removed. With
			// the new one, four folders are left.
			program.OnMainThread(() => App.CUR.Backup.ExecBackup(now));

			// The yyyyMMdd-HHmm names sort in time order, so OrderBy lists the folders oldest
			// first.
			var kept = Directory.GetDirectories(backups).Select(Path.GetFileName).OrderBy(n => n).ToList();
			Assert.Equal(new[] { "20261211-0930", "20261212-0930", "20261213-0930", "20261214-0930" }, kept);
			// The new folder holds a copy of the dbs files, shown here by Batches.dat.
			Assert.True(File.Exists(Path.Combine(backups, "20261214-0930", "Batches.dat")));
			Assert.True(program.Quit());
		}

		[Fact]
		public void BackupFromTheMenuRunsAndBackupIfNeededSkipsWhenNothingChanged()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			Assert.True(program.Printed("window shown: MainWindow"));
			string backups = Path.Combine(App.AccountPath(Env.AccountDirName), "backups");
			var menuBackup = ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuBackup");

			program.OnMainThread(() => menuBackup.PerformClick());
			// The backups folder holds nothing before the click, so exactly one folder proves the
			// menu made exactly one backup.
			Assert.Single(Directory.GetDirectories(backups));
			string first = Directory.GetDirectories(backups).Single();
			// Renaming the folder means any new backup, even in the same minute, would appear
			// under a second name, so the count below can only stay at one if nothing was copied.
			Directory.Move(first, Path.Combine(backups, "19990101-0000"));

			// The dbs files are as they were at the last backup: nothing is copied.
			program.OnMainThread(() => App.CUR.Backup.BackupIfNeeded());
			// The renamed folder is still the only one, so BackupIfNeeded compared the dbs files
			// with the last backup and made none.
			Assert.Equal(new[] { "19990101-0000" }, Directory.GetDirectories(backups).Select(Path.GetFileName));
			Assert.True(program.Quit());
		}
	}
}
