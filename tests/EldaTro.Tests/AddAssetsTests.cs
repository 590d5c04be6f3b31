/*
 * Checks media import end to end. Files chosen in the open panel or dropped on the main window
 * become assets of the active batch, with EXIF and IPTC metadata read, copies and thumbnails made,
 * a History item recorded and refused files reported in an alert. Each program test queues paths
 * in NSOpenPanel.Choices before triggering the import, so the panel returns them without user
 * input. It then waits for the AddAssets History item, because the import finishes after the
 * triggering call returns. The last tests call the import's static rules, CheckLimits, ReadFile
 * and the metadata sheet loader, without a running program.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// Adding media files to the active batch through the running program: the toolbar's and the
	/// menu's open panel, and files dropped on the main window; then the rules the import rests on.
	/// </summary>
	public class AddAssetsTests
	{
		/// <summary>
		/// This shortcut to the running program's main window controller is only usable after
		/// Start.
		/// </summary>
		static MainWindowController Main => MacPlatform.Default.MainWindowController;

		/// <summary>
		/// Returns a started program whose newly added batch is the active one, so imports land in
		/// it. The batch type decides the asset type: for example, a CreativeStill batch gives
		/// assets of AssetType.CreativeStill.
		/// </summary>
		static (ProgramRunner, Batch) StartWithActiveBatch(BatchType type)
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
			var batch = new Batch { ID = Guid.NewGuid(), Name = "Harbour", Type = type };
			program.OnMainThread(() =>
			{
				App.CUR.Batches.Add(batch);
				App.CUR.Admin.SetActiveBatch(batch);
			});
			return (program, batch);
		}

		static HistoryItem WaitForHistory(HistoryItemType type)
		{
			// Polls until a History item of this type appears. Single then fails if the import
			// recorded more than one.
			Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Any(h => h.Type == type)));
			return App.CUR.History.AsList.Single(h => h.Type == type);
		}

		[Fact]
		public void AddFilesReadsMetadataCopiesMakesThumbnailsAndRefusesAFileBelowTheLimits()
		{
			string folder = MediaFiles.NewFolder();
			// The photo carries an EXIF date and IPTC records given as pairs of dataset number and
			// value, with boat and harbour as keywords.
			string photo = MediaFiles.Jpeg(folder, "harbour.jpg", 2100, 1500, "2021:05:04 10:20:30",
				(5, "Harbour at dawn"), (120, "Boats in the harbour"), (25, "boat"), (25, "harbour"), (90, "Kiel"), (95, "Schleswig-Holstein"), (101, "DE"));
			// At 400 by 300 pixels this file falls below the still limits, so the import refuses
			// it.
			string small = MediaFiles.Jpeg(folder, "small.jpg", 400, 300);
			var (program, batch) = StartWithActiveBatch(BatchType.CreativeStill);
			try
			{
				// The term's English text is boat, so the file's boat keyword can be matched to
				// term 4711. The cast reaches the collection's Add through IPersistableCollection.
				program.OnMainThread(() => ((IPersistableCollection<Term>)App.CUR.Terms).Add(new Term { ID = 4711, EnglishText = "boat" }));
				// The next open panel returns both paths as one choice.
				NSOpenPanel.Choices.Enqueue(new[] { photo, small });
				// The toolbar's Add Files item.
				program.OnMainThread(() => ProgramRunner.Outlet<NSToolbarItem>(Main, "toolAddAssets").PerformClick());
				Assert.True(program.Printed("open panel shown"));
				HistoryItem history = WaitForHistory(HistoryItemType.AddAssets);

				// Single proves that only the large photo became an asset.
				Asset asset = App.CUR.Assets.AsList.Single();
				Assert.Equal(batch.ID, asset.BatchID);
				Assert.Equal(AssetType.CreativeStill, asset.AssetType);
				Assert.Equal("Harbour at dawn", asset.IptcObjectName);
				Assert.Equal("Boats in the harbour", asset.IptcCaption);
				Assert.Equal("boat, harbour", asset.IptcKeywords);
				Assert.Equal("DE", asset.IptcCountry);
				// ShootCountry is resolved from the IPTC country code to a country object that has
				// the same ISO code.
				Assert.Equal("DE", asset.ShootCountry?.IsoCode);
				// The Assets grid shows the file's name and path, and the country as the program names it (a hidden string).
				StatementTests.Select(program, UISection.Assets);
				// IsType fails the test if the Assets section shows any other controller.
				var pane = Assert.IsType<AssetListController>(Main.SectionController);
				// Reloading on the main thread makes the grid pick up the just-imported asset
				// before its cells are read.
				program.OnMainThread(() => pane.Grid.Reload());
				var cells = StatementTests.Cells(pane.Grid, ProgramRunner.Outlet<NSDMTableView>(pane, "grid"), pane.Grid.Items.IndexOf(asset));
				Assert.Equal(("harbour.jpg", photo, ""), (cells[nameof(ColumnID.Asset_FileOrRasterOrigName)], cells[nameof(ColumnID.Asset_FileOrRasterOrigPath)], cells[nameof(ColumnID.Asset_ShootCountry)]));
				// The file's keywords reach the asset: a term's as the term, the others free.
				Assert.Equal(new[] { "boat", "harbour" }, asset.KeywordList.OrderBy(k => k));
				// Only boat matched a term, so TermIDs holds just 4711 while harbour stays a free
				// keyword.
				Assert.Equal(new[] { 4711 }, asset.TermIDs);
				Assert.Equal(new DateTime(2021, 5, 4), asset.ExifDateTimeOriginal?.Date);
				Assert.Equal((2100, 1500), (asset.ImageWidth, asset.ImageHeight));
				Assert.Equal(new FileInfo(photo).Length, asset.FileSize);
				Assert.Equal("Harbour", history.BatchName);
				// The result 1 / 2 means one of the two chosen files was added.
				Assert.Equal("1 / 2", history.Result);

				// Copy-on-import holds for stills by default: the catalogue keeps its own copy.
				Assert.True(File.Exists(Img.GetPath(ImgSize.FullRes, asset.ID, ImgType.jpg)));
				// Thumbnails are written after the import is recorded, so the small one is polled
				// for.
				Assert.True(ProgramRunner.WaitFor(() => File.Exists(Img.GetPath(ImgSize.SmallThumb, asset.ID, ImgType.jpg))));
				// The large thumbnail is opened without waiting once the small one exists, and its
				// decoded width must equal LargeThumbPixels.
				using (var thumb = SkiaSharp.SKCodec.Create(Img.GetPath(ImgSize.LargeThumb, asset.ID, ImgType.jpg)))
					Assert.Equal(MacPlatform.LargeThumbPixels, thumb.Info.Width);

				// The refusal appears in an alert whose title is the program's name and whose
				// message is the refused file's name.
				Assert.True(program.Printed("alert: EldaTro | small.jpg"), program.Output.ToString());
				// LastPathAsset now holds the folder of the chosen files for the still asset type.
				Assert.Equal(folder, App.CUR.Admin.LastPathAsset(AssetType.CreativeStill));
			}
			finally
			{
				// Quit runs in finally, so a failed assertion still ends the program before the
				// next test starts.
				program.Quit();
			}
		}

		[Fact]
		public void FilesDroppedOnTheMainWindowGoIntoTheActiveBatch()
		{
			string photo = MediaFiles.Jpeg(MediaFiles.NewFolder(), "dropped.jpg", 2000, 1600);
			var (program, batch) = StartWithActiveBatch(BatchType.CreativeStill);
			try
			{
				var drag = new NSDraggingInfo();
				// The dropped path is placed on the drag's pasteboard under the filenames type,
				// which the window reads on a drop.
				drag.DraggingPasteboard.SetPropertyListForType(NSArray.FromStrings(photo), NSPasteboard.NSFilenamesType);
				var window = (MainWindow)Main.Window;
				program.OnMainThread(() =>
				{
					// Entering answers Copy and shows the drop zone. Performing the drop accepts
					// the file and hides the zone again.
					Assert.Equal(NSDragOperation.Copy, window.DraggingEntered(drag));
					Assert.True(window.DropZoneShown);
					Assert.True(window.PerformDragOperation(drag));
					Assert.False(window.DropZoneShown);
				});
				WaitForHistory(HistoryItemType.AddAssets);
				// Without copy-on-import checks, FileOrigPath records the dropped file's own
				// location.
				Assert.Equal(photo, App.CUR.Assets.AsList.Single().FileOrigPath);
				// A double click on the asset's row opens its file.
				program.OnMainThread(() =>
				{
					var sourceList = ProgramRunner.Outlet<SourceListView>(Main, "sourceList");
					// Selecting the Assets row in the source list switches sections, so the grid
					// outlet below belongs to the asset list.
					sourceList.SelectRow(sourceList.Items.FindIndex(item => item.Section == UISection.Assets), false);
					var grid = ProgramRunner.Outlet<NSDMTableView>(Main.SectionController, "grid");
					grid.SelectRow(0, false);
					grid.PerformDoubleClick();
				});
				// Opening the file shows up as a printed file URL built from the original path.
				Assert.True(program.Printed("open url: " + NSUrl.FromFilename(photo).AbsoluteString), program.Output.ToString());
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void SignedInTheFilesUnknownKeywordsAreLookedUpAndReachTheAssetAsTerms()
		{
			// The file has no date and two keywords, port and sky, neither of which is a known
			// term locally.
			string photo = MediaFiles.Jpeg(MediaFiles.NewFolder(), "pier.jpg", 2000, 1600, null, (25, "port"), (25, "sky"));
			// This start runs the program against the local services server that sign-in and
			// keyword lookup use.
			var (program, services) = ContributorServiceTests.Start();
			try
			{
				ContributorServiceTests.SignIn(program, "fay", "pw");
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
				// The server is told that term 42 is harbour with the alias port, so its lookup
				// can map port to that term.
				ContributorServiceTests.Post(services.Root + "standin/keywords", new System.Text.Json.Nodes.JsonArray(new System.Text.Json.Nodes.JsonObject
					{ ["term_id"] = "42", ["term"] = "harbour", ["aliases"] = new System.Text.Json.Nodes.JsonArray("port") }).ToJsonString());
				var batch = new Batch { ID = Guid.NewGuid(), Name = "Pier", Type = BatchType.CreativeStill };
				program.OnMainThread(() => { App.CUR.Batches.Add(batch); App.CUR.Admin.SetActiveBatch(batch); });
				NSOpenPanel.Choices.Enqueue(new[] { photo });
				// The addAssets: action is sent to the main window controller, the same action the
				// toolbar and menu trigger.
				program.OnMainThread(() => NSApplication.SharedApplication.SendAction("addAssets:", Main, null));
				// The service maps "port" to its term; "sky" it does not know stays a free keyword.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Assets.AsList.SingleOrDefault()?.TermIDs.Contains(42) == true));
				// The keyword list shows the term's own text, harbour, in place of port.
				Assert.Equal(new[] { "harbour", "sky" }, App.CUR.Assets.AsList.Single().KeywordList.OrderBy(k => k));
			}
			finally
			{
				// Stop ends both the program and the services server.
				ContributorServiceTests.Stop(program, services);
			}
		}

		[Fact]
		public void MovingOneOfThreeImportedAssetsToANewBatchLeavesTwoCounted()
		{
			string folder = MediaFiles.NewFolder();
			var (program, batch) = StartWithActiveBatch(BatchType.CreativeStill);
			try
			{
				// All three files, pier1 to pier3, are queued as one choice.
				NSOpenPanel.Choices.Enqueue(Enumerable.Range(1, 3).Select(i => MediaFiles.Jpeg(folder, "pier" + i + ".jpg", 2000, 1600)).ToArray());
				program.OnMainThread(() => NSApplication.SharedApplication.SendAction("addAssets:", Main, null));
				WaitForHistory(HistoryItemType.AddAssets);
				Assert.Equal(3, batch.AssetCount);
				// Saving here clears the dirty flag, so IsDiskDirty below can only come from the
				// move.
				program.OnMainThread(App.CUR.Save);
				program.OnMainThread(() =>
				{
					var sourceList = ProgramRunner.Outlet<SourceListView>(Main, "sourceList");
					sourceList.SelectRow(sourceList.Items.FindIndex(item => item.Section == UISection.Assets), false);
					var grid = ProgramRunner.Outlet<NSDMTableView>(Main.SectionController, "grid");
					grid.SelectRow(0, false);
					// The grid's context menu item is found by its AssetGridCommand tag, not by
					// its title.
					grid.Menu.Items.Single(i => i.Tag == (int)AssetGridCommand.Move).PerformClick();
				});
				Assert.True(program.Printed("window shown: MoveForm"), program.Output.ToString());
				var form = MacPlatform.Default.MoveFormController;
				program.OnMainThread(() =>
				{
					// The second tab creates a new batch, and segment 0 of the type control picks
					// its kind before the name is filled.
					ProgramRunner.Outlet<NSTabView>(form, "actionTabs").SelectAt(1);
					ProgramRunner.Outlet<NSSegmentedControl>(form, "type").ClickSegment(0);
					ProgramRunner.Outlet<NSTextField>(form, "name").StringValue = "Pier";
					// the pop-up's third item, after its placeholder and Brief, is Event
					var eventType = ProgramRunner.Outlet<NSPopUpButton>(form, "eventType");
					eventType.SelectItem(2);
					// Selecting by index does not run the pop-up's action by itself, so the click
					// makes the choice take effect.
					eventType.PerformClick(null);
					ProgramRunner.Outlet<NSTextField>(form, "briefOrEventID").TypeText("0042");
					ProgramRunner.Outlet<NSButton>(form, "ok").PerformClick(null);
				});
				Batch pier = App.CUR.Batches.AsList.Single(b => b.Name == "Pier");
				// The old batch now counts 2 and the new one 1, and the new batch has the Event
				// type picked in the pop-up.
				Assert.Equal((2, 1, BatchType.Event), (batch.AssetCount, pier.AssetCount, pier.BatchType));
				// the moved asset is saved with its new batch and leaves the active batch's grid
				Assert.True(App.CUR.Assets.IsDiskDirty);
				// The grid drops the moved row only after it refreshes, so its count is polled.
				Assert.True(ProgramRunner.WaitFor(() => ((AssetListController)Main.SectionController).Grid.ItemCount == 2));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void AVideoGetsItsClipFromFfprobeAPosterFrameThumbnailAndCanBeReImported()
		{
			string video = MediaFiles.Video(MediaFiles.NewFolder(), "waves.mp4");
			var (program, batch) = StartWithActiveBatch(BatchType.CreativeVideo);
			try
			{
				NSOpenPanel.Choices.Enqueue(new[] { video });
				// Copy-on-import is turned off for videos, so no full-resolution .mov copy is
				// expected below.
				program.OnMainThread(() => App.CUR.Admin.SetCopyFileOnImport(BatchType.CreativeVideo, false));
				program.OnMainThread(() => NSApplication.SharedApplication.SendAction("addAssets:", Main, null));
				WaitForHistory(HistoryItemType.AddAssets);
				Asset asset = App.CUR.Assets.AsList.Single();
				// The clip length is rounded to whole seconds, so a clip of about two seconds
				// passes.
				Assert.Equal(2, (int)Math.Round(asset.ClipLength.TotalSeconds));
				Assert.Equal((320, 240), (asset.ImageWidth, asset.ImageHeight));
				Assert.Equal("mpeg4", asset.VideoCodec);
				Assert.False(File.Exists(Img.GetPath(ImgSize.FullRes, asset.ID, ImgType.mov)));
				// The poster-frame thumbnail is stored under the mov image type and appears after
				// the History item.
				Assert.True(ProgramRunner.WaitFor(() => File.Exists(Img.GetPath(ImgSize.LargeThumb, asset.ID, ImgType.mov))));

				program.OnMainThread(() => MacPlatform.Default.DoReImport(asset));
				// An UpdatedAt value that is no longer null shows that the re-import finished.
				Assert.True(ProgramRunner.WaitFor(() => asset.UpdatedAt != null));
			}
			finally
			{
				program.Quit();
			}
		}

		/// <summary>
		/// Each row gives the asset type, file size in bytes, pixel width and height, file name and
		/// expected refusal. For example, a creative still at 2100 by 1500 passes while one at 1000
		/// by 1000 is TooFewPixels. An eps at 0 by 0 passes at 1000 bytes and is refused only at
		/// 300000000.
		/// </summary>
		[Theory]
		[InlineData(AssetType.CreativeStill, 1000, 2100, 1500, "harbour.jpg", Macro_AddAssets.Refusal.None)]
		[InlineData(AssetType.CreativeStill, 1000, 1000, 1000, "harbour.jpg", Macro_AddAssets.Refusal.TooFewPixels)]
		[InlineData(AssetType.EditorialStill, 1000, 20000, 20000, "harbour.jpg", Macro_AddAssets.Refusal.TooManyPixels)]
		[InlineData(AssetType.CreativeStill, 3000000000L, 2100, 1500, "harbour.jpg", Macro_AddAssets.Refusal.TooManyBytes)]
		[InlineData(AssetType.CreativeIllustration, 1000, 1600, 1200, "drawing.png", Macro_AddAssets.Refusal.None)]
		[InlineData(AssetType.CreativeIllustration, 1000, 1000, 1000, "drawing.png", Macro_AddAssets.Refusal.TooFewPixels)]
		[InlineData(AssetType.CreativeIllustration, 1000, 0, 0, "drawing.eps", Macro_AddAssets.Refusal.None)]
		[InlineData(AssetType.CreativeIllustration, 300000000L, 0, 0, "drawing.eps", Macro_AddAssets.Refusal.TooManyBytes)]
		[InlineData(AssetType.CreativeVideo, 1000, 320, 240, "waves.mp4", Macro_AddAssets.Refusal.None)]
		[InlineData(AssetType.EditorialVideo, 7000000000L, 1920, 1080, "waves.mov", Macro_AddAssets.Refusal.TooManyBytes)]
		public void EnvLimitsDecideWhichFilesAreAdded(AssetType type, long bytes, int width, int height, string file, Macro_AddAssets.Refusal expected)
		{
			// CheckLimits is static and needs no running program.
			Assert.Equal(expected, Macro_AddAssets.CheckLimits(type, bytes, width, height, file));
		}

		[Fact]
		public void MetadataIsReadFromExifAndIptcAndAFileWithoutItGivesNone()
		{
			string folder = MediaFiles.NewFolder();
			MediaFileInfo info = Macro_AddAssets.ReadFile(MediaFiles.Jpeg(folder, "a.jpg", 64, 48, "2019:12:31 23:59:00", (5, "Title"), (90, "Kiel"), (95, "SH")));
			// ReadFile gives the pixel size together with the IPTC title, city and province.
			Assert.Equal((64, 48, "Title", "Kiel", "SH"), (info.Width, info.Height, info.Title, info.City, info.ProvinceState));
			Assert.Equal(new DateTime(2019, 12, 31), info.DateTimeOriginal?.Date);

			MediaFileInfo plain = Macro_AddAssets.ReadFile(MediaFiles.Jpeg(folder, "b.jpg", 64, 48));
			// A JPEG without metadata gives null, not empty text, for title, keywords and date.
			Assert.Equal((null, null, null), (plain.Title, plain.Keywords, plain.DateTimeOriginal));
			// A missing file gives a null result rather than an exception.
			Assert.Null(Macro_AddAssets.ReadFile(Path.Combine(folder, "missing.jpg")));
		}

		/// <summary>
		/// The same sheet appears once as tab-separated .txt and once as semicolon .csv. In the csv
		/// the keywords are quoted because they contain the separator.
		/// </summary>
		[Theory]
		[InlineData("FileName\tDescription\tTitle\tKeywords\tColor\tBrief Code\tAlternate Id\tCity\tCopyright\tLicense\tProvince\tCollection", "harbour_C_R_01\tBoats\tHarbour at dawn\tboat, sea\t\t\t\tKiel\t(c) Me\t\tSH\t", ".txt")]
		[InlineData("FileName;Description;Title;Keywords;Color;Brief Code;Alternate Id;City;Copyright;License;Province;Collection", "harbour_C_R_01;Boats;Harbour at dawn;\"boat; sea\";;;;Kiel;(c) Me;;SH;", ".csv")]
		public void AMetadataSheetGivesTheValuesOfItsRowsFiles(string header, string row, string extension)
		{
			string sheet = Path.Combine(MediaFiles.NewFolder(), "meta" + extension);
			// A third row is added whose file name has no platform mark.
			File.WriteAllLines(sheet, new[] { header, row, "obsolete.jpg\tx\ty\tz\t\t\t\t\t\t\t\t" });
			var group = new CSV_MetadataGroup(BatchType.CreativeStill);
			// loadFilesSerially returns a task, which is waited on synchronously here.
			group.loadFilesSerially(new[] { sheet }).Wait();

			// The row without a platform mark is dropped.
			Assert.Equal(1, group.ItemCount);
			// Find matches a path by its file name regardless of folder and case. Harbour.JPG
			// finds the row harbour_C_R_01, whose FileName reads back as harbour.
			CSV_Metadata metadata = group.Find("/pictures/Harbour.JPG");
			Assert.Equal(("harbour", "Boats", "Harbour at dawn", "Kiel", "(c) Me", "SH"), (metadata.FileName, metadata.Description, metadata.Title, metadata.City, metadata.Copyright, metadata.ProvinceState));
			// A name with no row in the sheet gives null.
			Assert.Null(group.Find("other.jpg"));
		}
	}
}
