/*
 * Undo entry for a change to any one asset field, identified by a FieldDef. Values are read and
 * written through the Asset.Fields accessor table, and the field's display-name resource comes
 * from the FieldDef.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class UndoAssetGenericField<T> : UndoAssetField<T>
    {
        protected FieldDef FieldDef;
        protected override int FieldNameRscID { [MethodImpl(MethodImplOptions.NoInlining)] get { return FieldDef.DisplayNameId(); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetValue(Asset record, T value) { Asset.Fields[FieldDef].Set(record, value); }

        /// <summary>
        /// The field's value read through Asset.Fields.
        /// </summary>
        protected override T GetValue(Asset record) { return (T)Asset.Fields[FieldDef].Get(record); }

        /// <summary>
        /// Only a change of the same field joins this entry.
        /// </summary>
        public override bool IsEqual(UndoEntry entry) => base.IsEqual(entry) && ((UndoAssetGenericField<T>)entry).FieldDef == FieldDef;

        /// <summary>
        /// FieldDef is stored before Init runs, so it is already in place for any GetValue or
        /// SetValue call made during Init.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UndoAssetGenericField(IEnumerable<Asset> records, T value, FieldDef fieldDef) { FieldDef = fieldDef; Init(records, value); }
    }
}
