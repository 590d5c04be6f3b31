/*
 * Backs a move form by supplying the base view model's batch-count, selected-batch and refresh
 * hooks from an NSTableView. OnLoad attaches a data source that reads TargetBatches, so the grid
 * rows and SelectedBatch index the same list. RefreshBatchList reloads the grid so it asks that
 * source again.
 */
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
		/// With no selection SelectedRow is negative, so this falls back to row 0;
		/// ElementAtOrDefault yields null when TargetBatches has no element at that index, e.g.
		/// when it is empty.
		/// </summary>
		protected override Batch SelectedBatch { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return TargetBatches.ElementAtOrDefault(batchGrid.SelectedRow < 0 ? 0 : (int)batchGrid.SelectedRow); } }
		/// <summary>
		/// RowCount matches TargetBatches.Count only after the grid has been reloaded.
		/// </summary>
		protected override int BatchCount { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (int)batchGrid.RowCount; } }

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected override void RefreshBatchList() => batchGrid.ReloadData();

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected override void OnLoad()
		{
			// The grid lists the target batches by name, one column.
			batchGrid.DataSource = new BatchNameSource(this);
			batchGrid.ReloadData();
		}

		/// <summary>
		/// The move grid's rows: the target batches' names.
		/// </summary>
		class BatchNameSource : NSTableViewDataSource
		{
			readonly MoveFormVM VM;
			public BatchNameSource(MoveFormVM vm) => VM = vm;
			public override nint GetRowCount(NSTableView tableView) => VM.TargetBatches.Count;
			/// <summary>
			/// The Export attribute binds this method to the Cocoa data-source selector; a missing
			/// batch or a null name shows as an empty string.
			/// </summary>
			[Export("tableView:objectValueForTableColumn:row:")]
			public NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row) => new NSString(VM.TargetBatches.ElementAtOrDefault((int)row)?.Name ?? "");
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected override void OnUnload() { }
	}
}
