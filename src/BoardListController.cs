using AppKit;
using Foundation;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using EldaTro.Api;
using WebKit;
using static EldaTro.NSDMUI;
using System.Reflection;
using EldaTro.Document.CS;
using EldaTro.Model;
using EldaTro.Web.Pages;

namespace EldaTro
{

    /// <summary>
    /// Board list controller.
    /// </summary>
    [Register("BoardListController")]
	public partial class BoardListController : NSDMViewController
	{
		#region Events
		void Grid_Changed()
		{
		}
		void Grid_SelectionChanged()
		{
			// Selection is only mirrored once a cell has been right-clicked, and only while
			// editing existing boards in list mode.
			if (((BoardGridVM)grid.UserObject).RightClickedCell != null)
			{
				if (Mode == GridVM<Board>.Modes.List && ((BoardGridVM)grid.UserObject).ResultMode is GridVM<Board>.ResultModes.EditingExisting)
				{
					var selectedItems = (((BoardGridVM)(this.grid.UserObject)).Items.Where(w => ((Board)w.Content).IsSelected == true));
					Board[] items = selectedItems.Select(s => (s.Content as Board)).ToArray();
					App.VM.Admin.Items = items;
				}
				
			}
		}
		#endregion
		#region Methods
		protected override void OnAwakeFromNib()
		{
			base.OnAwakeFromNib();
		}
		protected override void OnLoad()
        {
            base.OnLoad();

            if (VM == null)
            {
				// On first load the splitter divider is placed at half the window width.
				mainSplitter.SetPositionOfDivider((ViewController.View.Window.Frame.Width / 2f), 0);
				VM = new BoardGridVM();
				// This subscription is removed in OnUnload; Refresh also detaches and reattaches
				// it so that it stays single.
				ViewSelectorVM.Changed += ViewSelectorVM_Changed;
				ViewSelector.SetSelectedSegment((int)ViewSelectorVM.InitialValue.Handle);
				VM.GetConditions += (s,e) =>
				{
					var lang = Phrases.LanguageVM.FilterLanguages?.FirstOrDefault()?.UniqueId;
					var cond = ((BoardSearchVM)VM.AdvancedSearch?.VM).Grid.Items?.Select(s => (s as Item<Condition>)?.Content as Condition).ToArray();

					// The user's conditions are followed by four fixed ones on the cached board
					// state, each matched to the first filter language.
					e.Conditions = [.. cond, new Condition() { Src = $"{nameof(Shared.Board)}{nameof(EldaTro.Service.CachedState)}", Prop = $"{nameof(Shared.Board.Language)}.{nameof(Language.UniqueId)}", Val = lang, Equ = 2, Typ = "String" },
					new Condition() { Src = $"{nameof(Shared.Board)}{nameof(EldaTro.Service.CachedState)}", Prop = nameof(Term.BoardContentWellformedness), Val = Phrases.LanguageVM.FilterLanguages.FirstOrDefault()?.UniqueId, Equ = 2, Typ = "String" },
					new Condition() { Src = $"{nameof(Shared.Board)}{nameof(EldaTro.Service.CachedState)}", Prop = nameof(Term.BoardContentTermConnectivity), Val = Phrases.LanguageVM.FilterLanguages.FirstOrDefault()?.UniqueId, Equ = 2, Typ = "String" },
						new Condition() { Src = $"{nameof(Shared.Board)}{nameof(EldaTro.Service.CachedState)}", Prop = nameof(Term.BoardContentTermCoverage), Val = Phrases.LanguageVM.FilterLanguages.FirstOrDefault()?.UniqueId, Equ = 2, Typ = "String" }
					];
				};
                Refresh();
			}
			if (grid == null)
				((NSBorderedView)ViewController).View.AwakeFromNib();
		}
		protected override void OnUnload()
		{
			ViewSelectorVM.Changed -= ViewSelectorVM_Changed;
			base.OnUnload();
		}
		public override void Refresh()
		{
			base.Refresh();
			if (VM != null)
			{
				var save = notify_refresh;
				notify_refresh = false;
				try
				{
					grid.UserObject = VM;
					// The handler is detached while the segment is set, so setting it here does
					// not feed back into ResultMode.
					ViewSelectorVM.Changed -= ViewSelectorVM_Changed;
					if (this.ViewSelector.ItemCount != this.ViewSelectorVM.Items.Length)
						this.ViewSelector.AddSegment((i) =>
						{
							// Clicking a segment changes the view only while a valid row is
							// selected.
							if (grid.IsSelectedRowValid)
							{
								ViewSelectorVM.SelectedIndex = this.ViewSelector.SelectedSegment;
							}
						});
					this.ViewSelector.SetSelectedSegment((int)ViewSelectorVM.SelectedIndex);
					ViewSelectorVM.Changed += ViewSelectorVM_Changed;
				}
				finally
				{
					notify_refresh = save;
				}
			}
		}
		private void ViewSelectorVM_Changed()
		{
			// Without a connected database the result mode is always EditingNew, whatever segment
			// is chosen.
			VM.ResultMode = ((DBModel)grid.VM.App.VM.Database)?.IsConnected == true ? (GridVM<Board>.ResultModes)ViewSelectorVM.SelectedIndex : GridVM<Board>.ResultModes.EditingNew;
		}
		private void Phrases_LanguageChanged()
		{
			if (Mode != GridVM<Board>.Modes.List)
				return;
			var save = notify_no_event;
			notify_no_event = true;
			try
			{
				// Images are set only once, while the first segment still has none.
				if (this.ViewSelector.ImageAt(0) == null)
				{
					if (this.ViewSelector.ItemCount != this.ViewSelectorVM.Items.Length)
						this.ViewSelector.AddSegment((i) => { });
					this.ViewSelector.SetImages(this.ViewSelectorVM.Items.Select(s => s.GetImage()).ToArray(), this.ViewSelectorVM.Items.Select(s => "").ToArray());
				}

				VM.Grid.AllItems.ForEach(row =>
				{
					grid.Grid.Columns[0].GetCell().ForEach(row.MyRow.Cells[0], (cell, node) =>
					{
						var image = row.Content.GetType().GetCustomAttribute<MeAttribute>()?.Icon?.ResImage();
						if (image != null)
						{
							image.Image.Size = new SizeF(image.Width, image.Height);
							((CellData)cell.UserObject).ImageData = image;
						}
					});
				});
				// The rows are reloaded after the row height is written.
				grid.RowHeight = 0;
				grid.VM.Reload();
			}
			finally
			{
				notify_no_event = save;
			}
		}
		#endregion
		#region Event handlers

		/// <summary>
		/// Execute this handler to respond to an event that fires from a list menu.
		/// </summary>
		[Export("event:")]
		public void event_(NSString message)
		{
			if (((BoardGridVM)(grid.UserObject)).RightClickedCell is Board board)
			{
				int.TryParse(message?.ToString(), out int tag);
				switch (tag)
				{
					case 22:// AddBoard
						var board1 = App.VM.Boards.Items.スイッチ(App.VM.Boards.SelectedItems);
						((Board)grid.GetItemWithRow((int)grid.RightClickedCell.X)?.Content)?.Boards.Add(board1);
						break;
					default:
						int? gridEventID = LanguageVM.Ref("MeaningBoardListMenuItemGridEventID", tag);
						NSDMEventArgs args = new NSDMEventArgs();
						if (gridEventID.HasValue)
							args.EventType = (NSDMEventID)gridEventID.Value;
						args.UserData = new int[] { grid.RightClickedCell.X, grid.RightClickedCell.Y };
						NSDMEvent evt = NSDMEvent.Wrap(args);
						grid.PerformClick(evt);
						break;
				}
			}
			else if (grid.IsSelectedRowValid)
				App.ShowAlert(Phrases.Ref("DM_ShowingDefinitionsForAllSelectedItems3"), Toast.Lengths.Long, I18N.BVM.Copy);
			else
			{
				Refresh();
				View.NeedsDisplay = true;
			}
		}
		[Export("copy:")]
		public void copy(NSObject sender)
		{
			string s = "";
			switch ((int)sender?.IfType<NSDMMenuItem>()?.UserObject)
			{
				case 0:
					s = ((Board)grid.GetItemWithRow((int)grid.RightClickedCell.X)?.Content)?.DisplayValue;
					break;
				default:
					break;
			}
			if (!App.VM.QuietClipboard)
				ClipboardShim.Instance().Set(s);
			App.ShowAlert("DM_StringCopiedToClipboard".Localized());
		}
		[Export("keyDown:")]
		public void keyDown(NSEvent theEvent)
		{
			switch (theEvent.KeyCode)
			{
				// Key code 51 is the delete key; removing rows is followed by a content update so
				// the grid stays in step.
				case 51://delete
					this.grid.Grid.RemoveSelectedRows();
					((GridVM<Board>)this.grid?.UserObject).UpdateContent();
					break;
			}
		}
		#endregion
	}
}
