/*
 * Exercises the Assets section end to end in a started program. StartWithAssets makes a new data
 * folder, starts the program and waits for the main window. Then, on the main thread, it adds a
 * batch named Alps holding one asset per title, selects the Assets row of the source list, and
 * returns the program, the section's controller and the assets. SelectAssets and Type drive the
 * grid and the editor fields through OnMainThread, as every test does for AppKit objects. Control
 * text and enabled states are polled with WaitFor, while model values are asserted once the
 * main-thread call returns. Each test quits the program in finally, so a failed assert still stops
 * it.
 */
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
	/// The Assets section through the running program: the inline editor on the selection's
	/// digest, undo and redo, the asset commands, copy and paste of fields, the Assets window.
	/// </summary>
	public class AssetEditTests
	{
		/// <summary>
		/// Expression-bodied, so it is read anew on each use and refers to the main window
		/// controller of the program the current test started.
		/// </summary>
		static MainWindowController Main => MacPlatform.Default.MainWindowController;

		/// <summary>
		/// Starts the program with a batch holding assets of those titles, and shows the Assets
		/// section.
		/// </summary>
		static (ProgramRunner, AssetListController, List<Asset>) StartWithAssets(params string[] titles)
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			// The program's output is the failure message, so a start that never shows the main
			// window reports what the program printed.
			Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
			var assets = new List<Asset>();
			AssetListController pane = null;
			// The catalogue changes and the section switch run in one main-thread block; pane is
			// filled inside it and returned afterwards, which relies on OnMainThread returning
			// only after the block has run.
			program.OnMainThread(() =>
			{
				var batch = new Batch { ID = Guid.NewGuid(), Name = "Alps" };
				App.CUR.Batches.Add(batch);
				foreach (string title in titles)
				{
					var asset = new Asset { ID = Guid.NewGuid(), Title = title, FileOrigPath = "/pictures/" + title + ".jpg" };
					// SetBatchID links each asset to the Alps batch by the batch's ID.
					asset.SetBatchID(batch.ID);
					App.CUR.Assets.Add(asset);
					assets.Add(asset);
				}
				var sourceList = ProgramRunner.Outlet<SourceListView>(Main, "sourceList");
				// Selecting the source list row is what switches the section; the cast on the next
				// line throws if another section's controller is shown.
				sourceList.SelectRow(sourceList.Items.FindIndex(item => item.Section == UISection.Assets), false);
				pane = (AssetListController)Main.SectionController;
			});
			return (program, pane, assets);
		}

		/// <summary>
		/// Selects the rows of those assets in the section's grid.
		/// </summary>
		static void SelectAssets(ProgramRunner program, AssetListController pane, params Asset[] assets)
		{
			program.OnMainThread(() =>
			{
				// The selection is built from each asset's index in the grid's item list, so it
				// follows whatever order the grid shows; with false the set replaces the current
				// selection rather than adding to it.
				var rows = new NSMutableIndexSet();
				foreach (Asset asset in assets)
					rows.Add((nuint)pane.Grid.Items.IndexOf(asset));
				ProgramRunner.Outlet<NSDMTableView>(pane, "grid").SelectRows(rows, false);
			});
		}

		static T Field<T>(AssetListController pane, string name) => ProgramRunner.Outlet<T>(pane, name);

		/// <summary>
		/// Setting StringValue alone does not send the control's action, so EndEditing follows; the
		/// tests read the model right after Type returns, expecting the edit to be applied by then.
		/// </summary>
		static void Type(ProgramRunner program, NSTextField field, string text) => program.OnMainThread(() =>
		{
			field.StringValue = text;
			field.EndEditing();
		});

		[Fact]
		public void EditorSetsTitleAndKeywordsShowsAnInvalidTitleAndUndoRedoRevertsAndRepeats()
		{
			var (program, pane, assets) = StartWithAssets("Lake");
			try
			{
				// A single title gives exactly one grid row.
				Assert.Single(pane.Grid.Items);
				SelectAssets(program, pane, assets[0]);
				var title = Field<NSComboBox>(pane, "title");
				// The editor fills after the selection changes, so the title is polled rather than
				// read once.
				Assert.True(ProgramRunner.WaitFor(() => title.StringValue == "Lake"));

				Type(program, title, "Mountain lake");
				// A title over the limit is kept and shown as an error on its status icon.
				Type(program, title, new string('x', Env.MaxTitleChars + 1));
				var titleStatus = Field<NSDMImageView>(pane, "titleStatus");
				// Only the limit's number is looked for in the tooltip, so its wording is free; a
				// null tooltip counts as empty.
				Assert.True(ProgramRunner.WaitFor(() => (titleStatus.ToolTip ?? "").Contains(Env.MaxTitleChars.ToString())));
				// The keywords are on the editor's second tab.
				program.OnMainThread(() => Field<NSTabView>(pane, "tabPanel").SelectAt(1));
				Type(program, Field<NSTextField>(pane, "keywordField"), "lake, alps");
				// The comma-separated text is expected as two keywords without their spaces; on
				// failure the message shows the keywords the asset has.
				Assert.True(ProgramRunner.WaitFor(() => assets[0].KeywordList.SequenceEqual(new[] { "lake", "alps" })), string.Join(",", assets[0].KeywordList));

				// The two title edits one after the other are one undo step: the menu's Undo goes
				// back over the keywords, then over both titles; Redo brings them back.
				var undo = ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuUndo");
				// Both are menu items held by the app delegate, so the clicks take the same path a
				// user's menu choice does.
				var redo = ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuRedo");
				program.OnMainThread(() => undo.PerformClick());
				Assert.Empty(assets[0].KeywordList);
				program.OnMainThread(() => undo.PerformClick());
				Assert.Equal("Lake", assets[0].Title);
				// Back on the general tab, the title shows again without its error.
				program.OnMainThread(() => Field<NSTabView>(pane, "tabPanel").SelectAt(0));
				Assert.True(ProgramRunner.WaitFor(() => title.StringValue == "Lake"));
				// Undo turning off after two clicks shows the history held only those two steps.
				Assert.True(ProgramRunner.WaitFor(() => string.IsNullOrEmpty(titleStatus.ToolTip) && !undo.Enabled));
				program.OnMainThread(() => redo.PerformClick());
				program.OnMainThread(() => redo.PerformClick());
				// Redo of the merged title step gives the last title typed, the over-long one,
				// kept at full length.
				Assert.Equal(Env.MaxTitleChars + 1, assets[0].Title.Length);
				Assert.Equal(new[] { "lake", "alps" }, assets[0].KeywordList);
				Assert.True(ProgramRunner.WaitFor(() => !redo.Enabled));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void EditingSeveralAssetsShowsTheSharedValueAndSetsItOnAll()
		{
			var (program, pane, assets) = StartWithAssets("Lake", "Peak");
			try
			{
				// Both assets get the same city, while their titles differ.
				program.OnMainThread(() => { assets[0].City = "Bern"; assets[1].City = "Bern"; });
				SelectAssets(program, pane, assets[0], assets[1]);
				// Differing titles leave the title field empty; the city both share is shown.
				Assert.Equal("", Field<NSComboBox>(pane, "title").StringValue);
				Assert.Equal("Bern", Field<NSComboBox>(pane, "city").StringValue);

				Type(program, Field<NSComboBox>(pane, "city"), "Thun");
				// One typed value is set on every selected asset.
				Assert.All(assets, a => Assert.Equal("Thun", a.City));
				Type(program, Field<NSComboBox>(pane, "title"), "Alps");
				Assert.All(assets, a => Assert.Equal("Alps", a.Title));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void DeleteAndUndeleteFromTheGridAndTheMenu()
		{
			var (program, pane, assets) = StartWithAssets("Lake", "Peak");
			try
			{
				SelectAssets(program, pane, assets[0]);
				var menuDelete = ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuDelete");
				// SendAction with the main window controller as target and the menu item as sender
				// runs the delete: action as that menu item would.
				program.OnMainThread(() => NSApplication.SharedApplication.SendAction("delete:", Main, menuDelete));
				Assert.True(assets[0].IsDeleted);
				// Only the selected asset is deleted.
				Assert.False(assets[1].IsDeleted);
				// A deleted asset is not edited.
				Assert.True(ProgramRunner.WaitFor(() => !Field<NSComboBox>(pane, "title").Enabled));

				// event_ receives the command's enum name as an NSString, here Undelete.
				program.OnMainThread(() => pane.event_(new NSString(nameof(AssetGridCommand.Undelete))));
				Assert.False(assets[0].IsDeleted);
				Assert.True(ProgramRunner.WaitFor(() => Field<NSComboBox>(pane, "title").Enabled));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void GoToBatchShowsTheAssetsBatchSelectedInTheBatchesSection()
		{
			var (program, pane, assets) = StartWithAssets("Lake");
			try
			{
				// With a second batch, Beach, listed, the asserts below show that it is Alps, the
				// asset's batch, that gets selected and made active.
				program.OnMainThread(() => App.CUR.Batches.Add(new Batch { ID = Guid.NewGuid(), Name = "Beach" }));
				SelectAssets(program, pane, assets[0]);
				program.OnMainThread(() => pane.Exec(AssetGridCommand.GoToBatch));
				// GoToBatch switches the main window to the Batches section; IsType fails if
				// another controller is shown.
				var batches = Assert.IsType<BatchListController>(Main.SectionController);
				Assert.Equal("Alps", batches.Grid.SelectedItem?.Name);
				Assert.Equal("Alps", App.CUR.Admin.ActiveBatch?.Name);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void ChoosingAnotherActiveBatchShowsItsAssetsAndTheirCount()
		{
			var (program, pane, assets) = StartWithAssets("Lake", "Peak");
			try
			{
				// The count field shows the number of grid rows as text: two assets give "2".
				Assert.Equal("2", Field<NSTextField>(pane, "itemCount").StringValue);
				program.OnMainThread(() =>
				{
					var beach = new Batch { ID = Guid.NewGuid(), Name = "Beach" };
					App.CUR.Batches.Add(beach);
					// Making the empty Beach batch active swaps the list; the asserts that follow
					// read the grid and the count at once, with no WaitFor.
					App.CUR.Admin.SetActiveBatch(beach);
				});
				Assert.Empty(pane.Grid.Items);
				Assert.Equal("0", Field<NSTextField>(pane, "itemCount").StringValue);
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void TheTypeAndStatusSegmentsFilterTheAssets()
		{
			var (program, pane, assets) = StartWithAssets("Lake", "Peak");
			try
			{
				program.OnMainThread(() =>
				{
					// Lake is made Active and Peak a creative video; Peak keeps the status a new
					// asset starts with.
					assets[0].UploadStatus = AssetStatus.Active;
					assets[1].Type = AssetType.CreativeVideo;
				});
				var status = Field<NSSegmentedControl>(pane, "status");
				// Every status but Inactive is shown.
				Assert.Equal(new[] { true, true, true, true, false }, Enumerable.Range(0, 5).Select(i => status.IsSelectedForSegment(i)));
				// To Edit off hides the asset still to edit; on again shows it.
				program.OnMainThread(() => status.ClickSegment(0));
				// Peak, still at its starting status, is the one hidden; Lake, now Active, stays.
				Assert.Equal(new[] { "Lake" }, pane.Grid.Items.Select(a => a.Title));
				program.OnMainThread(() => status.ClickSegment(0));
				// Turning the segment back on brings Peak back: both assets are listed again.
				Assert.Equal(2, pane.Grid.Items.Count);
				// Every type is shown, and no one type's segment is on; Creative Videos shows the
				// video only, and only its segment is on.
				var type = Field<NSSegmentedControl>(pane, "type");
				Assert.All(Enumerable.Range(0, 4), i => Assert.False(type.IsSelectedForSegment(i)));
				// Segment 2 is Creative Videos, Peak's type.
				program.OnMainThread(() => type.ClickSegment(2));
				Assert.Equal(new[] { "Peak" }, pane.Grid.Items.Select(a => a.Title));
				Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(i => type.IsSelectedForSegment(i)));
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void CopyThenPasteChosenFieldsFromOneAssetToTwoIsOneUndoStep()
		{
			var (program, pane, assets) = StartWithAssets("Lake", "Peak", "Glacier");
			try
			{
				program.OnMainThread(() =>
				{
					assets[0].Description = "A lake in the Alps";
					assets[0].KeywordList = new[] { "lake", "alps" };
					assets[0].City = "Bern";
				});
				SelectAssets(program, pane, assets[0]);
				// copy keeps the asset itself as Env.Clipboard_Asset (the same object, hence
				// Assert.Same) and also writes text holding the keywords, joined by a comma and a
				// space, to the general pasteboard.
				program.OnMainThread(() => pane.copy(null));
				Assert.Same(assets[0], Env.Clipboard_Asset);
				Assert.Contains("lake, alps", NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString));

				SelectAssets(program, pane, assets[1], assets[2]);
				// Pasting onto two selected assets opens the paste form, where the fields to copy
				// are chosen.
				program.OnMainThread(() => pane.paste(null));
				Assert.True(program.Printed("window shown: PasteForm"), program.Output.ToString());
				var form = MacPlatform.Default.PasteFormController;
				// The default choice is title, description, keywords and releases; the city is added.
				Assert.True(ProgramRunner.Outlet<NSButton>(form, "pasteKeywords").State == NSCellStateValue.On);
				Assert.False(ProgramRunner.Outlet<NSButton>(form, "pasteCity").State == NSCellStateValue.On);
				program.OnMainThread(() =>
				{
					// Title off and city on, then OK applies the paste with the chosen fields.
					ProgramRunner.Outlet<NSButton>(form, "pasteTitle").State = NSCellStateValue.Off;
					ProgramRunner.Outlet<NSButton>(form, "pasteCity").State = NSCellStateValue.On;
					ProgramRunner.Outlet<NSButton>(form, "ok").PerformClick(null);
				});
				foreach (Asset target in assets.Skip(1))
				{
					Assert.Equal("A lake in the Alps", target.Description);
					Assert.Equal(new[] { "lake", "alps" }, target.KeywordList);
					Assert.Equal("Bern", target.City);
					// As an edit does, the paste makes the asset ready for upload.
					Assert.Equal(AssetStatus.ToUpload, target.UploadStatus);
				}
				// The titles are untouched because the title box was turned off.
				Assert.Equal(new[] { "Peak", "Glacier" }, assets.Skip(1).Select(a => a.Title));
				// The choice made in the form is kept in the options' PasteFlags, including the
				// city bit.
				Assert.True((App.CUR.Options.PasteFlags & Options.PasteFlag_City) != 0);

				// A single Undo reverts description, keywords and city on both targets, so the
				// paste was one step; the values return to those of a new asset.
				program.OnMainThread(() => Main.Undo(null));
				Assert.All(assets.Skip(1), a => { Assert.Null(a.City); Assert.Empty(a.KeywordList); Assert.Null(a.Description); });
			}
			finally
			{
				program.Quit();
			}
		}

		[Fact]
		public void EditCommandOpensTheAssetsWindowWhichStepsThroughTheAssets()
		{
			var (program, pane, assets) = StartWithAssets("Lake", "Peak");
			try
			{
				SelectAssets(program, pane, assets[0], assets[1]);
				// Edit on a two-asset selection opens the Assets window over those assets.
				program.OnMainThread(() => pane.Exec(AssetGridCommand.Edit));
				Assert.True(program.Printed("window shown: AssetsWindow"), program.Output.ToString());
				var window = MacPlatform.Default.AssetsWindowController;
				var title = ProgramRunner.Outlet<NSComboBox>(window, "title");
				// Which asset comes first is not assumed; the window's CurrentAsset is read
				// instead.
				Asset first = window.CurrentAsset;
				Assert.True(ProgramRunner.WaitFor(() => title.StringValue == first.Title));
				// selectNext moves the window to the other asset.
				program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(window, "selectNext").PerformClick(null));
				Asset second = window.CurrentAsset;
				Assert.NotSame(first, second);
				Assert.True(ProgramRunner.WaitFor(() => title.StringValue == second.Title));
				string before = second.Title;
				program.OnMainThread(() => { title.StringValue = "High peak"; title.EndEditing(); });
				Assert.Equal("High peak", second.Title);
				// The edit touches only the current asset: whichever of Lake and Peak the second
				// asset is, the first keeps the other title.
				Assert.Equal(before == "Lake" ? "Peak" : "Lake", first.Title);
				// The undo panel's button undoes on a worker task, then on the main thread.
				var undo = ProgramRunner.Outlet<NSDMButton>(window, "undo");
				Assert.True(undo.Enabled);
				program.OnMainThread(() => undo.PerformClick(null));
				// The model and the field are both polled, since the undo completes after the
				// click returns.
				Assert.True(ProgramRunner.WaitFor(() => second.Title == before));
				Assert.True(ProgramRunner.WaitFor(() => title.StringValue == before));
			}
			finally
			{
				program.Quit();
			}
		}
	}
}
