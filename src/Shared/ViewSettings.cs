/*
 * Holds a section's named view settings. Each ViewSetting keeps a column layout, header total
 * options, a row height and a tooltip choice, and ViewSettings lists them with the index of the
 * active one. ViewSetting's section methods edit its column list by column ID, creating a column
 * 100 wide on first use through SectionColumn. Widths, order and sort can therefore be set for
 * columns the list didn't hold yet. Both types write their fields between two labels and read them
 * back in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EldaTro.Shared
{
    public class ViewSetting : PersistableObject
    {
        public string Name;
        public bool ShowTotal;
        public bool ShowGrandTotal;
        public bool ShowPercentage;

        public ViewColumns ViewColumns;
        public int RowHeight;

        protected override int SuggestedRecordBufferSize => ViewColumns.Count * 1000;

        public bool ShowHeaderExtras
        {
            get
            {
                // True when any of the three header options is on; HeaderExtraCount gives how
                // many, from 0 to 3.
                if (ShowTotal)
                    return true;

                if (ShowGrandTotal)
                    return true;

                if (ShowPercentage)
                    return true;

                return false;
            }
        }

        public int HeaderExtraCount
        {
            get
            {
                int count = 0;

                if (ShowTotal)
                    count++;

                if (ShowGrandTotal)
                    count++;

                if (ShowPercentage)
                    count++;

                return count;
            }
        }

        /// <summary>
        /// Whether grid cells show their full text as a tooltip.
        /// </summary>
        public bool ShowTooltips;

        /// <summary>
        /// The saved width of a section's column; a column never sized gets its definition's
        /// width, 0 hides it.
        /// </summary>
        public int GetSectionColumnWidth(ViewSectionID section, ColumnID column)
        {
            // Only looks the column up without adding it, and a column not in the list reads as
            // 100.
            ViewColumn viewColumn = ViewColumns.Columns.Find(c => c.ColumnDefID == column);
            if (viewColumn != null)
                return viewColumn.Width;
            return 100;
        }

        public void SetSectionColumnWidth(ViewSectionID section, ColumnID column, int width)
        {
            // SectionColumn adds the column at width 100 first when the list lacks it; the width
            // is then set.
            SectionColumn(column).Width = width;
        }

        /// <summary>
        /// Keeps the columns in the order given as dot-joined ColumnID numbers.
        /// </summary>
        public void SetSectionColumnOrder(ViewSectionID section, string order)
        {
            int index = 0;
            // Example: "5.2" moves column 5 to position 0 and column 2 to position 1, with
            // unlisted columns following in their old order. A part that isn't a number makes
            // int.Parse throw.
            foreach (string part in order.Split('.', System.StringSplitOptions.RemoveEmptyEntries))
            {
                ViewColumn viewColumn = SectionColumn((ColumnID)int.Parse(part));
                ViewColumns.Columns.Remove(viewColumn);
                // Math.Min keeps the index within the list, which has just lost this column.
                ViewColumns.Columns.Insert(System.Math.Min(index++, ViewColumns.Count), viewColumn);
            }
        }

        /// <summary>
        /// The section's sort column, or null when it is unsorted; returns whether the sort is
        /// ascending.
        /// </summary>
        public bool GetSectionSort(ViewSectionID section, out ColumnID? sortColumn)
        {
            // Only the first sorted column that belongs to the section counts; sort indexes of
            // other columns are ignored.
            ViewColumn viewColumn = ViewColumns.Columns.Find(c => c.SortIdx >= 0 && section.Columns().Contains(c.ColumnDefID));
            sortColumn = viewColumn?.ColumnDefID;
            // No sort column reads as ascending, and an odd sort index such as 1 reads as
            // descending.
            return viewColumn == null || viewColumn.SortIdx % 2 == 0;
        }

        public void SetSectionSort(ViewSectionID section, string propertyName, bool ascending)
        {
            foreach (ColumnID column in section.Columns())
                SectionColumn(column).SortIdx = column.GetPropertyName() == propertyName && !string.IsNullOrEmpty(propertyName) ? (ascending ? 0 : 1) : -1;
        }

        ViewColumn SectionColumn(ColumnID column)
        {
            ViewColumn viewColumn = ViewColumns.Columns.Find(c => c.ColumnDefID == column);
            if (viewColumn == null)
            {
                // New columns go to the end of the list, 100 wide and unsorted.
                viewColumn = new ViewColumn(column) { Width = 100 };
                ViewColumns.Add(viewColumn);
            }
            return viewColumn;
        }

        public ViewSetting()
        {
            ViewColumns = new ViewColumns();
            // A new setting starts with only the grand total option on.
            ShowGrandTotal = true;
        }

        public ViewSetting(string name):this()
        {
            Name = name;
        }

        protected override void PersistData(BinaryWriter writer)
        {
            // Read back in the same order between labels 6 and 3, with ShowTooltips last, after
            // RowHeight.
            PersistSimpleLabel(writer, 6);

            PersistSimpleField(writer, ref Name);
            PersistSimpleField(writer, ref ShowTotal);
            PersistSimpleField(writer, ref ShowGrandTotal);
            PersistSimpleField(writer, ref ShowPercentage);
            PersistSimpleField(writer, ref ViewColumns);
            PersistSimpleField(writer, ref RowHeight);
            PersistSimpleField(writer, ref ShowTooltips);

            PersistSimpleLabel(writer, 3);
        }

        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            if (!UnpersistSimpleLabel(reader, 6))
                return false;

            UnpersistSimpleField(reader, ref Name, persistID);
            UnpersistSimpleField(reader, ref ShowTotal, persistID);
            UnpersistSimpleField(reader, ref ShowGrandTotal, persistID);
            UnpersistSimpleField(reader, ref ShowPercentage, persistID);
            UnpersistSimpleField(reader, ref ViewColumns, persistID);
            UnpersistSimpleField(reader, ref RowHeight, persistID);
            UnpersistSimpleField(reader, ref ShowTooltips, persistID);

            return UnpersistSimpleLabel(reader, 3);
        }
    }

    public class ViewSettings : PersistableObject, IPersistableCollection<ViewSetting>, IEnumerable<ViewSetting>
    {
        public List<ViewSetting> Settings;
        public int ActiveIndex;

        public ViewSettings()
        {
            Settings = new List<ViewSetting>();
        }

        protected override int SuggestedRecordBufferSize => 1000;

        public int Count => Settings.Count;

        /// <summary>
        /// Throws ArgumentOutOfRangeException when ActiveIndex is outside Settings, for example 0
        /// on an empty list.
        /// </summary>
        public ViewSetting Active => Settings[ActiveIndex];

        public void Add(ViewSetting viewSetting)
        {
            Settings.Add(viewSetting);
        }

        protected override void PersistData(BinaryWriter writer)
        {
            PersistSimpleLabel(writer, 3);

            // Read back in this order, between labels 3 and 2.
            PersistSimpleField(writer, ref Settings);
            PersistSimpleField(writer, ref ActiveIndex);

            PersistSimpleLabel(writer, 2);
        }

        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            if (!UnpersistSimpleLabel(reader, 3))
                return false;

            UnpersistSimpleField(reader, ref Settings, persistID);
            UnpersistSimpleField(reader, ref ActiveIndex, persistID);

            return UnpersistSimpleLabel(reader, 2);
        }

        IEnumerator<ViewSetting> IEnumerable<ViewSetting>.GetEnumerator() => Settings.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => Settings.GetEnumerator();
    }
}
