/*
 * Splits a raw search string into words and tests texts against them, either as substrings, whole
 * words or the whole trimmed string, ignoring case. Set RawText before calling Matches; the
 * predicate, Batch and TempAsset fields are only held here for callers.
 */
using System;
using System.Collections.Generic;

namespace EldaTro.Shared {
    public class FilterData {
        protected string m_RawText;
        protected System.Collections.Generic.List<string> m_Words = new List<string>();
        public System.Predicate<Asset> AssetPredicate;
        public System.Predicate<Batch> BatchPredicate;
        public System.Predicate<Release> ReleasePredicate;
        public System.Predicate<HistoryItem> HistoryPredicate;
        public Batch Batch;
        public Asset TempAsset;
        private bool m_FindWholeWordsOnly;
        private bool m_MatchFullString;

        public string RawText {
            set {
                m_RawText = value;
                ProcessRawText(value);
            }
        }

        public bool FindWholeWordsOnly { set { m_FindWholeWordsOnly = value; } }

        public bool MatchFullString { set { m_MatchFullString = value; } }

        public List<string> Words { get { return m_Words; } }

        public bool IsEmpty { get { return m_Words == null || m_Words.Count == 0; } }

        /// <summary>
        /// True when every search word is found in one of the texts: as a whole word when
        /// FindWholeWordsOnly is set, as the whole text when MatchFullString is set, else as part of
        /// it. Case is ignored; no words match everything.
        /// </summary>
        public bool Matches(params string[] texts) {
            if (IsEmpty) return true;
            foreach (string word in m_Words) {
                bool found = false;
                foreach (string text in texts) {
                    // Null or empty texts are skipped, so if every text is empty, any non-empty
                    // word list fails.
                    if (string.IsNullOrEmpty(text)) continue;
                    // Full-string mode compares the whole raw text, not the current word, so each
                    // word gets the same answer: "red car" matches "Red Car " but not "red car
                    // seat".
                    if (m_MatchFullString)
                        found = string.Equals(text.Trim(), m_RawText?.Trim(), StringComparison.CurrentCultureIgnoreCase);
                    else if (m_FindWholeWordsOnly)
                        found = System.Text.RegularExpressions.Regex.IsMatch(text, @"(?<!\w)" + System.Text.RegularExpressions.Regex.Escape(word) + @"(?!\w)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    else
                        found = text.IndexOf(word, StringComparison.CurrentCultureIgnoreCase) >= 0;
                    if (found) break;
                }
                // A word found in no text fails the whole match, so all words must be present.
                if (!found) return false;
            }
            return true;
        }

        protected void ProcessRawText(string rawText) {
            m_Words = new List<string>();
            if(string.IsNullOrWhiteSpace(rawText)) return;
            // Splits on spaces only, dropping empty pieces: "  red  car " gives red and car, while
            // tabs stay inside words.
            m_Words.AddRange(rawText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
