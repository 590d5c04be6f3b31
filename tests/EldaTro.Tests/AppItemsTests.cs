/*
 * Drives the running program end to end through its windows, menus and buttons, and also checks
 * version comparison and export escaping directly. ProgramRunner starts the program, OnMainThread
 * runs UI work on the main thread, and Printed checks the lines the program writes as windows
 * open, close or alerts appear. Links, revealed files and save-panel answers go through
 * NSWorkspace.OpenedUrls, NSWorkspace.RevealedFiles and the NSSavePanel.Answers queue. Most tests
 * start from a fresh data folder and always quit in finally. The persistence tests then start
 * again on the same folder to read back what the first run saved. The update tests also set
 * environment variables and serve files from a local DMServer.DMStandIn.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using EldaTro.Shared;
using ICSharpCode.SharpZipLib.Zip;
using ObjCRuntime;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// About, help links, software update, export, Preferences and runtime items through the
	/// running program.
	/// </summary>
	public class AppItemsTests
	{
		/// <summary>
		/// Each test gets an empty data folder before the program starts, so no settings, batches
		/// or credentials carry over from an earlier test. On failure the captured output becomes
		/// the assertion message.
		/// </summary>
		static ProgramRunner StartProgram(string dmAddress = null)
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start(dmAddress);
			Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
			return program;
		}

		/// <summary>
		/// Looks up the named button outlet on the given controller and clicks it on the main
		/// thread, because AppKit controls must only be touched there.
		/// </summary>
		static void Click(ProgramRunner program, object owner, string outlet) =>
			program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(owner, outlet).PerformClick(null));

		/// <summary>
		/// Menu items are outlets on the application delegate, not on any window controller, so
		/// this works whichever window is in front.
		/// </summary>
		static void Menu(ProgramRunner program, string outlet) =>
			program.OnMainThread(() => ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, outlet).PerformClick());

		[Fact]
		public void AboutOpensInFrontOfPreferencesShowsTheVersionAndItsPrivacyLinkOpensAndCloseCloses()
		{
			var program = StartProgram();
			try
			{
				// With Preferences in front, the menu's action still reaches the main window's controller.
				Menu(program, "menuPreferences");
				Assert.True(program.Printed("window shown: Preferences"));
				Menu(program, "menuAbout");
				Assert.True(program.Printed("window shown: About"));
				var about = MacPlatform.Default.AboutController;
				// AboutVM shows the short version's release part (its first five characters).
				string shortVersion = Foundation.NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString").ToString();
				// Worked example: a short version of "1.4.2b7" gives the expected prefix
				// "version1.4.2". Math.Min keeps a version shorter than five characters, such as
				// "1.2", from throwing in Substring.
				Assert.StartsWith("version" + shortVersion.Substring(0, Math.Min(5, shortVersion.Length)), ProgramRunner.Outlet<NSTextField>(about, "version").StringValue);
				Click(program, about, "goToPrivacy");
				Assert.Contains("https://vendor.example/privacy-policy.pdf", NSWorkspace.OpenedUrls);
				Click(program, about, "close");
				Assert.True(program.Printed("window closed: About"));
				// Preferences was opened first and is still open, so it is closed here before
				// Quit.
				program.OnMainThread(() => MacPlatform.Default.PreferencesController.Close());
			}
			finally { Assert.True(program.Quit()); }
		}

		[Fact]
		public void HelpLinksAndStandardMenuItemsWork()
		{
			var program = StartProgram();
			try
			{
				Menu(program, "menuGettingStarted");
				Assert.Contains(Env.Url_EldaTroGettingStartedMac, NSWorkspace.OpenedUrls);
				// Setting EspSite to a known local site makes the ESP menu's URL predictable: the
				// opened URL is EspSite with "/app" appended.
				program.OnMainThread(() => App.CUR.Options.Mappings = new DM_Mappings { EspSite = "http://127.0.0.1:9" });
				Menu(program, "menuGoToESP");
				Assert.Contains("http://127.0.0.1:9/app", NSWorkspace.OpenedUrls);
				// Preferences opens on its General tab before its helpIST button is clicked.
				program.OnMainThread(() => MacPlatform.Default.DoPreferences(PreferencesTab.General));
				Click(program, MacPlatform.Default.PreferencesController, "helpIST");
				Assert.Contains("http://www.eldatro.example/manual/settings/updates.html", NSWorkspace.OpenedUrls);
				program.OnMainThread(() => MacPlatform.Default.PreferencesController.Close());

				// After Preferences closes, the main window is brought back to key so that the
				// minimize assertion below, which names MainWindow, applies to it.
				program.OnMainThread(() => MacPlatform.Default.MainWindowController.Window.MakeKeyAndOrderFront(null));
				// Paste with no section shown goes nowhere: it comes back.
				Menu(program, "menuPaste");
				Menu(program, "menuMinimize");
				Assert.True(program.Printed("window minimized: MainWindow"));
				Menu(program, "menuBringAllToFront");
				Assert.True(program.Printed("windows brought to front"));
				Menu(program, "menuHideEldaTro");
				Assert.True(program.Printed("application hidden"));
			}
			finally { Assert.True(program.Quit()); }
		}

		[Fact]
		public void CheckForSoftwareUpdateUnpacksTheDownloadAndSaysWhenNothingIsServed()
		{
			// A unique temporary folder stands in for HOME, so the downloaded archive lands under
			// folder/Downloads where the assertions look. ELDATRO_DOWNLOADS_URL sends downloads to
			// the local server.
			string folder = Path.Combine(Path.GetTempPath(), "eldatro-downloads-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(folder, "served"));
			string address = "http://127.0.0.1:" + ProgramRunner.FreePort() + "/";
			string home = Environment.GetEnvironmentVariable("HOME");
			Environment.SetEnvironmentVariable("HOME", folder);
			Environment.SetEnvironmentVariable("ELDATRO_DOWNLOADS_URL", address);
			// Files are served from folder/served. The using declaration keeps the server alive
			// until the method ends, after finally has quit the program.
			using var server = new DMServer.DMStandIn(address, Path.Combine(folder, "served"));
			// The startup service does not answer: the program goes on behind the licence gate.
			var program = StartProgram();
			try
			{
				// At startup the newVersion button must be hidden.
				Assert.True(ProgramRunner.Outlet<NSButton>(MacPlatform.Default.MainWindowController, "newVersion").Hidden);
				// Nothing served yet: the failure is shown and no empty archive is left.
				Menu(program, "menuCheckSoftUpdate");
				Assert.True(program.Printed("alert: EldaTro | DownloadSoftUpdate: "), program.Output.ToString());
				Assert.False(File.Exists(Path.Combine(folder, "Downloads", "EldaTro.zip")));

				// A minimal archive with one Info.plist entry is written. The stream is disposed
				// before the next menu click, so the archive is complete when it is served.
				using (var zip = new ZipOutputStream(File.Create(Path.Combine(folder, "served", "dm_DownloadsMac.zip"))))
				{
					zip.PutNextEntry(new ZipEntry("EldaTro.app/Contents/Info.plist"));
					byte[] bytes = System.Text.Encoding.UTF8.GetBytes("<plist/>");
					zip.Write(bytes, 0, bytes.Length);
				}
				Menu(program, "menuCheckSoftUpdate");
				Assert.True(program.Printed("Please quit and install"), program.Output.ToString());
				// The archive is unpacked under Downloads/EldaTro and keeps its inner path
				// EldaTro.app/Contents/Info.plist.
				Assert.True(File.Exists(Path.Combine(folder, "Downloads", "EldaTro", "EldaTro.app", "Contents", "Info.plist")));
			}
			finally
			{
				// HOME and the download URL are restored even on failure, so later tests in the
				// same process see the normal environment.
				Environment.SetEnvironmentVariable("HOME", home);
				Environment.SetEnvironmentVariable("ELDATRO_DOWNLOADS_URL", null);
				program.Quit();
			}
		}

		[Fact]
		public void ExportOfTwoBatchesWritesTheChosenFieldsAsTsvAndCancelWritesNothing()
		{
			var program = StartProgram();
			string folder = Path.Combine(Path.GetTempPath(), "eldatro-export-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				// The comma in "Alps, high" shows that TSV output neither splits nor quotes on
				// commas: the second tab-separated field is the whole name.
				var batches = new[] { new Batch { ID = Guid.NewGuid(), Name = "Alps, high" }, new Batch { ID = Guid.NewGuid(), Name = "Beach" } };
				program.OnMainThread(() =>
				{
					foreach (var b in batches)
						App.CUR.Batches.Add(b);
					BatchGrid.CommandExec(BatchGridCommand.Export, batches);
				});
				Assert.True(program.Printed("window shown: ExportForm"));
				var form = MacPlatform.Default.ExportFormController;
				program.OnMainThread(() =>
				{
					var format = ProgramRunner.Outlet<NSPopUpButton>(form, "format");
					// The TSV item is found by its title rather than a fixed index. First throws
					// if no item is titled "TSV".
					format.SelectItem(Enumerable.Range(0, (int)format.ItemCount).First(i => format.ItemTitle(i) == "TSV"));
					// With the stats, paths and more-stats groups off, only the header BatchID,
					// BatchName and CreateDate is left, which is the header asserted below.
					ProgramRunner.Outlet<NSButton>(form, "batchStats").State = NSCellStateValue.Off;
					ProgramRunner.Outlet<NSButton>(form, "batchPaths").State = NSCellStateValue.Off;
					ProgramRunner.Outlet<NSButton>(form, "batchMoreStats").State = NSCellStateValue.Off;
				});
				// A null answer plays a cancelled save panel: OK then writes nothing, which the
				// empty folder confirms. The second answer supplies the real path.
				NSSavePanel.Answers.Enqueue(null);
				Click(program, form, "ok");
				Assert.Empty(Directory.GetFiles(folder));
				string path = Path.Combine(folder, "Batch.tsv");
				NSSavePanel.Answers.Enqueue(path);
				Click(program, form, "ok");
				var lines = File.ReadAllLines(path);
				Assert.Equal("BatchID\tBatchName\tCreateDate", lines[0]);
				Assert.Equal(new[] { "Alps, high", "Beach" }, lines.Skip(1).Select(l => l.Split('\t')[1]));
				Assert.Equal(path, ProgramRunner.Outlet<NSTextField>(form, "filesWritten").StringValue);
				// After a save, LastPathExport holds the folder of the chosen file, not the file
				// itself.
				Assert.Equal(folder, App.CUR.Admin.LastPathExport);
			}
			finally { Assert.True(program.Quit()); }
		}

		[Fact]
		public void TheAssetGridsExportWritesTheSelectedAssetsOnly()
		{
			var program = StartProgram();
			string path = Path.Combine(Path.GetTempPath(), "eldatro-export-" + Guid.NewGuid().ToString("N") + ".tsv");
			try
			{
				var assets = new[] { "alps.jpg", "beach.jpg", "city.jpg" }.Select(f => new Asset { ID = Guid.NewGuid(), FileOrigPath = "/pictures/" + f }).ToList();
				program.OnMainThread(() =>
				{
					assets.ForEach(a => App.CUR.Assets.Add(a));
					// Three assets are added but only the first two are passed to Export, so
					// city.jpg must not appear in the output.
					AssetGrid.CommandExec(AssetGridCommand.Export, assets.Take(2).ToList());
				});
				Assert.True(program.Printed("window shown: ExportForm"));
				var form = MacPlatform.Default.ExportFormController;
				program.OnMainThread(() =>
				{
					var format = ProgramRunner.Outlet<NSPopUpButton>(form, "format");
					format.SelectItem(Enumerable.Range(0, (int)format.ItemCount).First(i => format.ItemTitle(i) == "TSV"));
				});
				NSSavePanel.Answers.Enqueue(path);
				Click(program, form, "ok");
				var lines = File.ReadAllLines(path);
				// The BaseName column is found through the header, so the check does not depend on
				// column order.
				int column = Array.IndexOf(lines[0].Split('\t'), "BaseName");
				Assert.Equal(new[] { "alps.jpg", "beach.jpg" }, lines.Skip(1).Select(l => l.Split('\t')[column]));
			}
			finally { File.Delete(path); Assert.True(program.Quit()); }
		}

		/// <summary>
		/// Rows: null clears nothing, so both settings and batch survive. clearPreferences loses
		/// the three toggled settings but keeps the batch. clearLocalDbs keeps the settings but
		/// loses the batch.
		/// </summary>
		[Theory]
		[InlineData(null, true, true)]
		[InlineData("clearPreferences", false, true)]
		[InlineData("clearLocalDbs", true, false)]
		public void PreferencesSavedWithOkAndABatchAreReadBackAfterARestartUnlessClearedThenQuit(string clear, bool settingsKept, bool batchKept)
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			Assert.True(program.Printed("window shown: MainWindow"));
			var batch = new Batch { ID = Guid.NewGuid(), Name = "Alps" };
			try
			{
				program.OnMainThread(() => App.CUR.Batches.Add(batch));
				program.OnMainThread(() => MacPlatform.Default.DoPreferences(PreferencesTab.General));
				var prefs = MacPlatform.Default.PreferencesController;
				program.OnMainThread(() =>
				{
					// A click on a check box turns it over.
					foreach (string box in new[] { "submit", "updateCheckBeta", "darkTheme" })
					{
						var button = ProgramRunner.Outlet<NSButton>(prefs, box);
						button.State = button.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
						button.PerformClick(null);
					}
				});
				Click(program, prefs, "ok");
				if (clear != null)
				{
					// Clearing asks (the stand-in answers OK), clears, tells and quits.
					program.OnMainThread(() => MacPlatform.Default.DoPreferences(PreferencesTab.Advanced));
					Click(program, MacPlatform.Default.PreferencesController, clear);
					// Clearing ends the program by itself: its thread must finish within 20
					// seconds. Quit in finally still has to report success.
					Assert.True(program.Thread.Join(TimeSpan.FromSeconds(20)));
				}
			}
			finally { Assert.True(program.Quit()); }

			// No NewDataFolder here: the second start reads the folder the first run wrote.
			program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"));
				// After the toggles and OK, SubmitAfterUpload reads back as false and the other
				// two as true. Cleared preferences give the opposite values.
				Assert.Equal(!settingsKept, App.CUR.Options.SubmitAfterUpload);
				Assert.Equal(settingsKept, App.CUR.Options.CheckForBetaDownloads);
				Assert.Equal(settingsKept, App.CUR.Options.DarkTheme);
				Assert.Equal(batchKept, App.CUR.Batches.Any(b => b.ID == batch.ID));
			}
			finally { Assert.True(program.Quit()); }
		}

		[Fact]
		public void PreferencesShowTheStoredCredentialsAndKeepThemTheKeywordLanguageAiBoxAndCountryAcrossARestart()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			Assert.True(program.Printed("window shown: MainWindow"));
			try
			{
				// The credentials are set directly before Preferences opens, so the username field
				// shows what is stored, not anything typed.
				program.OnMainThread(() => App.CUR.Admin.ISTOCKCredentials.SetAndReportChange("gina", "ist-pw"));
				Menu(program, "menuPreferences");
				var prefs = MacPlatform.Default.PreferencesController;
				Assert.Equal("gina", ProgramRunner.Outlet<NSTextField>(prefs, "usernameIST").StringValue);
				// The pop-ups' first item is a blank placeholder.
				program.OnMainThread(() =>
				{
					// Because item 0 is the blank placeholder, index 3 is the third real language.
					// That is why the restart check compares TagLanguage with Languages[2].
					ProgramRunner.Outlet<NSPopUpButton>(prefs, "keywordLanguage").SelectItem(3);
					ProgramRunner.Outlet<NSPopUpButton>(prefs, "uiLanguage").SelectItem(3);
					ProgramRunner.Outlet<NSPopUpButton>(prefs, "defaultCountry").SelectItem(4);
					ProgramRunner.Outlet<NSButton>(prefs, "visualSuggestions").State = NSCellStateValue.Off;
				});
				Click(program, prefs, "ok");
				// OK keeps the stored credentials: they are still present after the form is saved.
				Assert.True(App.CUR.Admin.ISTOCKCredentials.ArePresent);
			}
			finally { Assert.True(program.Quit()); }

			program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"));
				// Both username and password must survive the restart, not only the username the
				// form shows.
				Assert.Equal(("gina", "ist-pw"), (App.CUR.Admin.ISTOCKCredentials.Username, App.CUR.Admin.ISTOCKCredentials.Password));
				Assert.Equal(App.CUR.Refs.Languages[2].Index, App.CUR.Options.TagLanguage.Index);
				Menu(program, "menuPreferences");
				var prefs = MacPlatform.Default.PreferencesController;
				Assert.Equal(3, (int)ProgramRunner.Outlet<NSPopUpButton>(prefs, "keywordLanguage").IndexOfSelectedItem);
				Assert.Equal(3, (int)ProgramRunner.Outlet<NSPopUpButton>(prefs, "uiLanguage").IndexOfSelectedItem);
				Assert.Equal(4, (int)ProgramRunner.Outlet<NSPopUpButton>(prefs, "defaultCountry").IndexOfSelectedItem);
				Assert.Equal(NSCellStateValue.Off, ProgramRunner.Outlet<NSButton>(prefs, "visualSuggestions").State);
				Assert.Equal("gina", ProgramRunner.Outlet<NSTextField>(prefs, "usernameIST").StringValue);
				program.OnMainThread(() => prefs.Close());
			}
			finally { Assert.True(program.Quit()); }
		}

		[Fact]
		public void AdvancedOpensTheDataFolderAndImportsAndDeletesV2Data()
		{
			ProgramRunner.NewDataFolder();
			// Env.Init runs before DataFilesPath is read, so the v2 files are written under the
			// new data folder.
			Env.Init();
			Directory.CreateDirectory(V2PersistableRootObject.DataFilesPath);
			string termsPath = Path.Combine(V2PersistableRootObject.DataFilesPath, "V2Terms.dat");
			string tagsPath = Path.Combine(V2PersistableRootObject.DataFilesPath, "V2Tags.dat");
			// v2 files: the PersistID, then the collection's count and records.
			using (var writer = new BinaryWriter(File.Create(termsPath)))
			{
				writer.Write(Defs.ObjID_Terms);
				writer.Write(2);
				// Two term records are written, but the import keeps only the one whose id is
				// numeric: Assert.Single below shows "not-a-number" is dropped.
				foreach (var (id, text) in new[] { ("777001", "mountain"), ("not-a-number", "lake") })
				{
					writer.Write(id);
					writer.Write((int)V2Term.EnumType.CvTerm);
					writer.Write(text);
				}
			}
			using (var writer = new BinaryWriter(File.Create(tagsPath)))
			{
				writer.Write(Defs.ObjID_Tags);
				writer.Write(1);
				// A tag record is the Guid's bytes, the language code as an int, then the tag
				// text.
				writer.Write(Guid.NewGuid().ToByteArray());
				writer.Write((int)V2Tag.LanguageCode.EN_US);
				writer.Write("alpine peak");
				writer.Write(0);
			}
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"));
				program.OnMainThread(() => MacPlatform.Default.DoPreferences(PreferencesTab.Advanced));
				var prefs = MacPlatform.Default.PreferencesController;
				Click(program, prefs, "openLocalDbsDir");
				// Opening the data folder reveals DbsPath, which is recorded in RevealedFiles.
				Assert.Contains(App.CUR.DbsPath, NSWorkspace.RevealedFiles);

				Click(program, prefs, "importV2DataNow");
				// The import runs in the background: WaitFor polls until LastV2Import is set
				// before the terms and tags are checked.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Admin.LastV2Import != null));
				Assert.Equal("mountain", App.CUR.Terms[777001]?.EnglishText);
				Assert.Single(App.CUR.Terms);
				Assert.NotNull(App.CUR.Tags["alpine peak"]);

				Click(program, prefs, "deleteV2Data");
				// Deleting v2 data removes both files and resets LastV2Import to null.
				Assert.False(File.Exists(termsPath) || File.Exists(tagsPath));
				Assert.Null(App.CUR.Admin.LastV2Import);
			}
			finally { Assert.True(program.Quit()); }

			// The imported tags are kept across a restart.
			program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"));
				Assert.NotNull(App.CUR.Tags["alpine peak"]);
			}
			finally { Assert.True(program.Quit()); }
		}

		[Fact]
		public void ARuntimeItemInTheRuntimeFolderIsFoundAndOlderVersionsGo()
		{
			ProgramRunner.NewDataFolder();
			Env.Init();
			Directory.CreateDirectory(RuntimeItems.Folder);
			// The item key depends on process bitness, "ffmpeg64" or "ffmpeg32". Files in the
			// runtime folder are named key.version.
			string key = "ffmpeg" + (Environment.Is64BitProcess ? "64" : "32");
			// With empty files for versions 3 and 2, the highest becomes active and version 2 is
			// deleted in the background.
			File.WriteAllText(Path.Combine(RuntimeItems.Folder, key + ".3"), "");
			File.WriteAllText(Path.Combine(RuntimeItems.Folder, key + ".2"), "");
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"));
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Options.RuntimeItems?[RuntimeExe.ffmpeg]?.ActiveVersion == 3));
				Assert.True(App.CUR.Options.RuntimeItems[RuntimeExe.ffmpeg].IsActive);
				Assert.True(ProgramRunner.WaitFor(() => !File.Exists(Path.Combine(RuntimeItems.Folder, key + ".2"))));
			}
			finally { Assert.True(program.Quit()); }
		}

		[Fact]
		public void ANewerRuntimeItemInTheMakersIndexIsDownloadedAndActive()
		{
			string served = Path.Combine(Path.GetTempPath(), "eldatro-runtime-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(served, "runtime"));
			string key = "ffmpeg" + (Environment.Is64BitProcess ? "64" : "32");
			// The index announces version 4 for this key, and key.4.zip holds one entry named
			// key.4, a small shell script.
			File.WriteAllText(Path.Combine(served, "runtime", "index.json"), "{\"items\":{\"" + key + "\":{\"version\":4}}}");
			using (var zip = new ZipOutputStream(File.Create(Path.Combine(served, "runtime", key + ".4.zip"))))
			{
				zip.PutNextEntry(new ZipEntry(key + ".4"));
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes("#!/bin/sh\n");
				zip.Write(bytes, 0, bytes.Length);
			}
			string address = "http://127.0.0.1:" + ProgramRunner.FreePort() + "/";
			// ELDATRO_AZU_URL must point at the server before the program starts. It is cleared
			// again in finally.
			Environment.SetEnvironmentVariable("ELDATRO_AZU_URL", address);
			using var server = new DMServer.DMStandIn(address, served);
			ProgramRunner.NewDataFolder();
			Env.Init();
			Directory.CreateDirectory(RuntimeItems.Folder);
			// With only version 3 installed, the index's version 4 is newer and gets downloaded.
			File.WriteAllText(Path.Combine(RuntimeItems.Folder, key + ".3"), "");
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"));
				// The update runs in the background: its unzip, then OnUnzipped, which lets the
				// unpacked executable run; the older version goes.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Options.RuntimeItems?[RuntimeExe.ffmpeg] is RuntimeExeItem ready
					&& ready.ActiveVersion == 4 && ready.IsActive
					&& File.GetUnixFileMode(ready.FullActivePath).HasFlag(UnixFileMode.UserExecute)));
				var item = App.CUR.Options.RuntimeItems[RuntimeExe.ffmpeg];
				Assert.Equal("#!/bin/sh\n", File.ReadAllText(item.FullActivePath));
				// The video jobs run the downloaded program.
				Assert.Equal(item.FullActivePath, Path.Combine(RuntimeExeItem.FFMpeg.ToolFolder, RuntimeExeItem.FFMpeg.ExeName));
				Assert.True(ProgramRunner.WaitFor(() => !File.Exists(Path.Combine(RuntimeItems.Folder, key + ".3"))));
			}
			finally
			{
				Environment.SetEnvironmentVariable("ELDATRO_AZU_URL", null);
				Assert.True(program.Quit());
			}
		}

		/// <summary>
		/// Rows: release, beta, running version, beta channel, expected result. "1.10.0" beats
		/// "1.9.0" because Version compares each part as a number (10 &gt; 9), not as text. A beta
		/// of 1.1.0 counts only on the beta channel. With no release and no beta, nothing is newer.
		/// </summary>
		[Theory]
		[InlineData("2.0.0", null, "1.9.9", false, true)]
		[InlineData("1.10.0", null, "1.9.0", false, true)]
		[InlineData("1.0.0", null, "1.0.0", false, false)]
		[InlineData("1.0.0", "1.1.0", "1.0.0", false, false)]
		[InlineData("1.0.0", "1.1.0", "1.0.0", true, true)]
		[InlineData(null, null, "1.0.0", true, false)]
		public void VersionComparison(string release, string beta, string running, bool betaChannel, bool newer)
		{
			var latest = new DM_LatestVersions { ReleaseVersion = release == null ? null : new Version(release), BetaVersion = beta == null ? null : new Version(beta) };
			Assert.Equal(newer, DM.IsNewer(DM.LatestSoftVersion(latest, betaChannel), new Version(running)));
		}

		/// <summary>
		/// CSV quotes a field that contains quotes and doubles each inner quote. TSV turns the tab
		/// into a space and the CR LF pair into a single space, giving "a b c". A null field is
		/// written as an empty string.
		/// </summary>
		[Theory]
		[InlineData("plain", ExportFormat.csv, "plain")]
		[InlineData("say \"hi\"", ExportFormat.csv, "\"say \"\"hi\"\"\"")]
		[InlineData("a\tb\r\nc", ExportFormat.tsv, "a b c")]
		[InlineData(null, ExportFormat.tsv, "")]
		public void ExportFieldEscaping(string text, ExportFormat format, string written)
		{
			Assert.Equal(written, Export.Escape(text, format));
		}
	}
}
