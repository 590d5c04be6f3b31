using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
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
                // Restores the terms and their data from file; a failed read leaves them empty.
                if (App.CUR == null)
                    return;
                var terms = App.CUR.Terms ?? new Terms();
                terms.UnpersistFromFile();
                App.CUR.Terms = terms;
            });
        }

        public void SendMissingTermData()
        {
            this.DoAsync(async () =>
            {
                try {
                    var missingTermLanguages = (string[])this.MissingTerms.Keys.ToArray().Clone();
                    var keywords = new MissingTerms();
                    foreach (string language in missingTermLanguages)
                    {
                        var missingTerms = this.MissingTerms[language];
                        IEnumerable<int> missingTermIDs = missingTerms.ToList();
                        keywords.TagLanguage = language;
                        keywords.TotalTermCount = missingTerms.Count;
                        for (int i = 0; i < missingTerms.Count; i += 1000)
                        {
                            var remainingTermIDs = missingTermIDs.Take(1000);
                            missingTermIDs = missingTermIDs.Skip(1000);
                            keywords.IDs = remainingTermIDs.Select(id => new MissingTerm() { id = id }).ToList();
                            // Sending the chunk to the portal's term service is not wired yet.

                        }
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
