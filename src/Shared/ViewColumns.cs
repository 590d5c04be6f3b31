/*
 * Describes the columns of one grid view and their sort state, and stores them. Each ViewColumn
 * names a column definition by ID, with a width and a sort index. A negative index means unsorted,
 * 0 ascending and 1 descending, and the definition itself is looked up by ID on every access.
 * ViewColumns keeps the columns in display order and offers the edits a view needs: add, insert,
 * remove, replace and choosing the single sort column. Both types write their fields between two
 * labels and read them back in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EldaTro.Shared
{
    public class ViewColumn : PersistableObject
    {
        public ColumnID ColumnDefID;
        public int Width;
        public int SortIdx;

        public bool SortIsWanted
        {
            get
            {
                // A column is also never sorted when its definition isn't found or its type is not
                // one of the five below.
                if (SortIdx < 0)
                    return false;

                if (ColumnDef == null)
                    return false;

                if (ColumnDef.Type == ColumnType.String ||
                    ColumnDef.Type == ColumnType.Int ||
                    ColumnDef.Type == ColumnType.Decimal ||
                    ColumnDef.Type == ColumnType.Date ||
                    ColumnDef.Type == ColumnType.DateTime)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// An even sort index is ascending, so 0 is ascending and 1 is descending.
        /// </summary>
        public bool SortIsAscending => SortIsWanted && SortIdx % 2 == 0;
        /// <summary>
        /// Looked up again on every read; NeedsEditMode, CanBeRemoved and SmartProperty dereference
        /// it, so the ID needs a definition.
        /// </summary>
        public ColumnBase ColumnDef => ColumnBase.GetColumnByID(ColumnDefID);
        public bool NeedsEditMode => ColumnDef.NeedsEditMode;
        public bool CanBeRemoved => ColumnDef.CanBeRemoved;
        public string SmartProperty => ColumnDef.Property;

        public ViewColumn()
        {
            // -1 makes a new column start unsorted; the ID-only constructor does the same.
            SortIdx = -1;
        }

        public ViewColumn(ColumnID columnDefID)
        {
            ColumnDefID = columnDefID;
            SortIdx = -1;
        }

        public ViewColumn(ColumnID columnDefID, int sortIdx)
        {
            ColumnDefID = columnDefID;
            SortIdx = sortIdx;
        }

        protected override void PersistData(BinaryWriter writer)
        {
            // Reading must match: label 2, then the three fields in this order, then label 1.
            PersistSimpleLabel(writer, 2);

            PersistSimpleField(writer, ref ColumnDefID);
            PersistSimpleField(writer, ref Width);
            PersistSimpleField(writer, ref SortIdx);

            PersistSimpleLabel(writer, 1);
        }

        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            if (!UnpersistSimpleLabel(reader, 2))
                return false;

            UnpersistSimpleField(reader, ref ColumnDefID, persistID);
            UnpersistSimpleField(reader, ref Width, persistID);
            UnpersistSimpleField(reader, ref SortIdx, persistID);

            return UnpersistSimpleLabel(reader, 1);
        }
    }

    public class ViewColumns : PersistableObject, IPersistableCollection<ViewColumn>, IEnumerable<ViewColumn>
    {
        List<ViewColumn> _columns;
        public bool AllowUserSort;

        public List<ViewColumn> Columns { get { return _columns; } protected set { _columns = value; } }

        public ViewColumns()
        {
            _columns = new List<ViewColumn>();
        }

        protected override int SuggestedRecordBufferSize => 5500;
        public int Count => Columns.Count;

        public void Add(ViewColumn viewColumn)
        {
            Columns.Add(viewColumn);
        }

        public bool NeedsEditMode
        {
            get
            {
                foreach (var vc in this)
                {
                    // True as soon as any column's definition needs edit mode; an empty list gives
                    // false.
                    if (vc.ColumnDef.NeedsEditMode)
                        return true;
                }

                return false;
            }
        }

        public void Remove(ColumnID columnDefID)
        {
            // Removes every column with that ID, while RemoveWithID removes only the first.
            Columns?.RemoveAll(vc => vc.ColumnDefID == columnDefID);
        }

        public void Insert(int index, ViewColumn newColumn)
        {
            Columns.Insert(index, newColumn);
        }

        public void SetSortIdx(int colIdx, bool ascending)
        {
            // Every column is cleared first, so at most one stays sorted; an out-of-range index
            // leaves the view unsorted.
            foreach (var c in Columns)
            {
                c.SortIdx = -1;
            }

            if (colIdx < 0 || colIdx >= Columns.Count)
                return;

            Columns[colIdx].SortIdx = ascending ? 0 : 1;
        }

        public void SetSortProperty(string property, bool ascending)
        {
            foreach (var c in Columns)
            {
                c.SortIdx = -1;
            }
            foreach (var c in Columns)
            {
                // Matches the enum name or the definition's property, ignoring case; only the
                // first match becomes the sort column.
                if (c.ColumnDefID.ToString().Equals(property, StringComparison.OrdinalIgnoreCase) || 
                    c.SmartProperty.Equals(property, StringComparison.OrdinalIgnoreCase))
                {
                    c.SortIdx = ascending ? 0 : 1;
                    return;
                }
            }
        }

        public void RemoveWithID(ColumnID columnID)
        {
            for (var i = 0; i < Columns.Count; i++)
            {
                var col = Columns[i];
                if (col.ColumnDefID == columnID)
                {
                    Columns.RemoveAt(i);
                    return;
                }
            }
        }

        public void ReplaceWithID(ColumnID sourceID, ColumnID targetID, int width)
        {
            for (var i = 0; i < Columns.Count; i++)
            {
                var col = Columns[i];
                if (col.ColumnDefID == sourceID)
                {
                    // The replacement is a new column, so its sort index is -1 and only the width
                    // comes from the call.
                    Columns[i] = new ViewColumn(targetID) { Width = width };
                    return;
                }
            }
        }

        public void AdaptToGTY()
        {
            // Only an empty list gets the defaults; an existing layout is kept as it is.
            if (Count == 0)
            {
                // Thumb gets sort index 0 and ESPID gets 1; the three other columns are unsorted.
                Add(new ViewColumn(ColumnID.Asset_Thumb, 0) { Width = 200 });
                Add(new ViewColumn(ColumnID.Asset_ESPID, 1) { Width = 70 });
                Add(new ViewColumn(ColumnID.Asset_Title, -1) { Width = 350 });
                Add(new ViewColumn(ColumnID.Asset_ShootCountry, -1) { Width = 150 });
                Add(new ViewColumn(ColumnID.Asset_ShootDate, -1) { Width = 150 });
            }
        }

        protected override void PersistData(BinaryWriter writer)
        {
            PersistSimpleLabel(writer, 8);

            PersistSimpleField(writer, ref _columns);
            PersistSimpleField(writer, ref AllowUserSort);

            PersistSimpleLabel(writer, 1);
        }

        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            if (!UnpersistSimpleLabel(reader, 8))
                return false;

            UnpersistSimpleField(reader, ref _columns, persistID);
            UnpersistSimpleField(reader, ref AllowUserSort, persistID);

            return UnpersistSimpleLabel(reader, 1);
        }

        IEnumerator<ViewColumn> IEnumerable<ViewColumn>.GetEnumerator() => Columns.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => Columns.GetEnumerator();
    }
}
