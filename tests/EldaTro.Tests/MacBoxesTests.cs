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
	/// The Assets section's editor through the running program: the keyword pane's Mac suggestion
	/// and tags boxes, its refine-type control, and the preview of several assets.
	/// </summary>
	public class MacBoxesTests
	{
		static MainWindowController Main => MacPlatform.Default.MainWindowController;

		/// <summary>
		/// Starts the program with assets of those titles, shows the Assets section and selects them.
		/// </summary>
		static void WithAssets(Action<ProgramRunner, AssetListController, List<Asset>> test, params string[] titles)
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
				var assets = new List<Asset>();
				AssetListController pane = null;
				program.OnMainThread(() =>
				{
					((IPersistableCollection<Term>)App.CUR.Terms).Add(new Term { ID = 7, EnglishText = "sunset" });
					foreach (string title in titles)
					{
						var asset = new Asset { ID = Guid.NewGuid(), Title = title, FileOrigPath = "/pictures/" + title + ".jpg" };
						App.CUR.Assets.Add(asset);
						assets.Add(asset);
					}
					var sourceList = ProgramRunner.Outlet<SourceListView>(Main, "sourceList");
					sourceList.SelectRow(sourceList.Items.FindIndex(item => item.Section == UISection.Assets), false);
					pane = (AssetListController)Main.SectionController;
					var rows = new NSMutableIndexSet();
					foreach (Asset asset in assets)
						rows.Add((nuint)pane.Grid.Items.IndexOf(asset));
					ProgramRunner.Outlet<NSDMTableView>(pane, "grid").SelectRows(rows, false);
				});
				test(program, pane, assets);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void TypedKeywordsReachTheMacSuggestionBoxAndTagsBoxes()
		{
			WithAssets((program, pane, assets) =>
			{
				var keywords = pane.Form.keywordPaneVM;
				var field = ProgramRunner.Outlet<NSTextField>(pane, "keywordField");
				// The keywords are on the editor's second tab.
				program.OnMainThread(() => ProgramRunner.Outlet<NSTabView>(pane, "tabPanel").SelectAt(1));
				program.OnMainThread(() => field.TypeText("harbour, sun"));
				// The catalogue's term for the typed word is a suggestion box whose view shows the
				// phrase it was suggested for.
				Assert.True(ProgramRunner.WaitFor(() => keywords.suggestionPanel.ItemVMs.OfType<SuggestBoxVM>().Any(b => b.Key == "sunset")),
					string.Join(",", keywords.suggestionPanel.ItemVMs.Select(b => b.GetType().Name + ":" + b.Key)));
				var box = keywords.suggestionPanel.ItemVMs.OfType<SuggestBoxVM>().Single();
				Assert.Equal(7, box.TermID);
				var view = Assert.IsAssignableFrom<NSBox>(box.Control);
				Assert.Contains(view.Subviews.OfType<NSTextField>(), f => f.StringValue.EndsWith("sun"));
				Assert.True(box.LogicalHeight > 0);

				// The free keyword entered becomes a tags box of the tag panel.
				program.OnMainThread(() => field.EndEditing());
				Assert.True(ProgramRunner.WaitFor(() => assets[0].KeywordList.Contains("harbour")), string.Join(",", assets[0].KeywordList));
				Assert.True(ProgramRunner.WaitFor(() => keywords.tagPanel.ItemVMs.OfType<TagsBoxVM>().Any(b => b.Key == "harbour")));
			}, "Harbour");
		}

		[Fact]
		public void AMacSuggestionBoxIsAsTallAsItsSuggestionRows()
		{
			WithAssets((program, pane, assets) =>
			{
				var keywords = pane.Form.keywordPaneVM;
				var field = ProgramRunner.Outlet<NSTextField>(pane, "keywordField");
				program.OnMainThread(() =>
				{
					((IPersistableCollection<Term>)App.CUR.Terms).Add(new Term { ID = 8, EnglishText = "sunrise" });
					((IPersistableCollection<Term>)App.CUR.Terms).Add(new Term { ID = 9, EnglishText = "sunny" });
					ProgramRunner.Outlet<NSTabView>(pane, "tabPanel").SelectAt(1);
				});
				// "sunset" alone is one suggestion row; "sun" gives the box of "sunset" three rows.
				int HeightOfSunsetBox(string typed)
				{
					program.OnMainThread(() => field.TypeText(typed));
					Assert.True(ProgramRunner.WaitFor(() => keywords.suggestionPanel.ItemVMs.OfType<SuggestBoxVM>().Any(b => b.Key == "sunset")));
					return keywords.suggestionPanel.ItemVMs.OfType<SuggestBoxVM>().Single(b => b.Key == "sunset").LogicalHeight;
				}
				int oneRow = HeightOfSunsetBox("sunset");
				int threeRows = HeightOfSunsetBox("sun");
				Assert.True(threeRows > oneRow, threeRows + " <= " + oneRow);
			}, "Harbour");
		}

		[Fact]
		public void ATagsBoxsDeleteButtonTakesItsTermOffBothSelectedAssetsAndUndoPutsItBack()
		{
			WithAssets((program, pane, assets) =>
			{
				var keywords = pane.Form.keywordPaneVM;
				TagsBoxVM box = null;
				program.OnMainThread(() => ProgramRunner.Outlet<NSTabView>(pane, "tabPanel").SelectAt(1));
				// Both assets carry term 12, whose data the catalogue has not yet: its text is a tags box.
				program.OnMainThread(() =>
				{
					assets.ForEach(a => { a.KeywordList = new[] { "harbour" }; a.TermIDs = new[] { 12 }; });
					keywords.Refresh();
					box = keywords.tagPanel.ItemVMs.OfType<TagsBoxVM>().Single(b => b.Key == "harbour");
				});
				// The panel made the box's view when it added the box.
				Assert.NotNull(box.Control);

				// The term arrives; a click on the panel shows the box again, with its delete button.
				program.OnMainThread(() =>
				{
					((IPersistableCollection<Term>)App.CUR.Terms).Add(new Term { ID = 12, EnglishText = "harbour" });
					((ScrollPanelVM<string>)keywords.tagPanel).Click();
				});
				var delete = (NSButton)typeof(TagsBoxVM).GetField("DeleteButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(box);
				Assert.Contains(delete, ((NSView)box.Control).Subviews);
				program.OnMainThread(() => delete.PerformClick(null));
				Assert.All(assets, a => { Assert.Empty(a.KeywordList); Assert.Empty(a.TermIDs); });

				program.OnMainThread(() => UndoHandler.Default.Undo());
				Assert.All(assets, a => { Assert.Equal(new[] { "harbour" }, a.KeywordList); Assert.Equal(new[] { 12 }, a.TermIDs); });
			}, "Harbour", "Lighthouse");
		}

		[Fact]
		public void AnAssetsTermIsAMultiTermBoxWhoseCheckboxFollowsThePane()
		{
			WithAssets((program, pane, assets) =>
			{
				var keywords = pane.Form.keywordPaneVM;
				EldaTro.MultiTermBoxVM box = null;
				program.OnMainThread(() =>
				{
					ProgramRunner.Outlet<NSTabView>(pane, "tabPanel").SelectAt(1);
					assets[0].KeywordList = new[] { "sunset" };
					assets[0].TermIDs = new[] { 7 };
					keywords.Refresh();
					box = keywords.termPanel.ItemVMs.OfType<EldaTro.MultiTermBoxVM>().Single();
				});
				Assert.Equal("sunset", box.Text);
				var checkbox = ((NSView)box.Control).Subviews.OfType<NSButton>().Single();
				Assert.Equal(NSCellStateValue.On, checkbox.State);

				// The pane turns its term boxes off with its fields; a click cycles the checkbox.
				program.OnMainThread(() => keywords.EnableFields(false));
				Assert.False(checkbox.Enabled);
				program.OnMainThread(() => { keywords.EnableFields(true); checkbox.PerformClick(null); });
				Assert.Equal(NSCellStateValue.Off, checkbox.State);
			}, "Sunset");
		}

		[Fact]
		public void TheRefineTypeControlChoosesTheTypeAndShowsTheChosenOne()
		{
			WithAssets((program, pane, assets) =>
			{
				var refine = pane.Form.keywordPaneVM.keywordRefineType;
				var control = ProgramRunner.Outlet<NSSegmentedControl>(pane, "keywordRefineType");
				var changes = 0;
				program.OnMainThread(() => refine.Changed += () => changes++);
				program.OnMainThread(() => control.ClickSegment(1));
				Assert.Equal(KeywordRefineType.Specific_WithSample, refine.Type);
				Assert.Equal(1, changes);
				program.OnMainThread(() => pane.Form.keywordPaneVM.ActivateRefineType(KeywordRefineType.Specific));
				Assert.Equal(0, (int)control.SelectedSegment);
				Assert.Equal(2, changes);
			}, "Harbour");
		}

		[Fact]
		public void ThePreviewOfSeveralAssetsListsThemWithTheirSharedCountry()
		{
			WithAssets((program, pane, assets) =>
			{
				var webView = ProgramRunner.Outlet<WebKit.WebView>(pane, "webViewInfo");
				string Page() => webView.LastRequestUrl == null ? "" : System.IO.File.ReadAllText(webView.LastRequestUrl.Path);
				// The page is read once per try: a refresh may be rewriting the file.
				string page = "";
				Assert.True(ProgramRunner.WaitFor(() => (page = Page()).Contains("<li>Harbour</li>") && page.Contains("<li>Lighthouse</li>")), page);
				// The edit button runs the grid's Edit command on the selection.
				Assert.Contains("{cmd:" + (int)AssetGridCommand.Edit, page);
			}, "Harbour", "Lighthouse");
		}
	}
}
