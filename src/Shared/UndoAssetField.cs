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

	}
}
