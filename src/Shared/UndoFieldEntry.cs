/*
 * Base for undo entries that change one field on a set of records. Init captures each record's
 * current value and update time by ID before anything changes, and subclasses rely on those maps
 * when undoing. The field name shown for the entry comes from a resource ID. SetDoValue and
 * SetUndoValue default to SetValue, but a subclass can override one of them, for example to
 * combine the new value with the old one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	public abstract class UndoFieldEntry<T, V> : UndoEntry where T : PersistableIndexedObject
	{
		#region Accessors

		protected abstract int FieldNameRscID { get; }
		protected string FieldName { get { return Rsc.GetString(FieldNameRscID); } }
		
		#endregion

		#region Customization

		protected abstract V GetValue(T record);
		protected abstract DateTime? GetUpdatedAt(T record);
		protected abstract void SetValue(T record, V value);
		protected virtual void SetDoValue(T record, V value) { SetValue(record, value); }
		protected virtual void SetUndoValue(T record, V value) { SetValue(record, value); }

		#endregion

		#region Properties

		protected Dictionary<Guid, V> OrigValues;
		protected Dictionary<Guid, DateTime?> OrigUpdatedAt;
		protected V Value;

		#endregion

		protected void Init(IEnumerable<T> records, V value)
		{
			OrigValues = records.ToDictionary(x => x.ID, x => GetValue(x));
			OrigUpdatedAt = records.ToDictionary(x => x.ID, x => GetUpdatedAt(x));
			Value = value;
		}
	}
}
