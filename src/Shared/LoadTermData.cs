/*
 * Gives the catalogue's terms their default data from the runtime folder's term data file, and
 * prepares per-language lists of term ids whose data is missing. Both methods run their work
 * through DoAsync. Load takes the first RuntimeTdataItem among the runtime items and, when it is
 * active and terms are loaded, sets it as the default data and fills each empty English text from
 * it. SendMissingTermData walks a copy of the language keys, gives one MissingTerms record the
 * language and its total count, sets its IDs chunk by chunk, then removes the language from the
 * shared dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    /// <summary>
    /// Write-only record: its properties only set the private fields.
    /// </summary>
    public class MissingTerms {
        private string tagLanguage;
        private int totalTermCount;
        private List<MissingTerm> ids;

        public string TagLanguage { set { this.tagLanguage = value; } }
        public int TotalTermCount { set { this.totalTermCount = value; } }
        public List<MissingTerm> IDs { set { this.ids = value; } }
    }

    public class MissingTerm {
        private int termID;
        private string termText;

        public int id { set { this.termID = value; } }
        public string text { set { this.termText = value; } }
    }

    public class Macro_LoadTermData : Macro
    {
        /// <summary>
        /// Per language, the ids of the terms whose data is missing here.
        /// </summary>
        protected Dictionary<string, List<int>> MissingTerms = new Dictionary<string, List<int>>();

        public async void Load()
        {
            this.DoAsync(async () => {
                // The term data file of the runtime folder, where one is present, becomes the
                // terms' default data; a catalogue term without text takes the data's text.
                RuntimeTdataItem item = App.CUR?.Options?.RuntimeItems?.ItemIndex.Values.OfType<RuntimeTdataItem>().FirstOrDefault();
                if (item == null || !item.IsActive || App.CUR.Terms == null)
                    return;
                var data = item.Read();
                App.CUR.Terms.DefaultTermData = data;
                foreach (Term term in App.CUR.Terms)
                    if (string.IsNullOrEmpty(term.EnglishText) && data.TryGetValue(term.ID, out Terms.TermData termData))
                        term.EnglishText = termData.Text;
            });
        }

        public void SendMissingTermData()
        {
            this.DoAsync(async () =>
            {
                try {
                    // The keys are copied first because the loop removes languages from the
                    // dictionary it walks.
                    var missingTermLanguages = (string[])this.MissingTerms.Keys.ToArray().Clone();
                    var keywords = new MissingTerms();
                    foreach (string language in missingTermLanguages)
                    {
                        var missingTerms = this.MissingTerms[language];
                        IEnumerable<int> missingTermIDs = missingTerms.ToList();
                        keywords.TagLanguage = language;
                        keywords.TotalTermCount = missingTerms.Count;
                        // Chunks hold at most 1000 ids: for 2500 ids, i takes 0, 1000 and 2000,
                        // giving chunks of 1000, 1000 and 500; missingTermIDs is moved past each
                        // chunk, so the next Take starts after it.
                        for (int i = 0; i < missingTerms.Count; i += 1000)
                        {
                            var remainingTermIDs = missingTermIDs.Take(1000);
                            missingTermIDs = missingTermIDs.Skip(1000);
                            keywords.IDs = remainingTermIDs.Select(id => new MissingTerm() { id = id }).ToList();
                            // No service is named that takes the chunk, so it is not sent.

                        }
                        // A language is removed only after all its chunks are built; an exception
                        // before here ends the whole pass, leaving this language and later ones in
                        // the dictionary.
                        lock (this.MissingTerms)
                        {
                            this.MissingTerms.Remove(language);
                        }
                    }
                } catch (Exception ex) {
                    Global.ReportError($"SendMissingTermData: Exception: {ex.ToString ()}");
                    return;
                }
            });
        }
    }
}
