using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	public abstract partial class UndoEntry
	{
		public HashSet<Guid> ChangedRecords;
		protected Dictionary<Guid, bool> OrigStockDirty;
		public string Description;

		/// <summary>
		/// Without records, ChangedRecords and OrigStockDirty stay null until Init is called.
		/// </summary>
		public UndoEntry(IEnumerable<PersistableIndexedObject> records = null)
		{
			if (records != null)
				Init(records);			
		}

		protected void Init(IEnumerable<PersistableIndexedObject> records)
		{
			// Stored in a set, so duplicate record IDs appear only once.
			ChangedRecords = new HashSet<Guid>(records.Select(record => record.ID));
			OrigStockDirty = new Dictionary<Guid, bool>();
		}

		public abstract string Do(Guid? token = null);

		public virtual void Undo() { }

		public virtual void Redo() { }

		public abstract bool IsEqual(UndoEntry entry);

		public abstract string UpdateAndDo(UndoEntry entry);

		/// <summary>
		/// The catalogue's assets of these IDs; an asset no longer in the catalogue is skipped.
		/// </summary>
		protected static IEnumerable<Asset> AssetsOf(IEnumerable<Guid> ids)
		{
			Assets assets = App.CUR.Assets;
			foreach (Guid id in ids)
				if (assets.Contains(id))
					yield return assets[id];
		}

		/// <summary>
		/// Tells the catalogue an asset changed, so it is saved and the lists show it.
		/// </summary>
		protected static void Changed(Asset asset, Guid? token = null)
		{
			App.CUR.Assets.NotifyItemChanged(asset, true, token);
		}

		/// <summary>
		/// True when the other entry is of the same kind and changes the same records.
		/// </summary>
		protected bool SameRecords(UndoEntry entry, IEnumerable<Guid> mine, IEnumerable<Guid> theirs)
		{
			return entry != null && entry.GetType() == GetType() && mine.ToHashSet().SetEquals(theirs);
		}
	}
}
