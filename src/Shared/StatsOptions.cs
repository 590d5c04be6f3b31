/*
 * Holds the list of stats presets and the position of the active one. PersistData writes the
 * preset count, each preset in list order, and then ActiveIndex; UnpersistData reads them back in
 * that order. Options is null after the parameterless constructor until UnpersistData creates it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EldaTro.Shared
{
    public class StatsOptions : PersistableObject, IPersistableCollection<StatsOption>
    {
        public List<StatsOption> Options;
        public int ActiveIndex;

        /// <summary>
        /// Set when a preset is added, so the owner knows the options need saving.
        /// </summary>
        public bool IsDiskDirty;

        /// <summary>
        /// Passed to the persistence base class as the suggested record buffer size for this
        /// object.
        /// </summary>
        protected override int SuggestedRecordBufferSize => 65535;

        /// <summary>
        /// Throws NullReferenceException while Options is still null.
        /// </summary>
        public int Count => this.Options.Count;


        public StatsOptions() : base() { }

        public void Add(StatsOption statsOption)
        {
            this.Options.Add(statsOption);
            this.IsDiskDirty = true;
        }

        /// <summary>
        /// IndexOf returns -1 for a preset not in the list, so ActiveIndex then becomes -1.
        /// </summary>
        public StatsOption Active { set { this.ActiveIndex = this.Options.IndexOf(value); } }

        protected override void PersistData(BinaryWriter writer)
        {
            writer.Write(this.Options.Count);
            foreach (var option in this.Options)
                option.Persist(writer);
            writer.Write(this.ActiveIndex);
        }

        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            int count = reader.ReadInt32();
            this.Options = new List<StatsOption>(count);
            for (int ii = 0; ii < count; ++ii)
            {
                var option = new StatsOption();
                if (!option.Unpersist(reader, persistID))
                    return false;
                this.Options.Add(option);
            }
            // Read back with no range check against the number of presets just loaded.
            this.ActiveIndex = reader.ReadInt32();
            return true;
        }
    }
}
