using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Visual keyword-suggestion step, sharing the base suggestion flow.
    /// </summary>
    public class Macro_GetVisualSuggestions : Macro_GetKeywordSuggestions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Macro_GetVisualSuggestions()
        {
        }
    }
}
