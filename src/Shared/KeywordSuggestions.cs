/*
 * Keeps two int bit masks, Types and Options, that start with their low 16 bits set and are
 * changed one flag at a time through SetType and SetOption; AllTypes and CueCardTypes list
 * KeywordSuggestionType values by numeric order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace EldaTro.Shared
{
    public class KeywordSuggestions
    {
        //Options
        protected const int Types_Default = ushort.MaxValue;
        protected const int Options_Default = ushort.MaxValue;

        /// <summary>
        /// ushort.MaxValue is 65535, so both masks start with bits 0 to 15 on and higher bits off.
        /// </summary>
        public int Types = Types_Default;
        public int Options = Options_Default;

        public static int Separator = 6;
        /// <summary>
        /// Lookups match whole strings, case-sensitively, under HashSet's default string comparer.
        /// </summary>
        protected static HashSet<string> ExcludedTermIDs = new()
        {
            "ACD0D88F-3EBC-4C29-BDC7-610F000FE963", //APP
        };
        

        //Helpers
        public static IEnumerable<KeywordSuggestionType> AllTypes => Enum.GetValues(typeof(KeywordSuggestionType)).Cast<KeywordSuggestionType>().Where(type => type > KeywordSuggestionType.None);
        /// <summary>
        /// Covers every type above VisualKeywords. This depends on the enum's numeric order,
        /// so reordering KeywordSuggestionType changes which types are included.
        /// </summary>
        public static IEnumerable<KeywordSuggestionType> CueCardTypes => AllTypes.Where(type => (type > KeywordSuggestionType.VisualKeywords));

        //SET
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetType(KeywordSuggestionType type, bool condition) { if (condition) Types |= (int)type; else Types &= ~(int)type; }
        /// <summary>
        /// Like SetType: true ORs the option's bits in, false clears them, and all other bits are
        /// kept.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetOption(KeywordSuggestionOption option, bool condition) { if (condition) Options |= (int)option; else Options &= ~(int)option; }
    }
}
