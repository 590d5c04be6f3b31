using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using AppKit;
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
		const string Header = "Contract ID\tContract Name\tContact ID\tRoyalty Month\tSales Date\tAsset Number\tContent Type\tSale Region\tPurchase from Site\tLicense Fee in USD\tRoyalty Rate\tGross Royalty in USD\tExclusivity";
		static readonly string[] Rows =
		{
			"C1\t\"Alpha\"\tP9\tJan 2024\t2024-01-05\tA1\tCreative Still\tUS\tiStock\t10.00\t20%\t2.00\tExclusive",
			"C1\t\"Alpha\"\tP9\tJan 2024\t2024-01-09\tA2\tCreative Video\tNon-US\tGetty Images\t100.00\t25\t25.00\tNon-Exclusive",
			"C2\t\"Beta\"\tP9\tJan 2024\t2024-01-12\tA1\tCreative Still\tNon-US\tiStock\t5.00\t20\t1.00\tExclusive",
		};

		static string WriteTsv(params string[] lines)
		{
			string path = Path.Combine(Path.GetTempPath(), "royalty-" + Guid.NewGuid().ToString("N") + ".tsv");
			File.WriteAllLines(path, lines);
			return path;
		}

		static MainWindowController Main => MacPlatform.Default.MainWindowController;

		static void Select(ProgramRunner program, UISection section) => program.OnMainThread(() =>
		{
			var sourceList = ProgramRunner.Outlet<SourceListView>(Main, "sourceList");
			sourceList.SelectRow(sourceList.Items.FindIndex(item => item.Section == section), false);
		});

		/// <summary>
		/// Puts a term in the catalogue and on the asset, as the keywords jobs would.
		/// </summary>
		static void Tag(Asset asset, Term term)
		{
			var dict = (ConcurrentDictionary<int, Term>)typeof(Terms).GetField("_Dict", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(App.CUR.Terms);
			dict[term.ID] = term;
			object fields = typeof(Asset).GetField("_this", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(asset);
			var refsField = fields.GetType().GetField("TermRefs");
			var refs = (TermRefs)refsField.GetValue(fields) ?? new TermRefs();
			refs.Add(term.ID);
			refsField.SetValue(fields, refs);
		}

		/// <summary>
		/// Starts the program with assets A1 (term 7) and A2 (terms 7, 8) in batch "Alps", then
		/// imports the royalty TSV through the Statements section's import button and open panel.
		/// </summary>
		static ProgramRunner StartAndImport(out string path)
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
			path = WriteTsv(new[] { Header }.Concat(Rows).ToArray());
			string chosen = path;
			program.OnMainThread(() =>
			{
				var batch = new Batch { ID = Guid.NewGuid(), Name = "Alps" };
				App.CUR.Batches.Add(batch);
				var alps = new Term { ID = 7, EnglishText = "alps" };
				var snow = new Term { ID = 8, EnglishText = "snow" };
				foreach (var (master, terms) in new[] { ("A1", new[] { alps }), ("A2", new[] { alps, snow }) })
				{
					var asset = new Asset { ID = Guid.NewGuid(), MasterID = master };
					foreach (Term term in terms)
						Tag(asset, term);
					App.CUR.Assets.Add(asset);
					batch.AddAsset(asset.ID);
				}
				NSOpenPanel.QueuedAnswers.Enqueue(new[] { chosen });
			});
			Select(program, UISection.Statements);
			program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(Assert.IsType<StatementListController>(Main.SectionController), "import").PerformClick(null));
			Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Any(h => h.Type == HistoryItemType.AddStatements)), program.Output.ToString());
			return program;
		}

		[Fact]
		public void ImportingARoyaltyTsvGivesStatementsSalesAndOneHistoryItem()
		{
			var program = StartAndImport(out string path);
			try
			{
				Assert.True(program.Printed("open panel:"));
				Assert.Equal(new[] { "C1", "C2" }, App.CUR.Statements.AsList.Select(s => s.ContractID).OrderBy(c => c));
				Assert.Equal(3, App.CUR.Sales.Count);
				Assert.Single(App.CUR.History.AsList, h => h.Type == HistoryItemType.AddStatements);
				Assert.Equal(Path.GetDirectoryName(path), App.CUR.Admin.LastPathStatements);
				// each sale is matched to the catalogue's asset of its number
				Assert.All(App.CUR.Sales.AsList, sale => Assert.Equal(sale.AssetMasterID, sale.Asset?.MasterID));

				var pane = Assert.IsType<StatementListController>(Main.SectionController);
				program.OnMainThread(() => pane.Grid.Reload());
				Assert.Equal(2, pane.Grid.Items.Count);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void AMalformedFileIsReportedAndStopsTheImport()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			var report = new StringWriter();
			var listener = new System.Diagnostics.TextWriterTraceListener(report);
			System.Diagnostics.Trace.Listeners.Add(listener);
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"));
				string bad = WriteTsv(Header, Rows[0].Replace("10.00", "ten dollars"));
				string good = WriteTsv(Header, Rows[2]);
				program.OnMainThread(() => Macros.AddStatements.Import(new[] { bad, good }));
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.History.AsList.Any(h => h.Type == HistoryItemType.AddStatements)));
				listener.Flush();
				Assert.Contains("Failed to import statement file " + bad, report.ToString());
				Assert.Contains("License Fee in USD", report.ToString());
				// the file after the malformed one is not imported
				Assert.Equal(0, App.CUR.Statements.Count);
				Assert.Equal(0, App.CUR.Sales.Count);
			}
			finally
			{
				System.Diagnostics.Trace.Listeners.Remove(listener);
				program.Quit();
			}
		}

		[Fact]
		public void TheSalesGridIsFilteredByAssetType()
		{
			var program = StartAndImport(out _);
			try
			{
				Select(program, UISection.Sales);
				var pane = Assert.IsType<SaleListController>(Main.SectionController);
				program.OnMainThread(() => pane.Grid.Reload());
				Assert.Equal(3, pane.Grid.Items.Count);
				// clicking "creative videos" off hides the video sale
				program.OnMainThread(() => ProgramRunner.Outlet<NSSegmentedControl>(pane, "assetType").ClickSegment(2));
				Assert.True(ProgramRunner.WaitFor(() => pane.Grid.Items.Count == 2));
				Assert.All(pane.Grid.Items, sale => Assert.Equal(AssetType.CreativeStill, sale.AssetType));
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
				program.OnMainThread(() => pane.Refresh());
				string page = pane.Stats.Page;
				Assert.Contains(">3<", page);
				Assert.Contains(28.00m.ToStringMonetaryAmount(), page);
				Assert.Contains(115.00m.ToStringMonetaryAmount(), page);

				program.OnMainThread(() => pane.Stats.ChooseChartMetric(ChartID.pie1, ChartMetricID.royaltyMonth));
				Assert.Contains("\"pie1\":\"royaltyMonth\"", pane.Stats.Page);
				Assert.Equal(ChartMetricID.royaltyMonth, pane.Stats.ActiveOption.charts[ChartID.pie1].xMetricID);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void TheTermsGridShowsTheSalesAggregatedOverTheAssetsOfEachTerm()
		{
			var program = StartAndImport(out _);
			try
			{
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Terms[7].Downloads == 3));
				Select(program, UISection.Terms);
				var pane = Assert.IsType<TermListController>(Main.SectionController);
				program.OnMainThread(() => pane.Grid.Reload());
				var alps = pane.Grid.Items.Single(t => t.ID == 7);
				var snow = pane.Grid.Items.Single(t => t.ID == 8);
				Assert.Equal((3, 28.00m), (alps.Downloads, alps.Royalty));
				Assert.Equal((1, 25.00m), (snow.Downloads, snow.Royalty));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void MovingTwoAssetsToANewBatchNeedsAName()
		{
			var program = StartAndImport(out _);
			try
			{
				var assets = App.CUR.Assets.AsList;
				program.OnMainThread(() => MacPlatform.Default.DoMove(assets));
				Assert.True(program.Printed("window shown: MoveForm"), program.Output.ToString());
				var form = MacPlatform.Default.MoveFormController;
				program.OnMainThread(() =>
				{
					var tabs = ProgramRunner.Outlet<NSTabView>(form, "actionTabs");
					tabs.SelectAt(1);
					ProgramRunner.Outlet<NSSegmentedControl>(form, "type").ClickSegment(0);
					ProgramRunner.Outlet<NSButton>(form, "ok").PerformClick(null);
				});
				Assert.False(ProgramRunner.Outlet<NSTextField>(form, "errors").Hidden);
				Assert.Single(App.CUR.Batches.AsList);

				program.OnMainThread(() =>
				{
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
	}
}
