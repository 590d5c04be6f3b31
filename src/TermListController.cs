using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using EldaTro.Document.CS;
using Foundation;

namespace EldaTro
{
	/// <summary>
	/// Term list controller.
	/// </summary>
	[Register("TermListController")]
	public partial class TermListController : NSDMViewController
	{
		#region Events
		void Grid_Changed()
		{
		}
		void Grid_SelectionChanged()
		{
			// Selection is only mirrored into the admin view model in list mode; other modes leave
			// App.VM.Admin.Items untouched.
			if (Mode == GridVM<Term>.Modes.List)
			{
				// Only rows whose term is flagged selected are forwarded, so App.VM.Admin.Items is
				// replaced on every selection change, including with an empty array when nothing
				// is selected.
				var selectedItems = (((TermGridVM)(grid.UserObject)).Items.Where(w => ((Term)w.Content).IsSelected == true));
				Term[] items = selectedItems.Select(s => (s.Content as Term)).ToArray();
				App.VM.Admin.Items = items;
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

			// The view model is built once; a second load keeps the existing one and its handlers,
			// so handlers are never attached twice.
			if (VM == null)
			{
				VM = new TermGridVM(App);
				VM.GetConditions += (s, e) =>
				{
					var type = App.VM.Admin.ActiveBatch;
					var lang = Phrases.LanguageVM.FilterLanguages?.FirstOrDefault()?.UniqueId;
					// The advanced search view model is cast without a null check here, so the
					// search pane must exist before conditions are requested.
					var cond = ((TermSearchVM)VM.AdvancedSearch?.VM).Grid.Items?.Select(s => (s as Item<Condition>)?.Content as Condition).ToArray();
					var range = ((NumericRangeVM)((((TermSearchVM)VM.AdvancedSearch?.VM).VM as GridFilterGroupDetailVM)?.ScoreRangeVM));
					// The user's conditions come first, followed by four fixed ones scoped to the
					// active batch: batch type, the first filter language, and the score range's
					// lower and upper bounds.
					e.Conditions = [.. cond, new Condition() { Src = type.ToString(), Prop = $"{nameof(Term.BatchType)}", Val = -1, Equ = 0, Typ = "Number" }, new Condition() { Src = type.ToString(), Prop = $"{nameof(Term.Language)}.{nameof(Language.UniqueId)}", Val = lang, Equ = 2, Typ = "String" }, new Condition() { Src = type.ToString(), Prop = $"{nameof(Term.Score)}", Val = range.MinValue, Equ = 3, Typ = nameof(Term.Score), }, new Condition() { Src = type.ToString(), Prop = $"{nameof(Term.Score)}", Val = range.MaxValue, Equ = 4, Typ = nameof(Term.Score), }];
				};
				VM.GetLetterSearch += (s, e) =>
				{
					// A missing search pane or an unset flag both fall back to letter search being
					// on.
					e.LetterSearch = ((TermSearchVM)(VM.AdvancedSearch?.VM))?.LetterSearch.IfNull(true) ?? true;
				};
				VM.GetRefTypeSearch += (s, e) =>
				{
					// A missing search pane or an unset flag both fall back to reference type
					// search being on.
					e.RefTypeSearch = ((TermSearchVM)(VM.AdvancedSearch?.VM))?.RefTypeSearch.IfNull(true) ?? true;
				};
				Refresh();
			}
			if (grid == null)
				((NSBorderedView)ViewController).View.AwakeFromNib();
		}
		protected override void OnUnload()
		{
			base.OnUnload();
		}
		public override void Refresh()
		{
			base.Refresh();
			if (VM != null)
			{
				// The loaded flag is cleared while the grid is rebound so rebinding raises no load
				// notification, and it is restored on success and on failure alike.
				var save = notify_loaded;
				notify_loaded = false;
				try
				{
					grid.UserObject = VM;
					RepositionFilterButtons();
					// Segments are added only while the count differs from the types menu, so
					// repeated refreshes do not append more.
					if (top_selector?.ItemCount != VM.TypesMenu.Length)
					{
						// Switching tab clears the sort and any column sort mode that is neither
						// ascending nor descending before reloading.
						top_selector?.AddSegment("T", "", (w, e) => { VM.SelectedTab = 0; VM.Sort = null; VM.Grid.AllItems.Where(i=>i.SortMode != ListSortDirection.Ascending && i.SortMode != ListSortDirection.Descending).ForEach(f => f.SortMode = null); VM.Load(); Refresh(); });
						top_selector?.AddSegment("S", "", (w, e) => { VM.SelectedTab = 1; VM.Sort = null; VM.Grid.AllItems.Where(i=>i.SortMode != ListSortDirection.Ascending && i.SortMode != ListSortDirection.Descending).ForEach(f => f.SortMode = null); VM.Load(); Refresh(); });
						top_selector?.AddSegment("L", "", (w, e) => { VM.SelectedTab = 2; VM.Sort = null; VM.Grid.AllItems.Where(i=>i.SortMode != ListSortDirection.Ascending && i.SortMode != ListSortDirection.Descending).ForEach(f => f.SortMode = null); VM.Load(); Refresh(); });
					}
					if (top_selector?.Images() == null)
						top_selector?.SetImages(VM.TypesMenu.Select(s => s.GetImage())?.ToArray(), VM.TypesMenu.Select(_ => "").ToArray());
					((GridVM<Term>)grid?.UserObject)?.Grid?.Changed();
					if (notify_loaded != save)
						notify_loaded = save;
				}
				catch
				{
					notify_loaded = save;
				}
			}
		}
		private void RepositionFilterButtons()
		{
			var x = 0;
			// Editing existing items shifts every filter button 150 points to the right, for
			// example the first one from 550 to 700.
			if (VM.ResultMode == GridVM<Term>.ResultModes.EditingExisting)
				x = 150;
			// Buttons sit 25 points apart along the same row at y 10; the fourth type button is
			// always hidden.
			button_type_1.Place(550 + x, 10);
			button_type_1.Visible = true;
			button_type_1.Transparent = true;
			button_type_2.Place(575 + x, 10);
			button_type_2.Visible = true;
			button_type_2.Transparent = true;
			button_type_3.Place(600 + x, 10);
			button_type_3.Visible = true;
			button_type_3.Transparent = true;
			button_type_4.Visible = false;
			button_level_1.Place(650 + x, 10);
			button_level_1.Visible = true;
			button_level_0.Place(675 + x, 10);
			button_level_0.Visible = true;
		}
		private void Admin_ActiveBatchChanged()
		{
			// Only the similarity and editing modes force a tab; any other mode keeps the current
			// tab.
			switch (((TermGridVM)grid?.UserObject).ResultMode)
			{
				case GridVM<Term>.ResultModes.ShowingSimilarity:
					((TermGridVM)grid?.UserObject).SelectedTab = 1;
					break;
				case GridVM<Term>.ResultModes.EditingExisting:
					((TermGridVM)grid?.UserObject).SelectedTab = 0;
					break;
			}
			Refresh();
		}
		private void Phrases_LanguageChanged()
		{
			// Outside list mode a language change does nothing.
			if (Mode != GridVM<Term>.Modes.List)
				return;
			var save = notify_no_event;
			// Events are suppressed while icons and images are rebuilt, and the previous state is
			// restored in the finally block even if a step throws.
			notify_no_event = true;
			try
			{
				RepositionFilterButtons();

				if (top_selector?.ItemCount != VM.TypesMenu.Length)
				{
					top_selector?.AddSegment("T", "", (w, e) => { VM.SelectedTab = 0; VM.Sort = null; VM.Grid.AllItems.Where(i=>i.SortMode != ListSortDirection.Ascending && i.SortMode != ListSortDirection.Descending).ForEach(f => f.SortMode = null); VM.Load(); Refresh(); });
					top_selector?.AddSegment("S", "", (w, e) => { VM.SelectedTab = 1; VM.Sort = null; VM.Grid.AllItems.Where(i=>i.SortMode != ListSortDirection.Ascending && i.SortMode != ListSortDirection.Descending).ForEach(f => f.SortMode = null); VM.Load(); Refresh(); });
					top_selector?.AddSegment("L", "", (w, e) => { VM.SelectedTab = 2; VM.Sort = null; VM.Grid.AllItems.Where(i=>i.SortMode != ListSortDirection.Ascending && i.SortMode != ListSortDirection.Descending).ForEach(f => f.SortMode = null); VM.Load(); Refresh(); });
				}
				var images = top_selector.Images();
				for (int i = 0; i < VM.TypesMenu.Length; i++)
				{
					var image = VM.TypesMenu[i].GetImage();
					// Only images that differ are replaced, which assumes the existing array has
					// at least as many entries as the types menu.
					if (image != images?[i])
						images[i] = image;
				}
				top_selector.SetImages(images, VM.TypesMenu.Select(_ => "").ToArray());

				VM.TypesMenu.ForEach(grid.Grid.Columns[0].GetCell(VM.TypesMenu.Length), (cell, node) =>
				{
					var image = node.Content?.GetType()?.GetCustomAttribute<MeAttribute>()?.Icon?.ResImage();
					if (image != null)
					{
						image.Image.Size = new SizeF(image.Width, image.Height);
						cell.ImageView.SetImage(image);
					}
				});
				VM.Grid?.AllItems.ForEach(row =>
				{
					grid.Grid.Columns[0].GetCell(VM.TypesMenu.Length).ForEach(row.MyRow.Cells[0], (cell, node) =>
					{
						var image = row.Content.GetType().GetCustomAttribute<MeAttribute>()?.Icon?.ResImage();
						if (image != null)
						{
							image.Image.Size = new SizeF(image.Width, image.Height);
							((CellData)cell.UserObject).ImageData = image;
						}
					});
				});
				// A row height of zero is written after the cell images change.
				grid.RowHeight = 0;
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
			if (((TermGridVM)(grid.UserObject)).RightClickedCell is Term term)
			{
				// A message that does not parse leaves tag at 0, which takes the default branch.
				int.TryParse(message?.ToString(), out int tag);
				switch (tag)
				{
					case 22: // AddBoard
						var board = App.VM.Boards.Items.スイッチ(App.VM.Boards.SelectedItems);
						((Term)grid.GetItemWithRow((int)grid.RightClickedCell.X)?.Content)?.Boards.Add(board);
						break;
					default:
						// Any other tag is mapped to a grid event id; without a mapping the event
						// is sent with its default type, carrying the right-clicked cell's X and
						// Y.
						int? gridEventID = LanguageVM.Ref("MeaningThingamajig_ListMenuItemGridEventID", tag);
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
			// Only menu item 0 copies anything; any other item copies an empty string, and the
			// alert is shown even when the clipboard is left alone.
			switch ((int)sender?.IfType<NSDMMenuItem>()?.UserObject)
			{
				case 0:
					s = ((Term)grid.GetItemWithRow((int)grid.RightClickedCell.X)?.Content)?.DisplayValue;
					break;
				default:
					break;
			}
			if (!App.VM.QuietClipboard)
				ClipboardShim.Instance().Set(s);
			App.ShowAlert("DM_StringCopiedToClipboard".Localized());
		}
		#endregion
	}
}
