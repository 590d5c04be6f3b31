/*
 * Runs the term list section: a grid of terms, list-type segments that filter it, and a preview
 * pane fed with the grid's selection. OnAwakeFromNib builds these view models from the outlets and
 * wires the selection and the context menu. OnLoad runs the term sales macro and registers the
 * section with no collection, then hooks the segments to Refresh. OnUnload unhooks these in
 * reverse. Refresh reloads the grid, then sets the count label. Menu messages and Copy run grid
 * commands on the selected terms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using EldaTro.Shared;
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
		TermGridVM GridVM;
		TermListTypeVM TypeVM;
		TermPreviewVM PreviewVM;

		/// <summary>
		/// The grid that lists the catalogue's terms.
		/// </summary>
		public TermGridVM Grid => GridVM;

		void Grid_Changed()
		{
			itemCount.StringValue = GridVM.ItemCount.ToString();
		}
		void Grid_SelectionChanged()
		{
			PreviewVM.SelectionChanged(GridVM.SelectedItemList);
		}

		/// <summary>
		/// Runs a grid command on the selected terms.
		/// </summary>
		public void Exec(TermGridCommand command) => TermGrid.CommandExec(command, GridVM.SelectedItemList, "", GridVM);
		#endregion
		#region Methods
		protected override void OnAwakeFromNib()
		{
			GridVM = new TermGridVM(grid, GetFilterData);
			GridVM.SelectionChanged += Grid_SelectionChanged;
			// Menu items hand their command back as an object, which is cast to TermGridCommand
			// and run on the current selection.
			grid.Menu = CommandMenu(TermGrid.ContextMenu, command => Exec((TermGridCommand)command));
			TypeVM = new TermListTypeVM { type = new SegmentsMultiVM(type) };
			PreviewVM = new TermPreviewVM { webBrowser_Info = new WebBrowserVM(webViewInfo), webBrowser_Charts = new WebBrowserVM(webViewStats), previewSelector = new TabContainerVM(previewSelector), slider = new SliderVM(previewSlider), modeSegments = new SegmentsSingleVM<object>(mode) };
			Preview = new PreviewPane<Term>(PreviewVM);
		}
		protected override void OnLoad()
		{
			// the terms' sales come from the imported statements
			Macros.AggregateTermSales.Aggregate();
			// Null is passed where the board list passes its collection, so no terms collection is
			// tied to the section.
			this.LoadSection(TypeVM, PreviewVM, null, Refresh);
			TypeVM.type.SelectionChanged += Refresh;
			Refresh();
		}
		protected override void OnUnload()
		{
			// Unhooks the segments before unloading the section and the grid, in reverse order of
			// OnLoad.
			TypeVM.type.SelectionChanged -= Refresh;
			this.UnloadSection(TypeVM, PreviewVM, null, Refresh);
			GridVM.Unload();
		}
		public override void Refresh()
		{
			GridVM.Reload();
			Grid_Changed();
		}
		#endregion
		#region Event handlers

		[Export("event:")]
		public void event_(NSString message)
		{
			// Null or text that names no TermGridCommand member fails to parse and runs nothing.
			if (Enum.TryParse(message?.ToString(), out TermGridCommand command))
				Exec(command);
		}
		[Export("copy:")]
		public void copy(NSObject sender)
		{
			Exec(TermGridCommand.Copy);
		}
		#endregion
	}
}
