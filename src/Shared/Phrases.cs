using System.Collections.Generic;
using System.IO;

namespace EldaTro.Shared
{
    /// <summary>
    /// The phrase table kept with the reference data (Refs): phrase texts by key. The static
    /// lookups declared in Strings.cs stay as they are; an instance is the stored table.
    /// </summary>
    public partial class Phrases : PersistableObject
    {
        /// <summary>
        /// Phrase texts by key. Keys are compared exactly.
        /// </summary>
        public Dictionary<string, string> Items = new Dictionary<string, string>();

        public int Count => this.Items.Count;

        public Phrases() { }

        /// <summary>
        /// Posted when the user interface's language changes.
        /// </summary>
        public const string LanguageChangedNotification = "PhrasesLanguageChanged";

        /// <summary>
        /// Adds or replaces the phrase stored under the key.
        /// </summary>
        public void Add(string key, string text)
        {
            this.Items[key] = text;
        }

        /// <summary>
        /// An int count, then each key and its text (a null text is written as "").
        /// </summary>
        protected override void PersistData(BinaryWriter writer)
        {
            writer.Write(this.Items.Count);
            foreach (var pair in this.Items)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value ?? string.Empty);
            }
        }

        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            int count = reader.ReadInt32();
            if (count < 0)
                return false;
            this.Items = new Dictionary<string, string>(count);
            for (int ii = 0; ii < count; ++ii)
            {
                string key = reader.ReadString();
                this.Items[key] = reader.ReadString();
            }
            return true;
        }
    }
}
