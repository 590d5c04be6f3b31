using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	public abstract class UndoAssetField<V> : UndoFieldEntry<Asset, V>
	{
		public bool UpdateStatus;

		protected virtual void PostDo(Asset changedAsset) { }

		protected virtual void PostUndo(Asset changedAsset) { }

		public UndoAssetField() : base()
		{ }

		/// <summary>
		/// Value is set before Init, and Init sets it again, so the stored value is the same either
		/// way.
		/// </summary>
		public UndoAssetField(IEnumerable<Asset> records, V value) : base()
		{
			Value = value;
			Init(records, value);
		}

		protected override DateTime? GetUpdatedAt(Asset record) { return record.UpdatedAt; }

		/// <summary>
		/// Sets the new value on each asset, stamps its update time and, when UpdateStatus says so,
		/// puts it back to ToUpload.
		/// </summary>
		public override string Do(Guid? token = null)
		{
			foreach (Asset asset in AssetsOf(OrigValues.Keys)) {
				SetDoValue(asset, Value);
				asset.UpdatedAt = DateTime.Now;
				asset.StockDirty = true;
				if (UpdateStatus && asset.Status != AssetStatus.ToUpload)
					asset.SetStatus(AssetStatus.ToUpload);
				PostDo(asset);
				Changed(asset, token);
			}
			Description = FieldName;
			return Description;
		}

		/// <summary>
		/// Puts each asset's value and update time back as they were before the change.
		/// </summary>
		public override void Undo()
		{
			foreach (Asset asset in AssetsOf(OrigValues.Keys)) {
				SetUndoValue(asset, OrigValues[asset.ID]);
				asset.UpdatedAt = OrigUpdatedAt[asset.ID];
				PostUndo(asset);
				Changed(asset);
			}
		}

		public override void Redo() { Do(); }

		public override bool IsEqual(UndoEntry entry)
		{
			return entry is UndoAssetField<V> other && SameRecords(other, OrigValues.Keys, other.OrigValues.Keys);
		}

		/// <summary>
		/// A second change of the same field of the same assets joins this entry: it takes the new
		/// value and keeps the values from before the first change, so one undo reverts both.
		/// </summary>
		public override string UpdateAndDo(UndoEntry entry)
		{
			if (!IsEqual(entry))
				return null;
			Value = ((UndoAssetField<V>)entry).Value;
			Do();
			return Description;
		}

	}
}
