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
        /// The contributor service's visual suggestions (ESP GetVisualSuggestions) for the
        /// uploaded contribution whose id is the phrase (AssetDigest.IDForVisualSuggestions).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override async Task<ESP_KeywordSuggestions> GetSuggestionsAsync()
        {
            ESP_KeywordSuggestions suggestions = await ESPCmd.GetVisualSuggestions(this.NextPhrase, this.Cancellation.Token).ConfigureAwait(false);
            SuggestionTexts.Keep(suggestions);
            return suggestions;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Macro_GetVisualSuggestions()
        {
        }
    }
}
