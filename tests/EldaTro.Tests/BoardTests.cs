/*
 * Fills a new catalogue with two owned boards and opens the Boards section. It checks the rows and
 * their count, the text the copy command writes to the general pasteboard, and that the context
 * menu's Delete removes the selected board from the catalogue.
 */
using System;
using System.Linq;
using AppKit;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The Boards section through the running program: it lists the catalogue's boards, and its
	/// commands copy and delete them.
	/// </summary>
	public class BoardTests
	{
		[Fact]
		public void TheBoardsSectionListsTheCataloguesBoardsCopiesAndDeletesOne()
		{
			ProgramRunner.NewDataFolder();
			var program = ProgramRunner.Start();
			try
			{
				Assert.True(program.Printed("window shown: MainWindow"), program.Output.ToString());
				program.OnMainThread(() =>
				{
					App.CUR.Boards.Add(new Board { ID = Guid.NewGuid(), Name = "Harbours", Type = BoardType.Owned, AssetCount = 3 });
					App.CUR.Boards.Add(new Board { ID = Guid.NewGuid(), Name = "Winter", Type = BoardType.Owned, AssetCount = 1 });
				});
				program.OnMainThread(() => MacPlatform.Default.MainWindowController.GoToUISection(UISection.Boards));
				BoardListController boards = null;
				// The as cast yields null for another section's controller, which NotNull then
				// reports.
				program.OnMainThread(() => boards = MacPlatform.Default.MainWindowController.SectionController as BoardListController);
				Assert.NotNull(boards);
				Assert.True(ProgramRunner.WaitFor(() => boards.Grid.ItemCount == 2));
				Assert.Equal("2", ProgramRunner.Outlet<NSTextField>(boards, "itemCount").StringValue);

				var grid = ProgramRunner.Outlet<NSDMTableView>(boards, "grid");
				program.OnMainThread(() =>
				{
					// The row is found by name, since the grid's order is not assumed.
					grid.SelectRow(boards.Grid.Items.ToList().FindIndex(b => b.Name == "Harbours"), false);
					boards.copy(null);
				});
				// Copy writes the board's name and its asset count, separated by a semicolon.
				Assert.Equal("Harbours;3", NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString));

				// The context menu's Delete item runs BoardGrid.CommandExec on the selection.
				program.OnMainThread(() => grid.Menu.Items.Single(i => i.Tag == (int)BoardGridCommand.Delete).PerformClick());
				Assert.True(ProgramRunner.WaitFor(() => boards.Grid.ItemCount == 1), $"{App.CUR.Boards.Count()} boards, {boards.Grid.ItemCount} rows, {boards.Grid.SelectedItemList.Count} selected");
				Assert.Equal(new[] { "Winter" }, App.CUR.Boards.Select(b => b.Name));
			}
			finally
			{
				// Quit's result is asserted here, so a false return fails the test.
				Assert.True(program.Quit());
			}
		}
	}
}
