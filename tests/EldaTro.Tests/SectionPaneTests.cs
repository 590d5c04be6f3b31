using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The section panes through the running program: the source list shows a section's pane,
	/// whose grid lists the catalogue, filters, sorts and runs its commands; the toolbar and the
	/// batch form.
	/// </summary>
	public class SectionPaneTests
	{
		static ProgramRunner StartWithBatches(params string[] names)
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
			program.OnMainThread(() =>
			{
				foreach (string name in names)
					App.CUR.Batches.Add(new Batch { ID = Guid.NewGuid(), Name = name });
			});
			return program;
		}

		static MainWindowController Main => MacPlatform.Default.MainWindowController;

		/// <summary>
		/// Clicks the section's row in the source list.
		/// </summary>
		static void Select(ProgramRunner program, UISection section)
		{
			program.OnMainThread(() =>
			{
				var sourceList = ProgramRunner.Outlet<SourceListView>(Main, "sourceList");
				sourceList.SelectRow(sourceList.Items.FindIndex(item => item.Section == section), false);
			});
		}

		static List<string> BatchNames(BatchListController pane) => pane.Grid.Items.Select(b => b.Name).ToList();

		[Fact]
		public void SelectingASectionShowsItsPaneWithTheCatalogueAndComingBackWorks()
		{
			var program = StartWithBatches("Alps", "Beach");
			try
			{
				Select(program, UISection.Batches);
				var pane = Assert.IsType<BatchListController>(Main.SectionController);
				var table = ProgramRunner.Outlet<NSDMTableView>(pane, "grid");
				Assert.Equal(2, (int)table.RowCount);
				Assert.Equal(BatchGrid.PossibleColumns.Select(c => c.ToString()), table.TableColumns().Select(c => c.Identifier));
				Assert.Equal("2", ProgramRunner.Outlet<NSTextField>(pane, "itemCount").StringValue);

				Select(program, UISection.History);
				Assert.IsType<HistoryListController>(Main.SectionController);
				Select(program, UISection.Batches);
				pane = Assert.IsType<BatchListController>(Main.SectionController);
				Assert.Equal(new[] { "Alps", "Beach" }, BatchNames(pane).OrderBy(n => n));

				// "Go to batch" from elsewhere reaches the section the same way.
				program.OnMainThread(() => MacPlatform.Default.GotoUISection(UISection.History));
				Assert.IsType<HistoryListController>(Main.SectionController);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void BatchesGridCopiesAndDeletesTheSelectedBatch()
		{
			var program = StartWithBatches("Alps", "Beach");
			try
			{
				Select(program, UISection.Batches);
				var pane = (BatchListController)Main.SectionController;
				var table = ProgramRunner.Outlet<NSDMTableView>(pane, "grid");
				int alps = BatchNames(pane).IndexOf("Alps");

				program.OnMainThread(() =>
				{
					table.SelectRow(alps, false);
					pane.copy(null);
				});
				Assert.StartsWith("Batch;", NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString));

				// Edit opens the batch form on the selected batch.
				program.OnMainThread(() => pane.event_(new NSString("Edit")));
				Assert.True(program.Printed("window shown: BatchForm"));
				Assert.Equal("Alps", MacPlatform.Default.BatchFormController.Batch.Name);
				// A new type chosen while editing is kept, the fourth segment's too, and shown when edited again.
				program.OnMainThread(() =>
				{
					ProgramRunner.Outlet<NSSegmentedControl>(MacPlatform.Default.BatchFormController, "type").ClickSegment(3);
					ProgramRunner.Outlet<NSButton>(MacPlatform.Default.BatchFormController, "ok").PerformClick(null);
				});
				Assert.Equal(BatchType.CreativeIllustration, App.CUR.Batches.Single(b => b.Name == "Alps").Type);
				var edited = MacPlatform.Default.BatchFormController;
				program.OnMainThread(() => pane.event_(new NSString("Edit")));
				Assert.True(ProgramRunner.WaitFor(() => MacPlatform.Default.BatchFormController != edited
					&& ProgramRunner.Outlet<NSSegmentedControl>(MacPlatform.Default.BatchFormController, "type")?.IsSelectedForSegment(3) == true));
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(MacPlatform.Default.BatchFormController, "cancel").PerformClick(null));

				// The context menu's Delete item runs BatchGrid.CommandExec on the selection.
				program.OnMainThread(() => table.Menu.Items.Single(i => i.Tag == (int)BatchGridCommand.Delete).PerformClick());
				Assert.True(ProgramRunner.WaitFor(() => BatchNames(pane).SequenceEqual(new[] { "Beach" })));
				Assert.Equal(new[] { "Beach" }, App.CUR.Batches.Select(b => b.Name));
				// Delete typed in the grid deletes the selected batch too.
				program.OnMainThread(() =>
				{
					table.SelectRow(0, false);
					Main.Window.MakeFirstResponder(table);
					NSApplication.SharedApplication.TypeKey("\u007f", 51);
				});
				Assert.True(ProgramRunner.WaitFor(() => BatchNames(pane).Count == 0));
				Assert.Empty(App.CUR.Batches);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void SearchTextAndTypeSegmentsFilterTheBatches()
		{
			var program = StartWithBatches("Alpine lake", "Beach", "Alpine hut");
			try
			{
				Select(program, UISection.Batches);
				var pane = (BatchListController)Main.SectionController;
				program.OnMainThread(() =>
				{
					var search = ProgramRunner.Outlet<NSSearchField>(Main, "searchField");
					search.StringValue = "alpine";
					search.PerformClick(null);
				});
				Assert.Equal(new[] { "Alpine hut", "Alpine lake" }, BatchNames(pane).OrderBy(n => n));

				// Turning the creative images segment off hides creative still batches, and the
				// flag is kept in the options.
				program.OnMainThread(() => ProgramRunner.Outlet<NSSegmentedControl>(pane, "type").ClickSegment(0));
				Assert.Empty(BatchNames(pane));
				Assert.Equal(0, App.CUR.Options.BatchListTypeFlags & 1);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void StatusSegmentsShowTheStatusesShownAndAClickTogglesOne()
		{
			var program = StartWithBatches("Alps");
			try
			{
				Select(program, UISection.Batches);
				var pane = (BatchListController)Main.SectionController;
				var status = ProgramRunner.Outlet<NSSegmentedControl>(pane, "status");
				// Every status is shown: Active, To Revise and Closed are all on.
				Assert.All(new[] { 0, 1, 2 }, i => Assert.True(status.IsSelectedForSegment(i)));
				// Clicking Active turns it off and hides the open batches; clicking again shows them.
				program.OnMainThread(() => status.ClickSegment(0));
				Assert.False(status.IsSelectedForSegment(0));
				Assert.Empty(BatchNames(pane));
				program.OnMainThread(() => status.ClickSegment(0));
				Assert.True(status.IsSelectedForSegment(0));
				Assert.Equal(new[] { "Alps" }, BatchNames(pane));
				// Turning every status off shows them all again.
				program.OnMainThread(() => { for (int i = 0; i < 3; i++) status.ClickSegment(i); });
				Assert.All(new[] { 0, 1, 2 }, i => Assert.True(status.IsSelectedForSegment(i)));
				Assert.Equal(new[] { "Alps" }, BatchNames(pane));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void ClickingAColumnHeaderSortsTheBatches()
		{
			var program = StartWithBatches("b", "c", "a");
			try
			{
				// Each batch was added on its own day, "a" first.
				program.OnMainThread(() => { foreach (Batch batch in App.CUR.Batches) batch.AddedAt = new DateTime(2020, 1, batch.Name[0] - 'a' + 1); });
				Select(program, UISection.Batches);
				var pane = (BatchListController)Main.SectionController;
				var table = ProgramRunner.Outlet<NSDMTableView>(pane, "grid");
				var createdAt = table.TableColumns().Single(c => c.Identifier == ColumnID.Batch_CreatedAt.ToString());
				foreach (bool ascending in new[] { true, false })
				{
					// A header click as AppKit makes it: the column's sort descriptor (reversed on
					// the second click) is set, then the data source is told.
					program.OnMainThread(() =>
					{
						var old = table.SortDescriptors;
						table.SortDescriptors = new[] { new NSSortDescriptor(createdAt.SortDescriptorPrototype.Key, ascending) };
						pane.Grid.SortDescriptorsChanged(table, old);
					});
					var days = ascending ? new[] { 1, 2, 3 } : new[] { 3, 2, 1 };
					Assert.Equal(days.Select(day => new DateTime(2020, 1, day).ToString()),
						Enumerable.Range(0, (int)table.RowCount).Select(row => pane.Grid.GetObjectValue(table, createdAt, row).ToString()));
				}
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void ThePreviewShowsTheSelectedBatch()
		{
			var program = StartWithBatches("Alps");
			try
			{
				Select(program, UISection.Batches);
				var pane = (BatchListController)Main.SectionController;
				var webView = ProgramRunner.Outlet<WebKit.WebView>(pane, "webViewInfo");
				program.OnMainThread(() => ProgramRunner.Outlet<NSDMTableView>(pane, "grid").SelectRow(0, false));
				Assert.True(ProgramRunner.WaitFor(() => webView.LastRequestUrl != null
					&& System.IO.File.ReadAllText(webView.LastRequestUrl.Path).Contains("Alps")), program.Output.ToString());
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void CreateBatchFromTheToolbarChecksTheFormAndAddsTheBatch()
		{
			var program = StartWithBatches();
			try
			{
				program.OnMainThread(() => ProgramRunner.Outlet<NSToolbarItem>(Main, "toolCreateBatch").PerformClick());
				Assert.True(program.Printed("window shown: BatchForm"), program.Output.ToString());
				var form = MacPlatform.Default.BatchFormController;

				// OK without a name shows the error; the form stays open and nothing is added.
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(form, "ok").PerformClick(null));
				Assert.False(ProgramRunner.Outlet<NSTextField>(form, "errors").Hidden);
				Assert.True(form.VM.nameStatus.HasError);
				Assert.Empty(App.CUR.Batches);

				program.OnMainThread(() =>
				{
					ProgramRunner.Outlet<NSTextField>(form, "name").StringValue = "Lake";
					ProgramRunner.Outlet<NSSegmentedControl>(form, "type").ClickSegment(0);
				});
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(form, "ok").PerformClick(null));
				Assert.True(program.Printed("window closed: BatchForm"), program.Output.ToString());
				var batch = Assert.Single(App.CUR.Batches);
				Assert.Equal("Lake", batch.Name);
				Assert.Equal(BatchType.CreativeStill, batch.Type);

				// The menu's Create Batch opens the form too; Cancel adds nothing.
				program.OnMainThread(() =>
				{
					ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuCreateBatch").PerformClick();
					ProgramRunner.Outlet<NSTextField>(MacPlatform.Default.BatchFormController, "name").StringValue = "Sea";
					ProgramRunner.Outlet<NSButton>(MacPlatform.Default.BatchFormController, "cancel").PerformClick(null);
				});
				Assert.Single(App.CUR.Batches);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void TheToolbarsBatchPopupSetsTheActiveBatchAndShowAllClearsAndRestoresIt()
		{
			var program = StartWithBatches("Alps", "Beach");
			try
			{
				var popup = ProgramRunner.Outlet<NSPopUpButton>(Main, "batches");
				// The placeholder, all batches, then the batches by name.
				Assert.True(ProgramRunner.WaitFor(() => popup.ItemCount == 4 && popup.ItemTitle(3) == "Beach"));
				program.OnMainThread(() =>
				{
					popup.SelectItem(3);
					popup.PerformClick(null);
				});
				Assert.Equal("Beach", App.CUR.Admin.ActiveBatch?.Name);
				program.OnMainThread(() => ProgramRunner.Outlet<NSToolbarItem>(Main, "toolShowAllBatches").PerformClick());
				Assert.Null(App.CUR.Admin.ActiveBatch);
				// Clicked again (Back to Last Selection), it makes that batch active again.
				program.OnMainThread(() => ProgramRunner.Outlet<NSToolbarItem>(Main, "toolShowAllBatches").PerformClick());
				Assert.Equal("Beach", App.CUR.Admin.ActiveBatch?.Name);

				// The choice is kept in the catalogue.
				program.OnMainThread(() =>
				{
					popup.SelectItem(2);
					popup.PerformClick(null);
				});
				Assert.True(program.Quit());
				program = ProgramRunner.Start();
				Assert.True(program.Printed("window shown: MainWindow"));
				Assert.Equal("Alps", App.CUR.Admin.ActiveBatch?.Name);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void ColumnWidthsHeaderMenuAndPreviewModeAreKept()
		{
			var program = StartWithBatches("Alps");
			try
			{
				Select(program, UISection.Batches);
				var pane = (BatchListController)Main.SectionController;
				var table = ProgramRunner.Outlet<NSDMTableView>(pane, "grid");
				program.OnMainThread(() =>
				{
					table.TableColumns()[0].Width = 123;
					// The header menu's items: fit the columns, then tooltips on.
					foreach (var item in table.HeaderView.Menu.Items)
						item.PerformClick();
					table.TableColumns()[1].Width = 77;
					// The mode segments' second choice is the dark preview.
					ProgramRunner.Outlet<NSSegmentedControl>(pane, "mode").ClickSegment(1);
				});
				Assert.True(App.CUR.Options.CurrentViewSetting.ShowTooltips);
				Assert.NotEqual(123, (int)table.TableColumns()[0].Width);
				Assert.True(ProgramRunner.WaitFor(() => Admin.PreviewMode == PreviewMode.Dark));

				// Leaving the section keeps the widths; coming back shows them again.
				Select(program, UISection.History);
				Select(program, UISection.Batches);
				table = ProgramRunner.Outlet<NSDMTableView>((BatchListController)Main.SectionController, "grid");
				Assert.Equal(77, (int)table.TableColumns()[1].Width);

				// The pane open at quit keeps its widths too.
				program.OnMainThread(() => table.TableColumns()[1].Width = 88);
				Assert.True(program.Quit());
				program = ProgramRunner.Start();
				Assert.True(program.Printed("window shown: MainWindow"));
				Select(program, UISection.Batches);
				table = ProgramRunner.Outlet<NSDMTableView>((BatchListController)Main.SectionController, "grid");
				Assert.Equal(88, (int)table.TableColumns()[1].Width);
				// The dark preview is kept in the settings.
				Assert.True(App.CUR.Options.DarkTheme);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void HistoryListsTheItemsAddedToItInSequence()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
				Select(program, UISection.History);
				var pane = Assert.IsType<HistoryListController>(Main.SectionController);
				program.OnMainThread(() =>
				{
					App.CUR.History.Add(new HistoryItem(HistoryItemType.AddAssets) { Action = "first" });
					App.CUR.History.Add(new HistoryItem(HistoryItemType.Upload) { Action = "second" }, "done");
				});
				// The grid follows the history on the main thread: read it there.
				Assert.True(ProgramRunner.WaitFor(() => pane.Grid.ItemCount == 2));
				program.OnMainThread(() =>
				{
					Assert.Equal(new[] { "first", "second" }, pane.Grid.Items.Select(i => i.Action));
					Assert.Equal(new[] { 1, 2 }, pane.Grid.Items.Select(i => i.SequenceNr));
				});

				// Copy puts the selected item's fields on the pasteboard.
				var table = ProgramRunner.Outlet<NSDMTableView>(pane, "grid");
				program.OnMainThread(() =>
				{
					table.SelectRow(1, false);
					pane.copy(null);
				});
				Assert.Contains("second", NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString));
			}
			finally
			{
				program.Quit();
			}
		}
	}

	/// <summary>
	/// The rules the grids and the batch form rest on: search matching, sorting and field checks.
	/// </summary>
	public class GridRuleTests
	{
		[Theory]
		[InlineData("", "Alpine lake", false, true)]
		[InlineData("alp LAKE", "Alpine lake", false, true)]
		[InlineData("alp sea", "Alpine lake", false, false)]
		[InlineData("alp", "Alpine lake", true, false)]
		[InlineData("lake", "Alpine lake", true, true)]
		public void SearchWordsMustAllBeFound(string search, string text, bool wholeWords, bool matches)
		{
			var filter = new FilterData { RawText = search, FindWholeWordsOnly = wholeWords };
			Assert.Equal(matches, filter.Matches(text, null));
		}

		[Fact]
		public void HistorySortsBySequenceWhateverTheColumn()
		{
			var items = new List<HistoryItem> {
				new HistoryItem(HistoryItemType.Sync) { SequenceNr = 2, Action = "a" },
				new HistoryItem(HistoryItemType.Sync) { SequenceNr = 1, Action = "b" },
			};
			new HistorySort(-1, "Action").Sort(false, "Action", items);
			Assert.Equal(new[] { 2, 1 }, items.Select(i => i.SequenceNr));
			new HistorySort(1, "Action").Sort(true, "Action", items);
			Assert.Equal(new[] { 1, 2 }, items.Select(i => i.SequenceNr));
		}

		[Theory]
		[InlineData(BatchType.CreativeStill, 0b0001, true)]
		[InlineData(BatchType.CreativeStill, 0b1110, false)]
		[InlineData(BatchType.EditorialVideo, 0b1000, true)]
		[InlineData(BatchType.CreativeIllustration, 0b0111, false)]
		public void TypeSegmentsFlagsChooseTheBatchesShown(BatchType type, int flags, bool shown)
		{
			Assert.Equal(shown, BatchListTypeVM.Passes(type, flags));
		}

		[Theory]
		[InlineData(BatchStatus.ToEdit, Options.BatchListStatusFlag_ToEdit, true)]
		[InlineData(BatchStatus.Closed, Options.BatchListStatusFlag_Pending, false)]
		[InlineData(BatchStatus.NeedsRevision, Options.BatchListStatusFlag_NeedsRevision, true)]
		public void StatusSegmentsFlagsChooseTheBatchesShown(BatchStatus status, int flags, bool shown)
		{
			Assert.Equal(shown, BatchListStatusVM.Passes(status, flags));
		}
	}
}
