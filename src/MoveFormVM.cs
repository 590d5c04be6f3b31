using System;
using System.Drawing;
using Foundation;
using ColorMine.ColorSpaces;
using AppKit;
using ColorMine.ColorSpaces.Conversions;
using System.Linq;
using CoreGraphics;
using System.Runtime.CompilerServices;
using EldaTro.Shared;
using static EldaTro.Shared.Utils;

namespace EldaTro
{
	public class MoveFormVM : EldaTro.Shared.MoveFormVM
	{
		public NSTableView batchGrid;

		/// <summary>
		/// With no row selected (-1) the first batch is used.
		/// </summary>
		protected override Batch SelectedBatch { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return Batches.Tables[item].Items.BatchByName(batchGrid.SelectedRow < 0 ? 0 : batchGrid.SelectedRow); } }
		protected override int BatchCount { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (int)batchGrid.RowCount; } }

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected override void RefreshBatchList() => batchGrid.ReloadData();

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected override void OnLoad()
		{
			// The grid is four tool rows tall, plus a subtitle row and padding on both sides.
			var gridHeight = (Styles.UIStates.ToolSize * 4) + Styles.UIStates.SubTitleHeight + (Layout.Instance.OnePadding * 2);
			StatusBar.ViewDidLoad();
			var columns = new[] { ("Filename".T(), 100f), ("Extension".T(), 0f), ("Size".T(), 100f), ("Modified Date".T(), 100f) };
			batchGrid = new EldaTro.mil.TableView(columns, gridHeight, Batches.Tables[item].Items, Styles.UIStates.BatchSize) { RowScale = Styles.UIStates.BatchSize, AllowsColumnSelection = false, AllowsMultipleSelection = false, ColumnVis = 1, HeaderGridLineStyle = NSTableViewGridStyle.None, GridStyleMask = Styles.UIStates.GridStyleMask, GridColor = Styles.UIStates.GridColor, SelectedRow = 0, Frame = new CGRect(Layout.Instance.SelectWidth, 0, View.Frame.Size.Width - (Layout.Instance.SelectWidth * 2), gridHeight), LabelOffset = 0 };

			// Entry 0 becomes the main text and entry 1 the subscript, so Lastly must return at
			// least two entries.
			var labels = LogicalTerms.Terms.Where(x => SelectedTerms().Contains(x.ID)).Select(x => x.Title).Lastly();
			itemView.WantsLayer = true;
			itemView.StringValue = labels[0];
			itemView.SubscriptText = labels[1];
			itemView.Layer.BackgroundColor = NSColor.White.CGColor;
			itemView.Font = Styles.Fonts.UISansSerif(Styles.UIStates.FontSize * 1.5f);
			itemView.SubscriptFont = Styles.Fonts.UISansSerif(Styles.UIStates.FontSize * 1.5f, .4f);
			itemView.MaximumNumberOfLines = 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected override void OnUnload() { }
	}
}
