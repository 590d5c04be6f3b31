using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace EldaTro.Shared
{
    /// <summary>
    /// One named grid layout: its columns, row height and which total rows show in the header.
    /// </summary>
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

        public ViewSetting()
        {
            ViewColumns = new ViewColumns();
            // Grand total is on by default; total and percentage start off.
            ShowGrandTotal = true;
        }

        public ViewSetting(string name):this()
        {
            Name = name;
        }

        protected override void PersistData(BinaryWriter writer)
        {
            PersistSimpleLabel(writer, 6);

            PersistSimpleField(writer, ref Name);
            PersistSimpleField(writer, ref ShowTotal);
            PersistSimpleField(writer, ref ShowGrandTotal);
            PersistSimpleField(writer, ref ShowPercentage);
            PersistSimpleField(writer, ref ViewColumns);
            PersistSimpleField(writer, ref RowHeight);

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

            return UnpersistSimpleLabel(reader, 3);
        }
    }

    /// <summary>
    /// Saved layouts of one section; ActiveIndex selects the one in use.
    /// </summary>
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
        /// Throws if the list is empty or ActiveIndex is out of range; nothing here keeps the index
        /// within bounds.
        /// </summary>
        public ViewSetting Active => Settings[ActiveIndex];

        public void Add(ViewSetting viewSetting)
        {
            Settings.Add(viewSetting);
        }

        protected override void PersistData(BinaryWriter writer)
        {
            PersistSimpleLabel(writer, 3);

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
