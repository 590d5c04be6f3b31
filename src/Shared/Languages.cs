using System.Collections.Generic;
using System.IO;

namespace EldaTro.Shared
{
    /// <summary>
    /// The indexer below hides the base List indexer. Only code that goes through the Languages
    /// type gets the fallback. Code that uses it as a plain List&lt;Language&gt; throws instead.
    /// </summary>
    public class Languages : List<Language>
    {
        public Language DefaultLanguage;

        /// <summary>
        /// An index at or past the end gives DefaultLanguage instead of throwing. A negative index
        /// still throws.
        /// </summary>
        public new Language this[int index] => this.Count > index ? base[index] : this.DefaultLanguage;

        public Dictionary<string, Language> Index;

        public Languages() : base() { }

        /// <summary>
        /// Like Countries, only each language's Index is written (an int count, then one int per
        /// language), so a reader rebuilds the list and must fill it in the same order.
        /// </summary>
        public void Persist(BinaryWriter writer)
        {
            writer.Write(this.Count);
            foreach (var language in this)
                writer.Write(language.Index);
        }

        /// <summary>
        /// Reads what Persist wrote into a list already rebuilt in the same order; a stored Index
        /// that is not an entry of this list at that same position fails the read.
        /// </summary>
        public bool Unpersist(BinaryReader reader, int persistID)
        {
            return reader.ReadTablePositions(this.Count);
        }
    }
}
