/*
 * Drives the running program end to end through xUnit, on its royalty import and everything built
 * on it. Each UI test starts the program on a new data folder and writes a tab-separated royalty
 * file to the temp folder. It imports the file through the Statements import button and open
 * panel, a drop on the window, or Macros.AddStatements.Import. It then waits for the AddStatements
 * history item and checks the app's collections and section grids. UI work goes through
 * program.OnMainThread, and state that settles later is polled with ProgramRunner.WaitFor. The
 * last tests call the parser and the aggregator directly, with no program running.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// Statements, sales, stats, terms and the move form through the running program, on a royalty
	/// TSV the test writes (two contracts, three sales of two catalogue assets); then the rules the
	/// import and the aggregations rest on.
	/// </summary>
	public class StatementTests
	{
		/// <summary>
		/// The parser finds each field by its column name in this header, so the rows below keep
		/// this column order; the Connect header is derived from it.
		/// </summary>
		const string Header = "Contract ID\tContract Name\tContact ID\tRoyalty Month\tSales Date\tAsset Number\tContent Type\tSale Region\tPurchase from Site\tLicense Fee in USD\tRoyalty Rate\tGross Royalty in USD\tExclusivity";
		/// <summary>
		/// Three sales on two contracts: C1 sells A1 and A2 and C2 sells A1. So C1's royalty is
		/// 2.00 + 25.00 = 27.00 and its fees are 10 + 100 = 110. The rate is written "20%" in one
		/// row and bare elsewhere, and both read as a number.
		/// </summary>
		static readonly string[] Rows =
		{
			"C1\t\"Alpha\"\tP9\tJan 2024\t2024-01-05\tA1\tCreative Still\tUS\tiStock\t10.00\t20%\t2.00\tExclusive",
			"C1\t\"Alpha\"\tP9\tJan 2024\t2024-01-09\tA2\tCreative Video\tNon-US\tGetty Images\t100.00\t25\t25.00\tNon-Exclusive",
			"C2\t\"Beta\"\tP9\tJan 2024\t2024-01-12\tA1\tCreative Still\tNon-US\tiStock\t5.00\t20\t1.00\tExclusive",
		};

		/// <summary>
		/// The random name keeps each written file apart from every other test's.
		/// </summary>
		static string WriteTsv(params string[] lines)
		{
			// Each call writes to a new file named from a fresh GUID in the temp folder, and the
			// returned path is what the import is given.
			string path = Path.Combine(Path.GetTempPath(), "royalty-" + Guid.NewGuid().ToString("N") + ".tsv");
			File.WriteAllLines(path, lines);
			return path;
		}

		/// <summary>
		/// Read on every access, so after a restart it gives the new program's window controller.
		/// </summary>
		static MainWindowController Main => MacPlatform.Default.MainWindowController;

		/// <summary>
		/// Selecting a source list row is what switches Main.SectionController to that section's
		/// controller, which the tests then check with Assert.IsType.
		/// </summary>
		internal static void Select(ProgramRunner program, UISection section) => program.OnMainThread(() =>
		{
			var sourceList = ProgramRunner.Outlet<SourceListView>(Main, "sourceList");
			sourceList.SelectRow(sourceList.Items.FindIndex(item => item.Section == section), false);
		});

		/// <summary>
		/// A grid row's cells by column, in the grid's column order.
		/// </summary>
		internal static System.Collections.Generic.Dictionary<string, string> Cells<T>(GridVM<T> grid, NSDMTableView table, int row) where T : class =>
			table.TableColumns().ToDictionary(c => c.Identifier, c => grid.GetObjectValue(table, c, row).ToString());

		/// <summary>
		/// Puts a term in the catalogue and on the asset, as the keywords jobs would.
		/// </summary>
		static void Tag(Asset asset, Term term)
		{
			// The catalogue's private dictionary, keyed by term ID; the term is written straight
			// in, replacing any term of the same ID.
			var dict = (ConcurrentDictionary<int, Term>)typeof(Terms).GetField("_Dict", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(App.CUR.Terms);
			dict[term.ID] = term;
			// The asset keeps its stored fields in a private object; its TermRefs is null until a
			// first term is added, hence the new list.
			object fields = typeof(Asset).GetField("_this", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(asset);
			var refsField = fields.GetType().GetField("TermRefs");
			var refs = (TermRefs)refsField.GetValue(fields) ?? new TermRefs();
			refs.Add(term.ID);
			// Written back because refs may be the list just created rather than the one already
			// on the asset.
			refsField.SetValue(fields, refs);
		}

		/// <summary>
		/// Starts the program with assets A1 (term 7) and A2 (terms 7, 8) in batch "Alps", then
		/// imports the royalty TSV through the Statements section's import button and open panel.
		/// </summary>
		static ProgramRunner StartAndImport(out string path)
		{
			// A new data folder gives the program empty collections, so the counts the tests check
			// come from this import alone.
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			// The failure message prints the program's output so a failed start can be read.
			Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
			path = WriteTsv(new[] { Header }.Concat(Rows).ToArray());
			// Copied to a local because C# does not let a lambda capture an out parameter.
			string chosen = path;
			program.OnMainThread(() =>
			{
				// Batch "Alps" is the one GoToBatch must later select, and the one the move form
				// moves assets out of.
				var batch = new Batch { ID = Guid.NewGuid(), Name = "Alps" };
				App.CUR.Batches.Add(batch);
				var alps = new Term { ID = 7, EnglishText = "alps" };
				var snow = new Term { ID = 8, EnglishText = "snow" };
				// A1 gets term 7 and A2 gets terms 7 and 8. Term 7 thus covers all three imported
				// sales and term 8 only A2's one.
				foreach (var (master, terms) in new[] { ("A1", new[] { alps }), ("A2", new[] { alps, snow }) })
				{
					var asset = new Asset { ID = Guid.NewGuid(), MasterID = master };
					foreach (Term term in terms)
						Tag(asset, term);
					App.CUR.Assets.Add(asset);
					batch.AddAsset(asset.ID);
				}
				// The queued path answers the next open panel, so the import button's panel
				// returns the file without a user.
				NSOpenPanel.Choices.Enqueue(new[] { chosen });
			});
			Select(program, UISection.Statements);
			// IsType also checks that the Statements section is the one showing before its import
			// button is clicked.
			program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(Assert.IsType<StatementListController>(Main.SectionController), "import").PerformClick(null));
			// The AddStatements history item is written when the import ends, so its appearance is
			// the sign the data is in.
			Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Any(h => h.Type == HistoryItemType.AddStatements)), program.Output.ToString());
			return program;
		}

		[Fact]
		public void AStatementFileDroppedOnTheStatementsSectionIsImported()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
				string path = WriteTsv(new[] { Header }.Concat(Rows).ToArray());
				Select(program, UISection.Statements);
				// The drag's pasteboard holds the file path under the filenames type, as a Finder
				// drop would.
				var drag = new NSDraggingInfo();
				drag.DraggingPasteboard.SetPropertyListForType(NSArray.FromStrings(path), NSPasteboard.NSFilenamesType);
				program.OnMainThread(() => Assert.True(((MainWindow)Main.Window).PerformDragOperation(drag)));
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Any(h => h.Type == HistoryItemType.AddStatements)));
				// One statement per contract ID, C1 and C2, from the three rows.
				Assert.Equal(2, App.CUR.Statements.Count);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void ImportingARoyaltyTsvGivesStatementsSalesAndOneHistoryItem()
		{
			var program = StartAndImport(out string path);
			try
			{
				Assert.True(program.Printed("open panel shown:"));
				// Ordered before comparing, so the check does not depend on the order statements
				// are stored in.
				Assert.Equal(new[] { "C1", "C2" }, App.CUR.Statements.AsList.Select(s => s.ContractID).OrderBy(c => c));
				Assert.Equal(3, App.CUR.Sales.Count);
				// The whole import, two statements and three sales, makes exactly one history
				// item.
				var history = Assert.Single(App.CUR.History.AsList, h => h.Type == HistoryItemType.AddStatements);
				Assert.True(history.EndedAt >= history.StartedAt);
				// The folder of the imported file is remembered for the next open panel.
				Assert.Equal(Path.GetDirectoryName(path), App.CUR.Admin.LastPathStatements);
				// each statement's totals are worked out from its sales
				var c1 = App.CUR.Statements.AsList.Single(s => s.ContractID == "C1");
				// C1 from rows 0 and 1: 2 items, royalty 2.00 + 25.00 = 27.00, fees 10.00 + 100.00
				// = 110.00, and the name without its quotes.
				Assert.Equal((2, 27.00m, 110.00m.ToStringMonetaryAmount(), "Alpha"), (c1.ItemCount, c1.Actual_GrossRoyalty, c1.Actual_LicenseFeeStr, c1.ContractName));
				// The period is the first day of the royalty month "Jan 2024".
				Assert.Equal(new DateTime(2024, 1, 1), c1.Period);
				// the recalculation works the totals out again from the sales only when it is flagged
				program.OnMainThread(() =>
				{
					// One of C1's sales goes from 2.00 or 25.00 up by 10, but with the flag unset
					// the totals stay at 27.00.
					App.CUR.Sales.AsList.First(sale => sale.Statement == c1).GrossRoyalty += 10;
					Macros.RecalcStatements.RequestIfNeeded();
				});
				Assert.Equal(27.00m, c1.Actual_GrossRoyalty);
				program.OnMainThread(() =>
				{
					// With the flag set, the totals are worked out again, 27.00 + 10 = 37.00, and
					// the flag is cleared.
					App.CUR.Admin.Flags.RecalcStatements = true;
					Macros.RecalcStatements.RequestIfNeeded();
				});
				Assert.Equal((37.00m, false), (c1.Actual_GrossRoyalty, App.CUR.Admin.Flags.RecalcStatements));
				// each sale is matched to the catalogue's asset of its number
				Assert.All(App.CUR.Sales.AsList, sale => Assert.Equal(sale.AssetMasterID, sale.Asset?.MasterID));

				var pane = Assert.IsType<StatementListController>(Main.SectionController);
				// Reloaded on the main thread so Items holds the statements just imported.
				program.OnMainThread(() => pane.Grid.Reload());
				Assert.Equal(2, pane.Grid.Items.Count);
				// the grid has the statement columns, and each cell reads
				var cells = Cells(pane.Grid, ProgramRunner.Outlet<NSDMTableView>(pane, "grid"), pane.Grid.Items.IndexOf(c1));
				// Cells keeps the grid's column order, so this also checks the columns' order.
				Assert.Equal(StatementGrid.PossibleColumns.Select(c => c.ToString()), cells.Keys);
				Assert.Equal("Alpha", cells[nameof(ColumnID.Statement_ContractName)]);
				// deleting a statement from the grid's menu deletes its sales
				program.OnMainThread(() =>
				{
					var grid = ProgramRunner.Outlet<NSDMTableView>(pane, "grid");
					// The row must be selected first, since the menu's Delete acts on the grid's
					// selection.
					grid.SelectRow(pane.Grid.Items.IndexOf(c1), false);
					grid.Menu.Items.Single(i => i.Tag == (int)StatementGridCommand.Delete).PerformClick();
				});
				// Only C2 and its single sale are left.
				Assert.Equal((1, 1), (App.CUR.Statements.Count, App.CUR.Sales.Count));
				// A2's one sale was on C1, so its download count falls to 0 with the statement.
				Assert.Equal(0, App.CUR.Assets.ByMasterID("A2").Downloads);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void AMalformedFileIsReportedAndStopsTheFilesAfterIt()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"));
				// "10.00" occurs only in row 0's fee column, so only License Fee in USD fails to
				// read.
				string bad = WriteTsv(Header, Rows[0].Replace("10.00", "fifty"));
				string good = WriteTsv(Header, Rows[2]);
				// Files go good, bad, then a third good one. Only the first lands, which shows the
				// failing file stops the ones after it.
				program.OnMainThread(() => Macros.AddStatements.Import(new[] { good, bad, WriteTsv(Header, Rows[1]) }));
				// The history item is still written when a file fails.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Any(h => h.Type == HistoryItemType.AddStatements)));
				// The alert names both the failing file and the column that could not be read.
				Assert.True(program.Printed("alert: EldaTro | Failed to import statement file " + bad + ": License Fee in USD"), program.Output.ToString());
				Assert.Equal((1, 1), (App.CUR.Statements.Count, App.CUR.Sales.Count));
			}
			finally
			{
				program.Quit();
			}
		}

		/// <summary>
		/// A Connect statement: its header names Connect columns and has no Contact ID column; the
		/// sale's content type is not given, so the catalogue asset's type stands.
		/// </summary>
		static readonly string ConnectHeader = Header.Replace("\tContact ID", "") + "\tConnect Transactions\tSales Territory";
		/// <summary>
		/// Fields in Connect header order: no Contact ID, an empty content type, zero fee and rate,
		/// royalty 3.00, then 1 Connect transaction and territory DE.
		/// </summary>
		const string ConnectRow = "C3\t\"Gamma\"\tFeb 2024\t2024-02-01\tA2\t\tUS\tGetty Images\t0\t0\t3.00\tExclusive\t1\tDE";

		[Fact]
		public void TheSalesGridIsFilteredBySaleTypeAndAssetType()
		{
			var program = StartAndImport(out _);
			try
			{
				program.OnMainThread(() =>
				{
					// The Connect sale's content type is empty, so A2's catalogue type decides how
					// the asset type filter treats it.
					App.CUR.Assets.ByMasterID("A2").Type = AssetType.CreativeVideo;
					Macros.AddStatements.Import(new[] { WriteTsv(ConnectHeader, ConnectRow) });
				});
				// The second AddStatements history item marks the Connect import done.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Count(h => h.Type == HistoryItemType.AddStatements) == 2));
				Assert.Equal(StatementType.Connect, App.CUR.Statements.AsList.Single(s => s.ContractID == "C3").Type);
				// each sale keeps its statement across a restart
				Assert.True(program.Quit());
				// The restart reloads everything from the data folder, so the checks below test
				// what was saved.
				program = ProgramRunner.Start();
				Assert.True(program.Printed("window shown: MainWindow"));
				// Each sale's Statement is the same object the statements collection holds under
				// its ID, not a separate copy.
				Assert.All(App.CUR.Sales.AsList, sale => Assert.Same(App.CUR.Statements[sale.Statement.ID], sale.Statement));
				Assert.Equal("Gamma", App.CUR.Statements.AsList.Single(s => s.ContractID == "C3").ContractName);
				Select(program, UISection.Sales);
				var pane = Assert.IsType<SaleListController>(Main.SectionController);
				program.OnMainThread(() => pane.Grid.Reload());
				// The three sales of the first import plus the Connect sale.
				Assert.Equal(4, pane.Grid.Items.Count);
				// the grid has the sale columns; a click on a column's header sorts by that column
				var table = ProgramRunner.Outlet<NSDMTableView>(pane, "grid");
				// Null entries in PossibleColumns have no grid column and are left out before
				// comparing.
				Assert.Equal(SaleGrid.PossibleColumns.Where(c => c != null).Select(c => c.ToString()), Cells(pane.Grid, table, 0).Keys);
				var royalty = table.TableColumns().Single(c => c.Identifier == nameof(ColumnID.Sale_GrossRoyalty));
				program.OnMainThread(() =>
				{
					var old = table.SortDescriptors;
					// The new sort is set on the table, then the grid is told with the old
					// descriptors, as the table would report a header click.
					table.SortDescriptors = new[] { new NSSortDescriptor(royalty.SortDescriptorPrototype.Key, true) };
					pane.Grid.SortDescriptorsChanged(table, old);
				});
				// Ascending royalty: C2's A1 sale 1, C1's A1 sale 2, the Connect sale 3, C1's A2
				// sale 25.
				Assert.Equal(new[] { 1m, 2m, 3m, 25m }, pane.Grid.Items.Select(sale => sale.GrossRoyalty));
				Assert.Equal(pane.Grid.Items[3].GrossRoyalty.ToString(), pane.Grid.GetObjectValue(table, royalty, 3).ToString());
				// a sale's country shows as the program names it (a hidden string)
				Assert.Equal(("DE", ""), (pane.Grid.Items[2].Country?.IsoCode, Cells(pane.Grid, table, 2)[nameof(ColumnID.Sale_Country)]));
				// Edit > Select All with the grid first selects every row
				program.OnMainThread(() =>
				{
					// The grid must be first responder so the app delegate's Select All applies to
					// it.
					Main.Window.MakeFirstResponder(table);
					ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuSelectAll").PerformClick();
				});
				Assert.Equal(pane.Grid.Items, pane.Grid.SelectedItemList);
				// clicking "regular" off leaves the Connect sale
				var type = ProgramRunner.Outlet<NSSegmentedControl>(pane, "type");
				// Segment 0 toggles regular sales; a second click puts all four back.
				program.OnMainThread(() => type.ClickSegment(0));
				Assert.True(ProgramRunner.WaitFor(() => pane.Grid.Items.Count == 1));
				Assert.Equal(StatementType.Connect, pane.Grid.Items[0].StatementType);
				program.OnMainThread(() => type.ClickSegment(0));
				Assert.True(ProgramRunner.WaitFor(() => pane.Grid.Items.Count == 4));
				// clicking "creative videos" off hides the video sale and the Connect sale of the video asset
				program.OnMainThread(() => ProgramRunner.Outlet<NSSegmentedControl>(pane, "assetType").ClickSegment(2));
				Assert.True(ProgramRunner.WaitFor(() => pane.Grid.Items.Count == 2));
				Assert.All(pane.Grid.Items, sale => Assert.Equal(AssetType.CreativeStill, sale.ResolvedAssetType));
				// Delete from the grid's menu asks first; answered no, nothing goes; answered yes, the sale leaves the grid
				var grid = ProgramRunner.Outlet<NSDMTableView>(pane, "grid");
				Sale deleted = pane.Grid.Items[0];
				// Queued before the click so the confirmation gets answered with its second
				// button, the no answer.
				NSAlert.Answers.Enqueue((nint)(long)NSAlertButtonReturn.Second);
				program.OnMainThread(() =>
				{
					grid.SelectRow(0, false);
					grid.Menu.Items.Single(i => i.Tag == (int)SaleGridCommand.Delete).PerformClick();
				});
				Assert.True(program.Printed("You are about to delete definitively 1 sales"));
				// The declined deletion left the sale with its statement.
				Assert.NotNull(deleted.Statement);
				Statement statement = deleted.Statement;
				// The statement's figures before the real deletion, for comparing after it and
				// after undo.
				var figures = (statement.ItemCount, statement.Actual_GrossRoyalty);
				// Clicked again, and this time the sale is deleted.
				program.OnMainThread(() => grid.Menu.Items.Single(i => i.Tag == (int)SaleGridCommand.Delete).PerformClick());
				Assert.True(ProgramRunner.WaitFor(() => pane.Grid.Items.Count == 1));
				Assert.DoesNotContain(deleted, pane.Grid.Items);
				// File > Export of all sales leaves the deleted sale out
				program.OnMainThread(() => ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuExport").PerformClick());
				var form = MacPlatform.Default.ExportFormController;
				string exported = Path.Combine(Path.GetTempPath(), "sales-" + Guid.NewGuid().ToString("N") + ".csv");
				// Queued before OK so the save panel gets this path.
				NSSavePanel.Answers.Enqueue(exported);
				program.OnMainThread(() =>
				{
					// Only sales are exported; every other kind is unticked.
					foreach (string box in new[] { "assetExport", "releaseExport", "batchExport", "termExport", "boardExport", "statementExport", "activityExport" })
						ProgramRunner.Outlet<NSButton>(form, box).State = NSCellStateValue.Off;
					ProgramRunner.Outlet<NSButton>(form, "saleExport").State = NSCellStateValue.On;
					ProgramRunner.Outlet<NSButton>(form, "ok").PerformClick(null);
				});
				// One line for the header, then the four sales less the deleted one.
				Assert.Equal(3, File.ReadAllLines(exported).Length - 1);
				// its statement's figures follow, and one undo step brings the sale and the figures back
				Assert.Equal((figures.ItemCount - 1, figures.Actual_GrossRoyalty - deleted.GrossRoyalty), (statement.ItemCount, statement.Actual_GrossRoyalty));
				Assert.Equal("Deleted 1 sales.", UndoHandler.Default.TopUndoDescription);
				// After the undo the filtered grid shows both A1 sales again.
				program.OnMainThread(() => Main.Undo(null));
				Assert.True(ProgramRunner.WaitFor(() => pane.Grid.Items.Count == 2));
				// The restored sale is back on the same statement object, with its figures as
				// before.
				Assert.Equal((statement, figures), (deleted.Statement, (statement.ItemCount, statement.Actual_GrossRoyalty)));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void TheStatsPageShowsTheFiguresAndRedrawsForAChosenChartMetric()
		{
			var program = StartAndImport(out _);
			try
			{
				Select(program, UISection.Stats);
				var pane = Assert.IsType<StatsPanelController>(Main.SectionController);
				// Refresh builds the page the checks read from pane.Stats.Page.
				program.OnMainThread(() => pane.Refresh());
				string page = pane.Stats.Page;
				// The sale count, 3, as an element's text.
				Assert.Contains(">3<", page);
				// Royalty total 2.00 + 25.00 + 1.00 = 28.00; the fee total is 10 + 100 + 5 =
				// 115.00.
				Assert.Contains(28.00m.ToStringMonetaryAmount(), page);
				Assert.Contains(115.00m.ToStringMonetaryAmount(), page);

				// the default preset draws its charts; a chart's metric is chosen from the page
				Assert.Contains("\"range\":\"royaltyMonth\",\"pie1\":\"site\"", page);
				// each chart shown draws from a column the stats data fills, one entry per sale
				var stats = System.Text.Json.JsonDocument.Parse(System.Text.RegularExpressions.Regex.Match(page, "var stats = (.*?); var charts").Groups[1].Value).RootElement;
				// Each chart shown reads the stats property named "_" plus its metric ID, which
				// must hold four entries.
				Assert.All(pane.Stats.ActiveOption.charts.Values.Where(c => c.show), c => Assert.Equal(4, stats.GetProperty("_" + c.xMetricID).GetArrayLength()));
				// A chart's link is a navigation to a "chart:metric" URL, which chooses pie1's
				// metric and rebuilds the page.
				program.OnMainThread(() => ProgramRunner.Outlet<WebKit.WebView>(pane, "webViewCharts").SimulateNavigation(new NSUrl("http://web.local/pie1:royaltyMonth")));
				Assert.Contains("\"pie1\":\"royaltyMonth\"", pane.Stats.Page);
				Assert.Equal(ChartMetricID.royaltyMonth, pane.Stats.ActiveOption.charts[ChartID.pie1].xMetricID);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void AChosenChartMetricIsKeptInTheViewSectionsAfterARestart()
		{
			var program = StartAndImport(out _);
			try
			{
				Select(program, UISection.Stats);
				var pane = Assert.IsType<StatsPanelController>(Main.SectionController);
				program.OnMainThread(() => pane.Stats.ChooseChartMetric(ChartID.pie1, ChartMetricID.royaltyMonth));
				// The active option is one of the stored stats_preview options, so the choice is
				// saved with the view sections.
				Assert.Contains(pane.Stats.ActiveOption, App.CUR.Options.ViewSections.Sections[ViewSectionID.stats_preview].StatsOptions.Options);
			}
			finally
			{
				// Quit must succeed so the options are written before the restart.
				Assert.True(program.Quit());
			}
			program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"));
				Select(program, UISection.Stats);
				var pane = Assert.IsType<StatsPanelController>(Main.SectionController);
				// The restarted program reads pie1's metric back from the saved options.
				Assert.Equal(ChartMetricID.royaltyMonth, pane.Stats.ActiveOption.charts[ChartID.pie1].xMetricID);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void TermDataOfTheRuntimeFolderIsLoadedAndGivesTextlessTermsTheirText()
		{
			ProgramRunner.NewDataFolder();
			Env.Init();
			Directory.CreateDirectory(RuntimeItems.Folder);
			// Term data file: an int count, then per term an int ID, an int category, a byte
			// popularity and a BinaryWriter length-prefixed string.
			using (var writer = new BinaryWriter(File.Create(Path.Combine(RuntimeItems.Folder, "terms.1.tdata"))))
			{
				writer.Write(2);
				foreach (var (id, pop, text) in new[] { (7, (byte)3, "alps"), (8, (byte)1, "snow") })
				{
					writer.Write(id);
					writer.Write((int)TermCategory.Unknown);
					writer.Write(pop);
					writer.Write(text);
				}
			}
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"));
				// The runtime folder's term data is loaded after the window shows, so it is polled
				// for.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Terms.DefaultTermData.Count == 2));
				Assert.Equal(("alps", (byte)3), (App.CUR.Terms.DefaultTermData[7].Text, App.CUR.Terms.DefaultTermData[7].Pop));
				program.OnMainThread(() =>
				{
					// Term 8 goes into the catalogue with no text; the asset is not added to
					// Assets.
					Tag(new Asset(), new Term { ID = 8 });
					// The load gives the textless term its text from the default term data.
					Macros.LoadTermData.Load();
				});
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Terms[8].EnglishText == "snow"));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void TheTermsAndAssetsGridsShowTheSalesAggregatedOverTheirAssets()
		{
			var program = StartAndImport(out _);
			try
			{
				// Term 7 is on A1 (2 sales) and A2 (1 sale), so its downloads settle at 3.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Terms[7].Downloads == 3));
				// an asset with no sales carrying "snow", which the term data makes a category term
				program.OnMainThread(() =>
				{
					var asset = new Asset { ID = Guid.NewGuid(), MasterID = "A3" };
					Tag(asset, App.CUR.Terms[8]);
					App.CUR.Assets.Add(asset);
					// Giving term 8 the Concept category is what makes it a category term for the
					// CT filter.
					App.CUR.Terms.DefaultTermData[8] = new Terms.TermData { Category = TermCategory.Concept };
				});
				Select(program, UISection.Terms);
				var pane = Assert.IsType<TermListController>(Main.SectionController);
				// Snow is now on A2 and A3, so its use count is 2.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Terms[8].UseCount == 2));
				program.OnMainThread(() => pane.Grid.Reload());
				var alps = pane.Grid.Items.Single(t => t.ID == 7);
				var cells = Cells(pane.Grid, ProgramRunner.Outlet<NSDMTableView>(pane, "grid"), pane.Grid.Items.IndexOf(alps));
				Assert.Equal(TermGrid.PossibleColumns.Select(c => c.ToString()), cells.Keys);
				Assert.Equal("alps", cells[nameof(ColumnID.Term_Text)]);
				var snow = pane.Grid.Items.Single(t => t.ID == 8);
				// Alps: 2 assets and 3 sales; royalty 2 + 25 + 1 = 28, US 2 (row 0), non-US 26,
				// last sale 12 January.
				Assert.Equal((2, 3, 28.00m, 2.00m, 26.00m, new DateTime(2024, 1, 12)), (alps.UseCount, alps.Downloads, alps.Royalty, alps.RoyaltyUS, alps.RoyaltyNonUS, alps.LastDownloadedAt));
				// Snow: A2's one sale of 25 and none on A3, so royalty per download is 25 / 1.
				Assert.Equal((2, 1, 25.00m, 25.00m), (snow.UseCount, snow.Downloads, snow.Royalty, snow.RPD));
				// clicking CT off leaves the vocabulary terms
				program.OnMainThread(() => ProgramRunner.Outlet<NSSegmentedControl>(pane, "type").ClickSegment(1));
				Assert.Equal(new[] { 7 }, pane.Grid.Items.Select(t => t.ID));
				// the Assets grid shows each asset's own sales
				Select(program, UISection.Assets);
				var assets = Assert.IsType<AssetListController>(Main.SectionController);
				program.OnMainThread(() => assets.Grid.Reload());
				cells = Cells(assets.Grid, ProgramRunner.Outlet<NSDMTableView>(assets, "grid"), assets.Grid.Items.IndexOf(App.CUR.Assets.ByMasterID("A1")));
				// A1 has two sales, 2.00 + 1.00 = 3.00, the last on 12 January; the cells show the
				// values' ToString.
				Assert.Equal(("2", 3.00m.ToString(), new DateTime(2024, 1, 12).ToString()), (cells[nameof(ColumnID.Asset_Downloads)], cells[nameof(ColumnID.Asset_Royalty)], cells[nameof(ColumnID.Asset_LastDownloadedAt)]));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void ABoardShowsTheSalesOfItsAssetsAfterARestart()
		{
			var program = StartAndImport(out _);
			try
			{
				var board = new Board { ID = Guid.NewGuid(), Name = "Peaks", Type = BoardType.Owned };
				// The board's API data names A1 as its one asset.
				board.ReadFromAPI(new GTY_Board { id = "bd-1", name = "Peaks", assets = new System.Collections.Generic.List<GTY_BoardAsset> { new GTY_BoardAsset { id = "A1" } } }, false);
				program.OnMainThread(() => App.CUR.Boards.Add(board));
				// Quit must succeed so the board is saved before the restart.
				Assert.True(program.Quit());
				program = ProgramRunner.Start();
				Assert.True(program.Printed("window shown: MainWindow"));
				program.OnMainThread(() => Main.GoToUISection(UISection.Boards));
				// A1's two sales, polled since the board's figures settle after the Boards section
				// opens.
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Boards.Single().Downloads == 2));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void SalesGoToBatchShowsTheBatchOfTheSalesAssetSelected()
		{
			var program = StartAndImport(out _);
			try
			{
				// A second batch makes the selection of Alps a real choice, not the only batch
				// there.
				program.OnMainThread(() => App.CUR.Batches.Add(new Batch { ID = Guid.NewGuid(), Name = "Beach" }));
				Select(program, UISection.Sales);
				var pane = Assert.IsType<SaleListController>(Main.SectionController);
				program.OnMainThread(() =>
				{
					pane.Grid.Reload();
					// Every asset is in Alps, so whichever sale is row 0 leads there.
					ProgramRunner.Outlet<NSDMTableView>(pane, "grid").SelectRow(0, false);
					pane.Exec(SaleGridCommand.GoToBatch);
				});
				var batches = Assert.IsType<BatchListController>(Main.SectionController);
				Assert.Equal("Alps", batches.Grid.SelectedItem?.Name);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void MovingTwoAssetsSelectedInTheAssetsSectionToANewBatchNeedsAName()
		{
			var program = StartAndImport(out _);
			try
			{
				// A1 and A2, both in batch Alps.
				var assets = App.CUR.Assets.AsList;
				// both assets selected in the Assets section, then Move from the grid's menu
				Select(program, UISection.Assets);
				var pane = Assert.IsType<AssetListController>(Main.SectionController);
				program.OnMainThread(() =>
				{
					// Rows are found by each asset's position in the grid, whatever its sort.
					var rows = new NSMutableIndexSet();
					foreach (Asset asset in assets)
						rows.Add((nuint)pane.Grid.Items.IndexOf(asset));
					var grid = ProgramRunner.Outlet<NSDMTableView>(pane, "grid");
					grid.SelectRows(rows, false);
					grid.Menu.Items.Single(i => i.Tag == (int)AssetGridCommand.Move).PerformClick();
				});
				Assert.True(program.Printed("window shown: MoveForm"), program.Output.ToString());
				var form = MacPlatform.Default.MoveFormController;
				program.OnMainThread(() =>
				{
					var tabs = ProgramRunner.Outlet<NSTabView>(form, "actionTabs");
					// The second tab with type segment 0 is the form's new batch choice this test
					// uses.
					tabs.SelectAt(1);
					ProgramRunner.Outlet<NSSegmentedControl>(form, "type").ClickSegment(0);
					ProgramRunner.Outlet<NSButton>(form, "ok").PerformClick(null);
				});
				// OK with no name shows the errors and adds no batch, so Alps is still the only
				// one.
				Assert.False(ProgramRunner.Outlet<NSTextField>(form, "errors").Hidden);
				Assert.Single(App.CUR.Batches.AsList);

				program.OnMainThread(() =>
				{
					// With a name, OK creates batch Glacier and moves both selected assets into
					// it.
					ProgramRunner.Outlet<NSTextField>(form, "name").StringValue = "Glacier";
					ProgramRunner.Outlet<NSButton>(form, "ok").PerformClick(null);
				});
				var glacier = App.CUR.Batches.AsList.Single(b => b.Name == "Glacier");
				Assert.All(assets, asset => Assert.Equal(glacier.ID, asset.BatchID));
			}
			finally
			{
				program.Quit();
			}
		}
	
		/// <summary>
		/// Reads a row through a header built from Header, so fields are found by column name.
		/// </summary>
		static TSV_Sale Parse(string row) => new TSV_Sale(new TSV_SaleHeader(Header), row);

		/// <summary>
		/// Amounts are passed as double because attribute arguments cannot be decimal; they are
		/// cast back in the test.
		/// </summary>
		[Theory]
		[InlineData(0, "2024-01-05", "A1", AssetType.CreativeStill, SaleRegion.US, SaleSite.iStock, 10.00, 20, 2.00, true)]
		[InlineData(1, "2024-01-09", "A2", AssetType.CreativeVideo, SaleRegion.NonUS, SaleSite.Getty, 100.00, 25, 25.00, false)]
		public void EachColumnOfARowIsReadThroughTheHeader(int row, string salesDate, string asset, AssetType type, SaleRegion region, SaleSite site, double fee, double rate, double royalty, bool exclusive)
		{
			TSV_Sale sale = Parse(Rows[row]);
			// The royalty month "Jan 2024" reads as the first of January.
			Assert.Equal((DateTime.Parse(salesDate), new DateTime(2024, 1, 1)), (sale.SalesDate, sale.RoyaltyMonth));
			Assert.Equal(("C1", "Alpha", "P9", asset), (sale.ContractID, sale.ContractName, sale.ContactID, sale.AssetNumber));
			// "Non-US" reads as NonUS, "Getty Images" as Getty, and "Exclusive" as true.
			Assert.Equal((type, region, site, exclusive), (sale.AssetType, sale.Region, sale.Site, sale.Exclusive));
			Assert.Equal(((decimal)fee, (decimal)rate, (decimal)royalty), (sale.LicenseFee, sale.RoyaltyRate, sale.GrossRoyalty));
			// a column the header lacks keeps its default
			Assert.Equal((0m, SaleProductType.Other, Currency.USD), (sale.Totals_Gross, sale.ProductType, sale.Currency));
		}

		[Fact]
		public void AssetAndTermAggregatesSumTheSalesOfTheirAssets()
		{
			var regular = new Statement { ContractID = "C1" };
			var connect = new Statement { ContractID = "C9", Type = StatementType.Connect };
			var sales = new[]
			{
				new Sale { Statement = regular, AssetMasterID = "A1", GrossRoyalty = 2, Region = SaleRegion.US, Site = SaleSite.iStock, SalesDate = new DateTime(2024, 1, 5) },
				new Sale { Statement = regular, AssetMasterID = "A1", GrossRoyalty = 3, Region = SaleRegion.NonUS, RoyaltyRate = 20, SalesDate = new DateTime(2024, 2, 1) },
				new Sale { Statement = connect, AssetMasterID = "A2", GrossRoyalty = 7 },
				new Sale { Statement = null, AssetMasterID = "A2", GrossRoyalty = 100 },
			};
			// Sales grouped and summed by their asset master ID.
			var byAsset = Macro_AggregateAssetSales.ByAsset(sales);
			var a1 = byAsset["A1"];
			// A1's two regular sales: 2 + 3 = 5, one US (2) and one non-US (3), and one from
			// iStock, since the second sets no site.
			Assert.Equal((2, 5m, 1, 2m, 1, 3m, 1), (a1.Downloads, a1.GrossRoyalty, a1.DownloadsUS, a1.GrossRoyaltyUS, a1.DownloadsNonUS, a1.GrossRoyaltyNonUS, a1.DownloadsIStock));
			// The later of the two sale dates.
			Assert.Equal(new DateTime(2024, 2, 1), a1.LastDownloadedAt);
			var a2 = byAsset["A2"];
			// The Connect sale counts as a transaction, not a download. The sale with no statement
			// is left out, so its 100 is not in the royalty.
			Assert.Equal((0, 1, 7m, 7m), (a2.Downloads, a2.ConnectTransactions, a2.GrossRoyalty, a2.GrossRoyaltyConnect));

			// Each asset is added before its sales aggregate is folded in; the two AddAsset calls
			// give the use count of 2.
			var term = new AssetsSaleAggregate();
			term.AddAsset(new Asset());
			term.Aggregate(a1);
			term.AddAsset(new Asset());
			term.Aggregate(a2);
			// Downloads 2 from A1, 1 Connect transaction from A2, royalty 5 + 7 = 12; the average
			// rate is 20, the only rate any sale sets.
			Assert.Equal((2, 2, 1, 12m, 20m), (term.UseCount, term.Downloads, term.ConnectTransactions, term.GrossRoyalty, term.AverageRoyaltyRate));
		}
	}
}
