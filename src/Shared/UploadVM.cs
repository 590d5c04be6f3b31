/*
 * Keeps two asset tables, a list of new assets and an upload queue, and moves the selected assets
 * from one to the other. When either table's selection changes, its caption is rebuilt with the
 * item count, the size of the selected files and how many are selected, and the button that moves
 * the selection across is enabled. Refresh rebuilds both captions. After any move, both selections
 * are cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	/// <summary>
	/// Upload VM
	/// </summary>
	public class UploadVM : VM
	{
		public ILabelVM _NewGrid;
		public ILabelVM _QueueGrid;
		public ITableVM<Asset> NewGrid;
		public ITableVM<Asset> QueueGrid;
		public IButtonVM moveToQueue;
		public IButtonVM moveToNew;

		protected void NewGrid_SelectionChanged()
		{
			UpdateNewGridLabel();

			// The move button works only while this table has a selection.
			moveToQueue.Enabled = NewGrid.SelectedItems.Count > 0;
		}

		protected void QueueGrid_SelectionChanged()
		{
			UpdateQueueGridLabel();

			moveToNew.Enabled = QueueGrid.SelectedItems.Count > 0;
		}

		private void UpdateNewGridLabel()
		{
			long n = NewGrid.SelectedItems.Count;
			// The sum is the selected files' size in bytes, despite the name.
			long selectedGB = NewGrid.SelectedItems.Sum(a => a.Filesize);

			// Below 1 GiB (1,073,741,824 bytes) the size shows in whole MB, so 5,767,168 bytes /
			// 1024 / 1024 gives 5 MB. Under 1 MB, no size is shown at all.
			if (selectedGB < 1024 * 1024 * 1024)
			{
				long selectedMB = selectedGB / 1024 / 1024;

				if (selectedMB == 0)
					_NewGrid.Text = Loc.Localize("FilesInNewQueue", "{0} files in list", NewGrid.ItemCount);
				else
					_NewGrid.Text = Loc.Localize("FilesInNewQueueWithSize", "{0} files in list, {1} MB", NewGrid.ItemCount, selectedMB);
			}
			else
			{
				// Rounded to one decimal, so 1,610,612,736 bytes shows as 1.5 GB.
				double selectedRoundedGB = Math.Round((((double)selectedGB) / 1024.0 / 1024.0 / 1024.0), 1);

				_NewGrid.Text = Loc.Localize("FilesInNewQueueWithSizeGB", "{0} files in list, {1} GB", NewGrid.ItemCount, selectedRoundedGB);
			}

			// A non-empty selection adds its count after the caption set above, such as "... - 3
			// selected".
			if (n > 0)
				_NewGrid.Text = _NewGrid.ShownText + " - " + Loc.Localize("SelectedProgress", "{0} selected", n);
		}

		private void UpdateQueueGridLabel()
		{
			long n = QueueGrid.SelectedItems.Count;
			long selectedGB = QueueGrid.SelectedItems.Sum(a => a.Filesize);

			if (selectedGB < 1024 * 1024 * 1024)
			{
				long selectedMB = selectedGB / 1024 / 1024;

				if (selectedMB == 0)
					_QueueGrid.Text = Loc.Localize("FilesInQueue", "{0} files in queue", QueueGrid.ItemCount);
				else
					_QueueGrid.Text = Loc.Localize("FilesInQueueWithSize", "{0} files in queue, {1} MB", QueueGrid.ItemCount, selectedMB);
			}
			else
			{
				double selectedRoundedGB = Math.Round((((double)selectedGB) / 1024.0 / 1024.0 / 1024.0), 1);
				
				_QueueGrid.Text = Loc.Localize("FilesInQueueWithSizeGB", "{0} files in queue, {1} GB", QueueGrid.ItemCount, selectedRoundedGB);
			}

			if (n > 0)
				_QueueGrid.Text = _QueueGrid.ShownText + " - " + Loc.Localize("SelectedProgress", "{0} selected", n);
		}

		protected override void OnLoad()
		{
			Localize();
			// Silent is set while both captions are first filled in, so no events fire.
			DoSilent(() => Refresh());
		}

		protected override void OnUnload()
		{
		}

		public void Refresh()
		{
			UpdateNewGridLabel();
			UpdateQueueGridLabel();
		}
		
		public void Localize()
		{
		}

		/// <summary>
		/// Move from QUEUE to NEW
		/// </summary>
		protected void MoveToNew_Clicked()
		{
			// Each selected asset leaves the queue and joins the new list.
			foreach (var asset in QueueGrid.SelectedItems)
			{
				QueueGrid.Remove(asset);

				NewGrid.Add(asset);
			}

			NewGrid.Selection.Clear();
			QueueGrid.Selection.Clear();
		}

		/// <summary>
		/// Move from NEW to QUEUE ("Upload" button pressed)
		/// </summary>
		protected void MoveToQueue_Clicked()
		{
			// Each selected asset is added to the queue before it is removed from the new list.
			foreach (var asset in NewGrid.SelectedItems)
			{
				QueueGrid.Add(asset);

				NewGrid.Remove(asset);
			}

			NewGrid.Selection.Clear();
			QueueGrid.Selection.Clear();
		}

		public UploadVM()
		{
			_NewGrid = new GenericLabelVM();
			_QueueGrid = new GenericLabelVM();
			// Each table gets the handler that updates its caption and its move button.
			NewGrid = new GenericTableVM<Asset>(NewGrid_SelectionChanged);
			QueueGrid = new GenericTableVM<Asset>(QueueGrid_SelectionChanged);
			moveToQueue = new GenericButtonVM(MoveToQueue_Clicked);
			moveToNew = new GenericButtonVM(MoveToNew_Clicked);
		}
	}
}
