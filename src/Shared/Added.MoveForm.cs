using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	/// <summary>
	/// The move form: moves assets to an existing batch chosen in its grid, or to a new batch whose
	/// fields the batch form's view model holds and checks.
	/// </summary>
	public abstract class MoveFormVM : VM
	{
		/// <summary>
		/// The assets to move.
		/// </summary>
		public IList<Asset> Assets = new List<Asset>();

		/// <summary>
		/// The new batch's fields (name, note, type, event type, brief or event id).
		/// </summary>
		public BatchFormVM NewBatch;

		/// <summary>
		/// True to move to a new batch, false to the batch chosen in the grid.
		/// </summary>
		public bool ToNew;

		/// <summary>
		/// Makes the target batch the active one.
		/// </summary>
		public bool SetBatchActive;

		protected abstract Batch SelectedBatch { get; }
		protected abstract int BatchCount { get; }
		protected abstract void RefreshBatchList();

		/// <summary>
		/// The batches the assets can go to: every batch but the one they all come from.
		/// </summary>
		public List<Batch> TargetBatches
		{
			get
			{
				var sources = Assets.Select(a => a.BatchID).Distinct().ToList();
				return App.CUR.Batches.AsList.Where(b => !(sources.Count == 1 && sources[0] == b.ID)).OrderBy(b => b.Name).ToList();
			}
		}

		/// <summary>
		/// Moves the assets: with a field error nothing moves and false comes back.
		/// </summary>
		public bool Move()
		{
			Batch target;
			if (ToNew)
			{
				if (!NewBatch.FieldsAreValid())
					return false;
				target = new Batch();
				NewBatch.ViewToModel(target);
				App.CUR.Batches.Add(target);
			}
			else if ((target = BatchCount > 0 ? SelectedBatch : null) == null)
				return false;
			foreach (Asset asset in Assets)
			{
				App.CUR.Batches.AsList.FirstOrDefault(b => b.ID == asset.BatchID)?.RemoveAsset(asset.ID);
				target.AddAsset(asset.ID);
				App.CUR.Assets.NotifyItemChanged(asset, true);
			}
			if (SetBatchActive)
				App.CUR.Admin.SetActiveBatch(target);
			RefreshBatchList();
			return true;
		}
	}

	public partial class Terms
	{
		/// <summary>
		/// The terms' changes, as the other stores name them.
		/// </summary>
		public event System.Collections.Specialized.NotifyCollectionChangedEventHandler ObjectsChanged
		{
			add => CollectionChanged += value;
			remove => CollectionChanged -= value;
		}
	}
}
