using System;
using System.Collections.Generic;

namespace EldaTro.Shared {
    /// <summary>
    /// Holds one search query split into words, plus optional predicates used to match assets,
    /// batches, releases and history items.
    /// </summary>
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
                // Words are rebuilt on every assignment, so a null or blank value leaves an empty
                // list rather than the previous words.
                ProcessRawText(value);
            }
        }

        public bool FindWholeWordsOnly { set { m_FindWholeWordsOnly = value; } }

        public bool MatchFullString { set { m_MatchFullString = value; } }

        public List<string> Words { get { return m_Words; } }

        public bool IsEmpty { get { return m_Words == null || m_Words.Count == 0; } }

        protected void ProcessRawText(string rawText) {
            m_Words = new List<string>();
            if(string.IsNullOrWhiteSpace(rawText)) return;
            // Only spaces separate words; tabs and newlines stay inside a word, and runs of spaces
            // yield no empty entries.
            m_Words.AddRange(rawText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
