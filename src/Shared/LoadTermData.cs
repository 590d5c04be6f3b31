using EldaTro.Backend;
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
        public async void Load()
        {
            await this.WaitForStartup();
            this.DoAsync(async () => {
                // Everything below is nonblocking
                await TermColorCache.RestoreAsync().ConfigureAwait(false);
                await BlacklistCache.RestoreAsync().ConfigureAwait(false);
                await TagCache.RestoreAsync().ConfigureAwait(false);
            });
        }

        public void SendMissingTermData()
        {
            this.DoAsync(async () =>
            {
                try {
                    var missingTermLanguages = (string[])TermCache.MissingTerms.Keys.ToArray().Clone();
                    var keywords = new MissingTerms();
                    foreach (string language in missingTermLanguages)
                    {
                        var missingTerms = TermCache.MissingTerms[language];
                        IEnumerable<int> missingTermIDs = (IEnumerable<int>)missingTerms.Clone();
                        keywords.TagLanguage = language;
                        keywords.TotalTermCount = missingTerms.Count;
                        for (int i = 0; i < missingTerms.Count; i += 1000)
                        {
                            var remainingTermIDs = missingTermIDs.Take(1000);
                            missingTermIDs = missingTermIDs.Skip(1000);
                            keywords.IDs = remainingTermIDs.Select(id => new MissingTerm() { id = id }).ToList();
                            await RemoteRequestPool.Instance.ReqRequestPost<ESP_TagsResponse>(keywords).ConfigureAwait(false);

                        }
                        lock (TermCache.MissingTerms)
                        {
                            TermCache.MissingTerms.Remove(language);
                        }
                    }

                    // These will have been obsoleted by new tags
                    this.BeginDoAfter(500, () =>
                    {
                        Shared.OnAssetSelectionChanged();
                    });
                } catch (Exception ex) {
                    Log.WriteError("SendMissingTermData", $"Exception: {ex.ToString ()}");
                    return;
                }
            }, "SendMissingTermData");
        }
    }
}
