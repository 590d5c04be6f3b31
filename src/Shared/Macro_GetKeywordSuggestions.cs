/*
 * Fetches keyword suggestions for one search phrase at a time in the background, leaving the fetch
 * itself to subclasses through GetSuggestionsAsync. NextPhrase and NextAssetTermRefs hold the run
 * under way, with NextPhrase "" when none is; FailedPhrase and FailedAssetTermRefs hold the
 * request waiting to start, either a new phrase from RequestIfNeeded or the phrase of a failed
 * run. Phrase, SuggestedTermRefs and Result hold the last run's outcome. Callers request with
 * RequestIfNeeded and poll with SuggestionsFor.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    /// Macro base class for getting keyword suggestions.
    public abstract class Macro_GetKeywordSuggestions : Macro
    {
        /// <summary>
        /// The values also index Lang.SuggestionTagErrors: OK is 0, LoginError 1, Failed 2.
        /// </summary>
        public enum MacroResult
        {
            OK,
            LoginError,
            Failed
        }

        public volatile MacroResult Result;
        protected object Lock;
        public TermRefs SuggestedTermRefs;
        public string Phrase;
        public volatile bool ShowPopupIfError;
        protected volatile string FailedPhrase;
        protected volatile TermRefs FailedAssetTermRefs;
        protected string NextPhrase;
        protected TermRefs NextAssetTermRefs;

        /// Attempt to translate a search phrase into keyword suggestions.
        protected abstract Task<ESP_KeywordSuggestions> GetSuggestionsAsync();

        /// Check whether the currently requested suggestions are available. When one of the error criteria are met and ShowPopupIfError is set, shows an error popup.
        public bool SuggestionsAvailable
        {
            // Reading this property can change state: a failure it reports becomes an empty OK
            // result, so that failure is reported only once.
            get {  
                lock (this.Lock) {
                    if (this.Result == MacroResult.OK) {
                        return this.SuggestedTermRefs != null;
                    } else if (this.Result != MacroResult.Failed || this.ShowPopupIfError) {
                        // Reached for LoginError, or for Failed when ShowPopupIfError is set;
                        // Failed without it returns false and stays Failed.
                        Global.ReportError ("Couldn't Get Tag Suggestions: " + Lang.SuggestionTagErrors [(int)this.Result]);
                        this.SuggestedTermRefs = new TermRefs ();
                        this.Result = MacroResult.OK;
                        return true;
                    } else {
                        return false;
                    }
                }
            }
        }

        /// Clear the current keyword suggestions.
        public void ClearSuggestions()
        {
            this.SuggestedTermRefs = null;
            this.Result = MacroResult.OK;
        }

        public Macro_GetKeywordSuggestions()
        {
            this.Lock = new object();
            this.NextPhrase = ""; // "" marks that no request is under way.
        }

        /// Request suggestions only when the phrase isn't already being requested or ready.
        public void RequestIfNeeded(string phrase, TermRefs assetTermRefs = null)
        {
            if (this.NextPhrase == phrase && this.NextAssetTermRefs == assetTermRefs) // Just started requesting this phrase.
                return;
            // Only the phrase is compared here, so new asset TermRefs for a phrase that already
            // has suggestions start no request.
            if (this.Phrase != null && this.Phrase == phrase) // We have suggestions for this phrase.
                return;
            lock (this.Lock) { // Request starts from the pending phrase, which it takes from FailedPhrase.
                this.FailedPhrase = phrase;
                this.FailedAssetTermRefs = assetTermRefs;
            }
            // If a run is under way, Request does nothing and the phrase waits in FailedPhrase
            // until the next Request call after that run ends; a newer phrase replaces it.
            this.Request(assetTermRefs);
        }

        /// Request keyword suggestions.
        private void Request(TermRefs assetTermRefs = null)
        {
            lock(this.Lock) {
                if (this.NextPhrase == "" && this.NextAssetTermRefs == null) {
                    if (this.Phrase != null) // We have suggestions that need to be cleared first.
                        this.ClearSuggestions();
                    // The pending request becomes the running one and the pending slot is emptied;
                    // a null FailedPhrase starts nothing and leaves the macro idle.
                    this.NextPhrase = this.FailedPhrase;
                    this.NextAssetTermRefs = this.FailedAssetTermRefs;
                    this.FailedPhrase = null;
                    this.FailedAssetTermRefs = null;
                    if (this.NextPhrase != null) {
                        this.DoAsync (async () => {
                            ESP_KeywordSuggestions response;
                            try {
                                // A null response counts as no suggestions, giving an empty but
                                // non-null SuggestedTermRefs.
                                response = await this.GetSuggestionsAsync().ConfigureAwait(false) ?? new ESP_KeywordSuggestions ();
                                var termRefs = new TermRefs ();
                                foreach (var suggestion in response)
                                    termRefs.Add (suggestion.TermID);
                                this.SuggestedTermRefs = termRefs;
                                this.Result = MacroResult.OK;
                                Trace.WriteLine ($"Got {response.Count} suggestions for \"{this.NextPhrase}\"");
                            } catch (Exception ex) {
                                // A failure overwrites any phrase that was made pending during the
                                // run.
                                this.Result = MacroResult.Failed;
                                this.FailedPhrase = this.NextPhrase; // Kept for RequestRetry.
                                this.FailedAssetTermRefs = this.NextAssetTermRefs;
                                Global.ReportError ($"Request failed: {ex}");
                            } finally {
                                lock (this.Lock) { // SuggestionsFor reads the answer with its phrase.
                                    // Phrase is set on failure too, so SuggestionsFor matches the
                                    // failed phrase while SuggestedTermRefs is null, and the
                                    // caller gets an empty TermRefs, with an error report when
                                    // ShowPopupIfError is set.
                                    this.Phrase = this.NextPhrase;
                                    this.NextPhrase = "";
                                    this.NextAssetTermRefs = null;
                                }
                            }
                        });
                    }
                }
            }
        }

        /// The suggestions for the phrase when no run is under way and the last one was for it: empty when
        /// it failed (SuggestionsAvailable reports what the user is to see); null otherwise.
        public TermRefs SuggestionsFor(string phrase)
        {
            lock (this.Lock) {
                // Null while a run is under way, or when the last run was for another phrase.
                if (this.NextPhrase != "" || this.Phrase != phrase)
                    return null;
                return this.SuggestionsAvailable ? this.SuggestedTermRefs : new TermRefs ();
            }
        }

        /// Request suggestions again after a failure.
        public void RequestRetry()
        {
            lock (this.Lock) {
                // With this set, a Failed result is reported by SuggestionsAvailable instead of
                // making it return false.
                this.ShowPopupIfError = true;
            }
            this.Request(this.FailedAssetTermRefs); // Request takes the failed phrase back up.
        }
    }
}
