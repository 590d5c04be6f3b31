/*
 * Runs the board list section: a multi-select grid of boards, list-type segments that filter it,
 * and a preview pane fed with the grid's selection. OnAwakeFromNib builds these view models from
 * the outlets and wires the selection and the context menu. OnLoad runs the board sales macro,
 * registers the section with App.CUR.Boards, and hooks the segments to Refresh. OnUnload unhooks
 * these in reverse. Refresh reloads the grid and then the count label. Menu messages, Copy and the
 * Delete key all become grid commands run on the selected boards.
 */
using AppKit;
using Foundation;
using System;
using System.Linq;
using EldaTro.Shared;

namespace EldaTro
{

    /// <summary>
    /// Board list controller.
    /// </summary>
    [Register("BoardListController")]
	public partial class BoardListController : NSDMViewController
	{
		#region Events
		BoardGridVM GridVM;
		BoardListTypeVM TypeVM;
		BoardPreviewVM PreviewVM;

		/// <summary>
		/// The grid that lists the catalogue's boards.
		/// </summary>
		public BoardGridVM Grid => GridVM;

		/// <summary>
		/// Called after every reload so the label shows the count of boards that passed the filter,
		/// not the whole catalogue.
		/// </summary>
		void Grid_Changed()
		{
			itemCount.StringValue = GridVM.ItemCount.ToString();
		}
		void Grid_SelectionChanged()
		{
			// The preview follows the grid selection and is given the whole selected list, not
			// just one board.
			PreviewVM.SelectionChanged(GridVM.SelectedItemList);
		}

		/// <summary>
		/// Runs a grid command on the selected boards.
		/// </summary>
		public void Exec(BoardGridCommand command, string param = "") => BoardGrid.CommandExec(command, GridVM.SelectedItemList, param, GridVM);
		#endregion
		#region Methods
		protected override void OnAwakeFromNib()
		{
			GridVM = new BoardGridVM(grid, GetFilterData);
			GridVM.SelectionChanged += Grid_SelectionChanged;
			// Menu items hand their command back as an object, which is cast to BoardGridCommand
			// and run with an empty parameter.
			grid.Menu = CommandMenu(BoardGrid.ContextMenu, command => Exec((BoardGridCommand)command));
			TypeVM = new BoardListTypeVM { type = new SegmentsMultiVM(type) };
			PreviewVM = new BoardPreviewVM { webBrowser_Info = new WebBrowserVM(webViewInfo), webBrowser_Charts = new WebBrowserVM(webViewStats), previewSelector = new TabContainerVM(previewSelector), slider = new SliderVM(previewSlider), modeSegments = new SegmentsSingleVM<object>(mode) };
			Preview = new PreviewPane<Board>(PreviewVM);
		}
		/// <summary>
		/// The sales macro runs first, before the section loads and the grid first fills.
		/// </summary>
		protected override void OnLoad()
        {
			Macros.AggregateBoardSales.Aggregate();
			this.LoadSection(TypeVM, PreviewVM, App.CUR.Boards, Refresh);
			TypeVM.type.SelectionChanged += Refresh;
                Refresh();
		}
		protected override void OnUnload()
		{
			// Unhooks the segments first, so a segment change during teardown no longer reloads a
			// grid that is being unloaded.
			TypeVM.type.SelectionChanged -= Refresh;
			this.UnloadSection(TypeVM, PreviewVM, App.CUR.Boards, Refresh);
			GridVM.Unload();
		}
		public override void Refresh()
		{
			GridVM.Reload();
			Grid_Changed();
		}
		#endregion
		#region Event handlers

		/// <summary>
		/// Execute this handler to respond to an event that fires from a list menu.
		/// </summary>
		[Export("event:")]
		public void event_(NSString message)
		{
			// The message text must be the exact name of a BoardGridCommand member; null or
			// unknown text fails to parse and nothing runs.
			if (Enum.TryParse(message?.ToString(), out BoardGridCommand command))
				Exec(command);
		}
		[Export("copy:")]
		public void copy(NSObject sender)
		{
			Exec(BoardGridCommand.Copy);
		}
		[Export("keyDown:")]
		public void keyDown(NSEvent theEvent)
		{
			switch (theEvent.KeyCode)
			{
				case 51://delete
					// Every other key code falls through with no action.
					Exec(BoardGridCommand.Delete);
					break;
			}
		}
		#endregion
	}
}
