using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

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
            // The suggested term IDs are kept under the phrase they were requested for.
            if (suggestions == null || this.NextPhrase == null || this.Cache.Count >= MaxCacheItems)
                return;
            this.Cache[this.NextPhrase] = suggestions.Select(suggestion => suggestion.TermID).ToList();
        }

        /// <summary>
        /// The textual suggestion service (ESP SuggestKeywords, POST {phrase}) answers the terms
        /// for the phrase; they are cached under it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override async Task<ESP_KeywordSuggestions> GetSuggestionsAsync()
        {
            ESP_KeywordSuggestions suggestions = await ESPCmd.SuggestKeywords(this.NextPhrase, this.Cancellation.Token).ConfigureAwait(false);
            this.AddToCache(suggestions);
            SuggestionTexts.Keep(suggestions);
            return suggestions;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Macro_GetTextualSuggestions()
        {
            this.Cache = new ConcurrentDictionary<String, List<int>>();
        }
    }
}
