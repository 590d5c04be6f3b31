using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	public abstract class UndoEntry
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
	}
}
