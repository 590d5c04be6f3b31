using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Textual keyword-suggestion step; keeps a cache of suggestion results keyed by string, capped
    /// by MaxCacheItems.
    /// </summary>
    public class Macro_GetTextualSuggestions : Macro_GetKeywordSuggestions
    {
        /// <summary>
        /// Upper bound on cache entries; one thousand keys at most.
        /// </summary>
        protected const int MaxCacheItems = 1000;
        protected ConcurrentDictionary<String, List<int>> Cache;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddToCache(ESP_KeywordSuggestions suggestions)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Macro_GetTextualSuggestions()
        {
        }
    }
}
