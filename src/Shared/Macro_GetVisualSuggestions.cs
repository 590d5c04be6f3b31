using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    /// <summary>
    /// Visual keyword-suggestion step, sharing the base suggestion flow.
    /// </summary>
    public class Macro_GetVisualSuggestions : Macro_GetKeywordSuggestions
    {
        /// <summary>
        /// The visual suggestion service is not wired, so no request goes out and there are no
        /// suggestions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Task<ESP_KeywordSuggestions> GetSuggestionsAsync()
        {
            return Task.FromResult<ESP_KeywordSuggestions>(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Macro_GetVisualSuggestions()
        {
        }
    }
}
