/*
 * Keeps per-section view state and stores it. A ViewSection holds a section's list of view
 * settings, its stats options and one preview size per PreviewSizeID value. ViewSections maps each
 * section ID to its ViewSection and can fill in one section per ID when the map is empty. Both
 * types write their fields between two labels and read them back in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using static EldaTro.Shared.Asset;

namespace EldaTro.Shared
{
    public class ViewSection : PersistableObject
    {
        public ViewSectionID ID;
        public ViewSettings ViewSettings;
        public StatsOptions StatsOptions;
        public int[] PreviewSizes;

        public ViewSection()
        {
            // One slot per PreviewSizeID name, indexed by the enum's value cast to int, so the
            // values have to run 0, 1, 2 and onward.
            PreviewSizes = new int[Enum.GetNames(typeof(PreviewSizeID)).Length];
        }

        /// <summary>
        /// The parameterless constructor leaves ViewSettings and StatsOptions null for reading to
        /// fill; this one creates empty ones.
        /// </summary>
        public ViewSection(ViewSectionID id):this()
        {
            ID = id;
            ViewSettings = new ViewSettings();
            StatsOptions = new StatsOptions();
        }

        /// <summary>
        /// 1000 per view setting; this needs ViewSettings to be set, as it is after the ID
        /// constructor or a read.
        /// </summary>
        protected override int SuggestedRecordBufferSize => ViewSettings.Count * 1000;

        public void SetPreviewSize(PreviewSizeID sizeID, int value)
        {
            // A value outside the array's range throws IndexOutOfRangeException.
            PreviewSizes[(int)sizeID] = value;
        }

        protected override void PersistData(BinaryWriter writer)
        {
            PersistSimpleLabel(writer, 7);

            // Read back in this same order between labels 7 and 6.
            PersistSimpleField(writer, ref ID);
            PersistSimpleField(writer, ref ViewSettings);
            PersistSimpleField(writer, ref StatsOptions);

            PersistSimpleField(writer, ref PreviewSizes);

            PersistSimpleLabel(writer, 6);
        }

        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            if (!UnpersistSimpleLabel(reader, 7))
                return false;

            UnpersistSimpleField(reader, ref ID, persistID);
            UnpersistSimpleField(reader, ref ViewSettings, persistID);
            UnpersistSimpleField(reader, ref StatsOptions, persistID);

            UnpersistSimpleField(reader, ref PreviewSizes, persistID);

            return UnpersistSimpleLabel(reader, 6);
        }
    }

    public class ViewSections : PersistableObject, IPersistableCollection<ViewSection>, IEnumerable<ViewSection>
    {
        Dictionary<ViewSectionID, ViewSection> _sections;

        public Dictionary<ViewSectionID, ViewSection> Sections { get { return _sections; } protected set { _sections = value; } }

        public ViewSections()
        {
            _sections = new Dictionary<ViewSectionID, ViewSection>();
        }

        /// <summary>
        /// Example: with 5 section IDs this gives (1 + 5) × 1000 = 6000.
        /// </summary>
        protected override int SuggestedRecordBufferSize => (1 + Enum.GetNames(typeof(ViewSectionID)).Length) * 1000;

        public int Count => Sections.Count;

        public void Add(ViewSection viewSection)
        {
            // Keyed by the section's own ID; a second section with the same ID throws
            // ArgumentException.
            Sections.Add(viewSection.ID, viewSection);
        }

        /// <summary>
        /// Rebuilds only when no section exists; Unknown is skipped so it never gets a section, and
        /// an ID that names another (Batch for Batches) gets none of its own.
        /// </summary>
        public void AdaptToGTY()
        {
            if (Sections == null || Sections.Count == 0)
            {
                Sections = new Dictionary<ViewSectionID, ViewSection>();

                foreach (ViewSectionID secID in Enum.GetValues(typeof(ViewSectionID)))
                {
                    // Enum.GetValues lists an aliased value once per name, and the ContainsKey
                    // check keeps Add from throwing on the repeat.
                    if (secID > ViewSectionID.Unknown && !Sections.ContainsKey(secID))
                    {
                        var section = new ViewSection(secID);
                        Sections.Add(secID, section);
                    }
                }
            }
        }

        /// <summary>
        /// Repairs loaded sections: fills missing preview size arrays.
        /// </summary>
        protected void LoadDefaultsWhereNeeded()
        {
            ViewSection sec;

            var sizes = Enum.GetValues(typeof(PreviewSizeID));
            int previewSizesLength = sizes.Length;

            foreach (var secID in Sections.Keys)
            {
                if (secID == ViewSectionID.Unknown)
                    continue;

                if (!Sections.TryGetValue(secID, out sec))
                    continue;

                // A repaired section gets one zero slot per PreviewSizeID value; a section that
                // has any array is left alone, even if that array is shorter.
                if (sec.PreviewSizes == null || sec.PreviewSizes.Length == 0)
                    sec.PreviewSizes = new int[previewSizesLength];
            }
        }

        protected override void PersistData(BinaryWriter writer)
        {
            PersistSimpleLabel(writer, 6);

            PersistSimpleField(writer, ref _sections);

            PersistSimpleLabel(writer, 5);
        }

        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            if (!UnpersistSimpleLabel(reader, 6))
                return false;

            // Read back between labels 6 and 5, the same order PersistData writes.
            UnpersistSimpleField(reader, ref _sections, persistID);

            return UnpersistSimpleLabel(reader, 5);
        }

        IEnumerator<ViewSection> IEnumerable<ViewSection>.GetEnumerator() => Sections.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => Sections.Values.GetEnumerator();
    }
}
