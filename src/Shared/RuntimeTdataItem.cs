using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Runtime item for a data file, overriding extension and whether it is wanted.
    /// </summary>
    public class RuntimeTdataItem : RuntimeItem
    {
        public override string Extension { [MethodImpl(MethodImplOptions.NoInlining)] get => ".tdata"; }

        public override bool IsWanted { [MethodImpl(MethodImplOptions.NoInlining)] get => true; }

        /// <summary>
        /// A term data file of the runtime folder.
        /// </summary>
        public RuntimeTdataItem(string filename) : base(filename)
        {
        }

        /// <summary>
        /// An item whose file name the caller sets.
        /// </summary>
        public RuntimeTdataItem()
        {
        }

        /// <summary>
        /// The term data of the active version, by term ID: a count, then for each term its ID,
        /// category, popularity byte and text; empty when no version is active.
        /// </summary>
        public Dictionary<int, Terms.TermData> Read()
        {
            var data = new Dictionary<int, Terms.TermData>();
            if (!IsActive)
                return data;
            using (var reader = new BinaryReader(File.OpenRead(FullActivePath)))
                for (int count = reader.ReadInt32(); count > 0; count--)
                    data[reader.ReadInt32()] = new Terms.TermData { Category = (TermCategory)reader.ReadInt32(), Pop = reader.ReadByte(), Text = reader.ReadString() };
            return data;
        }
    }
}
