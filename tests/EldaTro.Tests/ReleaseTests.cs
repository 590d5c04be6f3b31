/*
 * Tests that start the program run it on a thread of its own, change controls only inside
 * OnMainThread, and poll with WaitFor for work the program finishes later, such as imports,
 * thumbnails and preview pages. Their media files go in a new folder from MediaFiles, and the data
 * folder is made fresh before each start. The program is quit in finally, so a failed assertion
 * still lets the next test start it. The last three tests call the release rules directly, without
 * the program.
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
	/// Model and property releases through the running program: the toolbar adds release files,
	/// a PDF dropped on the Releases section is added with its first page as thumbnail, the
	/// section lists and searches them, the release form edits one with its birth-date check; then
	/// the rules these rest on.
	/// </summary>
	public class ReleaseTests
	{
		/// <summary>
		/// The controller of the running program's main window, read anew on each use.
		/// </summary>
		static MainWindowController Main => MacPlatform.Default.MainWindowController;

		[Fact]
		public void AddAModelReleaseSeeItInTheSectionAndEditItInTheFormWithTheBirthDateCheck()
		{
			string folder = MediaFiles.NewFolder();
			// 300x400 is large enough; the 50x50 PNG and the text file named notes.pdf are meant
			// to be refused.
			string anna = MediaFiles.Png(folder, "anna.png", 300, 400);
			string tiny = MediaFiles.Png(folder, "tiny.png", 50, 50);
			string sheet = MediaFiles.Pdf(folder, "sheet.pdf", 300, 400);
			string notes = Path.Combine(folder, "notes.pdf");
			File.WriteAllText(notes, "no PDF");
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
				// Each open panel shown takes the next queued pick; this pick holds the good file
				// and both bad ones.
				NSOpenPanel.Choices.Enqueue(new[] { anna, tiny, notes });
				program.OnMainThread(() => ProgramRunner.Outlet<NSToolbarItem>(Main, "toolAddModelReleases").PerformClick());
				// The AddReleases history entry marks the end of the import, so the release list
				// is complete after it.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Any(h => h.Type == HistoryItemType.AddReleases)));
				Release release = App.CUR.Releases.AsList.Single();
				Assert.Equal((ReleaseType.Model, "anna", anna), (release.Type, release.Name, release.FilePath));
				Assert.True(ProgramRunner.WaitFor(() => release.ThumbsExist));
				// The alert names only the refused files, one per line: tiny.png is under 100
				// pixels a side, and notes.pdf is no PDF.
				Assert.True(program.Printed("alert: EldaTro | tiny.png\nnotes.pdf"), program.Output.ToString());
				// The folder of the pick is kept as the start folder for the next add.
				Assert.Equal(folder, App.CUR.Admin.LastPathAddRelease);
				program.OnMainThread(() => ProgramRunner.Outlet<NSToolbarItem>(Main, "toolAddPropertyReleases").PerformClick());
				// Splitting into three parts means the panel was shown twice, once for each add
				// tool.
				Assert.True(ProgramRunner.WaitFor(() => program.Output.ToString().Split("open panel shown").Length == 3));

				// The Releases section lists it, with its preview.
				program.OnMainThread(() => MacPlatform.Default.GotoUISection(UISection.Releases));
				var pane = Assert.IsType<ReleaseListController>(Main.SectionController);
				var table = ProgramRunner.Outlet<NSDMTableView>(pane, "grid");
				// The row count is checked before the drop, so the drop's row can be told apart.
				Assert.Equal(1, (int)table.RowCount);

				// A PDF dropped there is added as a release, its first page its thumbnail.
				var drag = new NSDraggingInfo();
				// The pasteboard holds the dropped file's path under the filenames type, as a drag
				// from the Finder would.
				drag.DraggingPasteboard.SetPropertyListForType(Foundation.NSArray.FromStrings(sheet), NSPasteboard.NSFilenamesType);
				program.OnMainThread(() => Assert.True(((MainWindow)Main.Window).PerformDragOperation(drag)));
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Releases.AsList.Any(r => r.FilePath == sheet && r.ThumbsExist)));
				// The table may refresh after the release is added, so the test waits for the
				// second row rather than asserting it.
				Assert.True(ProgramRunner.WaitFor(() => table.RowCount == 2));
				// A letter typed in the grid selects the release whose name starts with it.
				program.OnMainThread(() =>
				{
					Main.Window.MakeFirstResponder(table);
					// "s" matches only "sheet"; "anna" starts with another letter.
					NSApplication.SharedApplication.TypeKey("s", 1);
				});
				Assert.Equal("sheet", (table.SelectedItem as Release)?.Name);

				// The search leaves the releases whose name or file holds the words.
				program.OnMainThread(() =>
				{
					var search = ProgramRunner.Outlet<NSSearchField>(Main, "searchField");
					search.StringValue = "anna";
					search.PerformClick(null);
				});
				// Only "anna" holds the word, so one row is left.
				Assert.Equal(1, (int)table.RowCount);
				program.OnMainThread(() => table.SelectRow(0, false));
				var info = ProgramRunner.Outlet<WebKit.WebView>(pane, "webViewInfo");
				// The preview page is a file, so it is read from the path of the last request once
				// that file exists.
				Assert.True(ProgramRunner.WaitFor(() => info.LastRequestUrl?.Path is string page && File.Exists(page) && File.ReadAllText(page).Contains("anna.png")));

				// Edit opens the form; a birth date in the future is refused and the form stays.
				program.OnMainThread(() => pane.Exec(ReleaseGridCommand.Edit));
				Assert.True(program.Printed("window shown: ReleaseForm"));
				ReleaseFormController form = MacPlatform.Default.ReleaseFormController;
				var birthDate = ProgramRunner.Outlet<NSTextField>(form, "birthDate");
				var name = ProgramRunner.Outlet<NSTextField>(form, "name");
				var ok = ProgramRunner.Outlet<NSButton>(form, "ok");
				// A width over 1 shows the form loaded the release's image, not an empty
				// placeholder.
				Assert.True(ProgramRunner.Outlet<NSImageView>(form, "previewImage").Image.Size.Width > 1);
				program.OnMainThread(() =>
				{
					name.StringValue = "Anna B";
					ProgramRunner.Outlet<NSPopUpButton>(form, "gender").SelectItem(Release.GenderValues.IndexOf(ReleaseGender.Female));
					birthDate.StringValue = DateTime.Today.AddYears(1).ToString("yyyy-MM-dd");
					ok.PerformClick(null);
				});
				// A non-empty birthDateInfo is the refusal message, and the release still has no
				// birth date because nothing was saved.
				Assert.NotEqual("", ProgramRunner.Outlet<NSTextField>(form, "birthDateInfo").StringValue);
				Assert.Null(App.CUR.Releases.AsList.Single(r => r.FilePath == anna).BirthDate);

				program.OnMainThread(() =>
				{
					birthDate.StringValue = "1990-02-03";
					ok.PerformClick(null);
				});
				// The closed form confirms that the valid date was accepted and the form saved.
				Assert.True(program.Printed("window closed: ReleaseForm"));
				release = App.CUR.Releases.AsList.Single(r => r.FilePath == anna);
				// Enhanced stays No, since the form never set it.
				Assert.Equal(("Anna B", new DateTime(1990, 2, 3), ReleaseEnhanced.No, ReleaseGender.Female), (release.Name, release.BirthDate, release.Enhanced, release.Gender));

				// The preview's Delete button (its link as the page's script makes it) removes the selected
				// release and its thumbnail, and the preview no longer shows it.
				program.OnMainThread(() => info.SimulateNavigation(new Foundation.NSUrl("http://web.local/ReleaseGridCommand%3A1?arg=%7B%22cmd%22%3A1%2C%22arg%22%3A1%7D")));
				// The navigated link is handled at once on the main thread, so the release is
				// already gone.
				Assert.DoesNotContain(release, App.CUR.Releases.AsList);
				Assert.False(release.ThumbsExist);
				// The preview is rewritten after the delete, so its page is polled until it no
				// longer names the file.
				Assert.True(ProgramRunner.WaitFor(() => !File.ReadAllText(info.LastRequestUrl.Path).Contains("anna.png")));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void APickMadeWhileTheFirstImportRunsIsImportedAfterIt()
		{
			string folder = MediaFiles.NewFolder();
			// The 3000x2000 PNGs make the first import take longer, so the second pick arrives
			// while it still runs.
			var models = new[] { MediaFiles.Png(folder, "m1.png", 3000, 2000), MediaFiles.Png(folder, "m2.png", 3000, 2000) };
			var properties = new[] { MediaFiles.Png(folder, "p1.png", 300, 400), MediaFiles.Png(folder, "p2.png", 300, 400) };
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
				NSOpenPanel.Choices.Enqueue(models);
				NSOpenPanel.Choices.Enqueue(properties);
				program.OnMainThread(() =>
				{
					// Both actions are sent in one main-thread turn, so the second one is
					// requested before the first import ends.
					NSApplication.SharedApplication.SendAction("addModelReleases:", Main, null);
					NSApplication.SharedApplication.SendAction("addPropertyReleases:", Main, null);
				});
				// One AddReleases entry per pick shows that the second pick was run on its own and
				// not dropped.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Count(h => h.Type == HistoryItemType.AddReleases) == 2));
				Assert.Equal(new[] { "m1", "m2", "p1", "p2" }, App.CUR.Releases.AsList.Select(r => r.Name).OrderBy(n => n));
				Assert.Equal(2, App.CUR.Releases.AsList.Count(r => r.Type == ReleaseType.Property));
			}
			finally
			{
				program.Quit();
			}
		}

		[Theory]
		[InlineData(100, 100, true)]
		[InlineData(99, 100, false)]
		public void ReleaseFilesMustHaveEnoughPixels(int width, int height, bool within)
		{
			// The limit is 100 pixels a side: 100x100 passes, and 99x100 fails on its width alone.
			Assert.Equal(within, Macro_AddReleases.WithinLimits(MediaFiles.Png(MediaFiles.NewFolder(), "r.png", width, height)));
		}

		[Fact]
		public void ReleasesSortByTheirColumnInBothDirections()
		{
			var list = new[] { "Carla", "anna", "Bert" }.Select(n => new Release { Name = n }).ToList();
			// The ascending order "anna", "Bert", "Carla" shows case is ignored; an ordinal sort
			// would put "Bert" and "Carla" before "anna".
			new ReleaseSort(1, nameof(Release.Name)).Sort(true, nameof(Release.Name), list);
			Assert.Equal(new[] { "anna", "Bert", "Carla" }, list.Select(r => r.Name));
			new ReleaseSort(-1, nameof(Release.Name)).Sort(false, nameof(Release.Name), list);
			Assert.Equal(new[] { "Carla", "Bert", "anna" }, list.Select(r => r.Name));
		}
	}
}
