using System.Collections.Generic;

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
    }
}
