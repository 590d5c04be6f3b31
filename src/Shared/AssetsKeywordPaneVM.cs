/*
 * Drives the keyword pane for the selected assets. ModelToView sorts the digest's keywords into
 * term boxes (a keyword with a term ID) and free tags, updates the term status, clears or trims
 * suggestions and asks the textual, visual and colour services for new ones. Their StatusChanged
 * handlers, which are subscribed only in the delayed half of loading, refill cue-card list 0
 * (textual) or 1 (visual plus colour), and AddSuggestBox copies into the suggest boxes only the
 * words the assets and Terminology lack. Edits are built as ListChoice objects and run through the
 * session's ExecuteListChoiceChange, and much of the panel work is queued on IThread._ti.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AppKit;
using static EldaTro.AppDelegate;

namespace EldaTro.Shared
{
    public partial class AssetsKeywordPaneVM : VM, IKeywordsController
    {
        /// <summary>
        /// Set by OnLoad and cleared once the queued OnLoad_Delayed has run. A second queued run
        /// finds it false and returns, so the delayed subscriptions are not added twice.
        /// </summary>
        bool DelayedOnLoadNeeded;

        /// <summary>
        /// The digest last shown. It is null until the first ModelToView, and the suggestion
        /// handlers test for that before using it.
        /// </summary>
        protected AssetDigest Digest;
        /// <summary>
        /// Returned by Digest.RegisterDataChange in ModelToView and passed to LookupKeywords when a
        /// keyword is entered.
        /// </summary>
        protected Guid DataChangeToken;

        public ILabelVM _keywords;
        public ILabelVM _terms;
        public ILabelVM _tags;

        public ITextBoxVM keywordField;

        public IButtonVM addKeywords;
        public FlowPanelVM<Term> termPanel;
        public FlowPanelVM<string> tagPanel;
        public IButtonVM deleteAllTerms;
        public IFieldStatusVM termsStatus;

        public IButtonVM deleteAllTags;
        public IButtonVM suggestionPrefs;

        public KeywordRefineTypeVM keywordRefineType;

        /// <summary>
        /// One suggestion type per network level. The loops below index it for i &lt; NetLinkLevel,
        /// so it must hold at least NetLinkLevel entries.
        /// </summary>
        protected List<KeywordSuggestionType> ShownSuggestionTypes;


        public bool IsMulti { get; }

        [MethodImpl(MethodImplOptions.NoInlining)] void SuggestionPrefs_Clicked()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void TextualSuggestions_StatusChanged(bool running)
        {
            // The service's answer becomes the textual cue cards; those the assets lack are shown.
            if (running || Digest == null)
                return;
            // Clearing first replaces the previous answer instead of appending to it.
            AllShownCueCards[0].Clear();
            foreach (string keyword in SuggestionTexts.Of(TextualSuggestions.SuggestedTo(this)))
                AllShownCueCards[0].AddItem(keyword);
            AddSuggestBox(KeywordSuggestionType.TextualKeywords);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void VisualSuggestions_StatusChanged(bool running)
        {
            // The service's visual answer (for an uploaded asset: another asks none) and the image's colour terms become the visual cue cards; those the assets lack are shown.
            if (running || Digest == null)
                return;
            AllShownCueCards[1].Clear();
            // Union merges the two answers and drops duplicates, so a word that both services
            // return appears once.
            foreach (string keyword in SuggestionTexts.Of(VisualSuggestions.SuggestedTo(this).Union(ColorSuggestions.SuggestedTo(this))))
                AllShownCueCards[1].AddItem(keyword);
            AddSuggestBox(KeywordSuggestionType.VisualKeywords);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void ColorSuggestions_StatusChanged(bool running)
        {
            // Colour and visual answers share list 1, which the visual handler clears, so a colour
            // answer rebuilds the list from both sources.
            VisualSuggestions_StatusChanged(running);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnLoad()
        {
            // Because OnLoad MUST return before any throttled method calls will fire, we need to delay some OnLoad operations
            DelayedOnLoadNeeded = true;
            // JoinBoxes(true) below is matched by JoinBoxes(false) in OnUnload.
            IThread._ti.Add(() => OnLoad_Delayed());

            keywordField.Entered += KeywordField_Entered;
            deleteAllTags.Clicked += RemoveAllTags_Clicked;
            deleteAllTerms.Clicked += RemoveAllTerms_Clicked;
            suggestionPrefs.Clicked += SuggestionPrefs_Clicked;
            Admin.KeywordingChanged += Admin_KeywordingChanged;
            JoinBoxes(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void OnLoad_Delayed()
        {
            if (!DelayedOnLoadNeeded) return;
            Session.Active.OnLoad(CompanyBound);
            KeywordSuggestionSource = IKeywordSuggestionSource.DefaultSource;
            TextualSuggestions.StatusChanged += TextualSuggestions_StatusChanged;
            VisualSuggestions.StatusChanged += VisualSuggestions_StatusChanged;
            ColorSuggestions.StatusChanged += ColorSuggestions_StatusChanged;
            // The flag is cleared only after every subscription is in place.
            DelayedOnLoadNeeded = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnUnload()
        {
            deleteAllTerms.Clicked -= RemoveAllTerms_Clicked;
            Admin.KeywordingChanged -= Admin_KeywordingChanged;
            keywordField.Entered -= KeywordField_Entered;
            deleteAllTags.Clicked -= RemoveAllTags_Clicked;
            suggestionPrefs.Clicked -= SuggestionPrefs_Clicked;
            // These removals run even if OnLoad_Delayed never did; removing a handler that was
            // never added leaves a C# event unchanged.
            TextualSuggestions.StatusChanged -= TextualSuggestions_StatusChanged;
            VisualSuggestions.StatusChanged -= VisualSuggestions_StatusChanged;
            ColorSuggestions.StatusChanged -= ColorSuggestions_StatusChanged;
            Session.Active.OnUnload(CompanyBound);
            JoinBoxes(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void ModelToView(ThrottleReason reason, Guid? token, AssetDigest digest)
        {
            // another is true when no digest was shown yet or when the asset sequences differ.
            // SequenceEqual compares position by position, so [A,B] then [B,A] also counts as
            // another, while [A,B] then [A,B] does not. digest must not be null.
            bool another = Digest?.AllAssets.SequenceEqual(digest.AllAssets) != true;
            Digest = digest;
            // The token is registered before the panels refill, so lookups started from this view
            // carry this digest's token.
            DataChangeToken = Digest.RegisterDataChange(token);
            termPanel.Clear();
            tagPanel.Clear();

            IOrderedEnumerable<string> keywords = Digest.Keywords;

            // Each keyword goes into exactly one panel: the term panel when the digest maps it to
            // a term ID, otherwise the tag panel.
            foreach (string keyword in keywords)
                if (Digest.TermIDByKeyword.TryGetValue(keyword, out int termID))
                    termPanel.AddItem(Terms[termID]);
                else
                    tagPanel.AddItem(keyword);

            UpdateTermInfo();

            // Each delete-all button is enabled only when its panel has something to delete.
            deleteAllTags.Enabled = tagPanel.HasItems;
            deleteAllTerms.Enabled = termPanel.HasItems; 

            // The shown asset's visual suggestions (once uploaded) and colour terms, when signed in;
            // it has no cards until they are there; for another asset the box starts empty, and no
            // answer asked for the last one is shown.
            AllShownCueCards[1].Clear();
            if (another)
            {
                suggestionPanel.Clear();
                AllShownCueCards[0].Clear();
                TextualSuggestions.Request(null, this);
            }
            else // a keyword the assets now carry is no longer offered
                suggestionPanel.RemoveList(suggestionPanel.AllItems.Where(k => Digest.KeywordIDs.ContainsKey(CanonEquiv.loCase(k))).ToList());
            // Visual and colour suggestions are requested only when NetLinkLevel is positive;
            // textual suggestions are requested for a new asset set regardless.
            if (NetLinkLevel > 0)
            {
                VisualSuggestions.Request(Digest.IDForVisualSuggestions, this);
                ColorSuggestions.Request(Digest.EditableAsset?.ID.ToString(), this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private async void KeywordField_Entered()
        {
            // Holding Option adds to every asset only when more than one asset is selected; with a
            // single selection, Option has no effect.
            bool addToAll = (NSEvent.CurrentModifierFlags & NSEventModifierMask.AlternateKeyMask) != 0 && Selection.SelectedCount > 1;
            string rawText = keywordField.Text;
            Console.WriteLine($@"[AssetsKeywordPaneVM][KeywordField_Entered] entering keyword or term: {rawText}, {Environment.TickCount}");

            // Prepare to add suggestion if still throttled
            Match actual = LookupKeywords(rawText, OperationReason.Delayed, DataChangeToken);

            // Call Add Specific queue method in case pending throttled Add operation exists
            await AutoAddSpecificKeywords(actual, addToAll);

            // Runs after the await, so the entered text is selected once the add has been queued,
            // and the next typing replaces it.
            keywordField.SelectAll();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected void LookupKeywords_StatusChanged(IEnumerable<string> keywords)
        {
            // The work moves to the UI thread and then onto the IThread._ti queue. The CacheEnter
            // and CacheLeave calls bracket the whole batch and still pair up for an empty list.
            UIThread.InvokeLater(() =>
            {
                IThread._ti.Add(() =>
                {
                    IThread._ti.TurnCaching(IThread._ti.CacheEnter);

                    foreach (string keyword in keywords)
                    {
                        // An async void local function: its task is not awaited here, so the loop
                        // continues without waiting for each add.
                        async void addKeyword() {await AddKeyword(keyword, Selection.SelectedCount > 1);}

                        // A keyword in Terminology is resolved in order. If its mapped keyword is
                        // itself in Terminology, the original keyword is added as text. If its
                        // mapped keyword is in TermMaps, that term is added. Otherwise the entry's
                        // own TermID is added. A keyword not in Terminology is added as text.
                        if (Terminology.TryGetValue(keyword, out TermMapEntry tme))
                        {
                            if (!string.IsNullOrEmpty(tme.MappedKeyword) && Terminology.TryGetValue(tme.MappedKeyword, out _)) addKeyword();
                            else if (!string.IsNullOrEmpty(tme.MappedKeyword) && TermMaps.TryGetValue(tme.MappedKeyword, out int mky)) AddTerm(mky, Selection.SelectedCount > 1);
                            else AddTerm(tme.TermID, Selection.SelectedCount > 1);
                        }
                        else addKeyword();
                    }
                    IThread._ti.TurnCaching(IThread._ti.CacheLeave);
                });
            });
        }

       [MethodImpl(MethodImplOptions.NoInlining)] public void ActivateRefineType(KeywordRefineType type)
        {
            keywordRefineType.Type = type;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void RefineType_Changed()
        {
            // Only Emotions changes the field: on the UI thread it keeps just the first word and
            // drops the pending suggestion. Other types leave the field alone.
            switch (keywordRefineType.Type)
            {
                case KeywordRefineType.Emotions:
                    UIThread.Invoke(() =>
                    {
                        keywordField.Text = GetFirstWord(keywordField.Text);
                        keywordField.ClearSuggestion();
                    });
                    break;
                default:
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void Admin_KeywordingChanged()
        {
            AddOrUpdateTagPanel(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected void AddOrUpdateTagPanel(bool scrollToTop)
        {
            ConnectionLevel = NetLinkLevel;
            ShownSuggestionTypes = GetSuggestionTypes(Session.Active);
            // Starts from None. Each network level whose service permits its type then overrides
            // it, so the last permitted level wins, and each permitted level also empties the
            // keyword field. Example: NetLinkLevel 2 with both levels permitted ends with the type
            // at index 1.
            DisplaySuggestionType = KeywordSuggestionType.None;

            for (int i = 0; i < NetLinkLevel; i++)
                if (Session.Active.HasPermitForKeywordSuggestionType(PermittingServices[i], ShownSuggestionTypes[i]))
                {
                    DisplaySuggestionType = ShownSuggestionTypes[i];
                    keywordField.Text = string.Empty;
                }

            if (scrollToTop)
                tagPanel.ScrollToTop();

            // Tags are rebuilt on the queue only when something is selected and ConnectionLevel,
            // just copied from NetLinkLevel, is 0.
            if (Selection.SelectedCount > 0 && ConnectionLevel == 0)
                IThread._ti.Add(() => UpdateTagPanel(Digest));
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected void AddTagBoxes()
        {
            // Keywords with a term ID are skipped because they already show in the term panel.
            foreach (string keyword in Digest.Keywords)
                if (!Digest.TermIDByKeyword.ContainsKey(keyword))
                    AddTagToTagPanel(keyword);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected void AddSuggestBoxes()
        {
            for (int i = 0; i < NetLinkLevel; i++)
                AddSuggestBox(ShownSuggestionTypes[i]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected void AddCueCards()
        {
            for (int i = 0; i < NetLinkLevel; i++)
                AddSuggestBox(ShownSuggestionTypes[i]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void AddSuggestBox(KeywordSuggestionType type)
        {
            // The list index is the type's value minus one, so the handlers' card lists (0
            // textual, 1 visual) line up only if TextualKeywords and VisualKeywords are one above
            // those indices.
            int i = (int)type - 1;
            if (!Session.Active.HasPermitForKeywordSuggestionType(PermittingServices[i], type))
                return;

            IThread._ti.AddSuspended(() =>
            {
                // A card word the assets already carry, or that Terminology knows, is dropped from
                // the cards instead of being offered.
                foreach (string keyword in AllShownCueCards[i].AllItems)
                    if (!Digest.KeywordIDs.ContainsKey(CanonEquiv.loCase(keyword)) && !Terminology.ContainsKey(keyword))
                        AllShownSuggestBoxes[i].AddItem(keyword);
                    else
                        AllShownCueCards[i].RemoveItem(keyword);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void UpdateSuggestBox(KeywordSuggestionType type)
        {
            int i = (int)type - 1;
            if (!Session.Active.HasPermitForKeywordSuggestionType(PermittingServices[i], type))
                return;

            IThread._ti.AddSuspended(() =>
            {
                // Matches are collected first and removed in one RemoveList call after the loop,
                // so the card list is not changed while it is being enumerated.
                List<string> removals = new List<string>();
                foreach (string keyword in AllShownCueCards[i].AllItems)
                    if (Digest.KeywordIDs.ContainsKey(CanonEquiv.loCase(keyword)) || Terminology.ContainsKey(keyword))
                        removals.Add(keyword);
                AllShownCueCards[i].RemoveList(removals);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected void AddTagToTagPanel(string keyword)
        {
            IThread._ti.AddSuspended(() =>
            {
                // Removing before adding keeps a keyword from appearing twice in the tag panel.
                tagPanel.RemoveItem(keyword);
                tagPanel.AddItem(keyword);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected void UpdateTermInfo()
        {
            Term[] terms = termPanel.AllItems.ToArray();
            // When the term boxes exceed MaxKeywordCount, the status turns negative and shows the
            // limit. Otherwise the status clears, and the count label shows Digest.TermCount
            // rather than the number of boxes, set on the UI thread. Example: with a limit of 50,
            // 51 boxes give the negative status.
            switch (terms.Length)
            {
                case var _ when terms.Length > MaxKeywordCount:
                {
                    termsStatus.Caption = Loc.GetString("Terms (over [max] keywords)", MaxKeywordCount);
                    termsStatus.SetStatus(StatusLevel.Negative);
                    break;
                }

                default:
                    IThreadEx.UIAndForget(() => _terms.Text = Loc.GetString("Terms ([count])", Digest.TermCount));
                    termsStatus.Caption = string.Empty;
                    termsStatus.SetStatus(StatusLevel.OK);
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void RemoveAllTags_Clicked()
        {
            // Queued on IThread._ti like the other tag updates, whereas removing all terms below
            // runs immediately.
            IThread._ti.AddSuspended(() =>
            {
                tagPanel.ScrollToTop();
                Session.Active.ExecuteListChoiceChange(ListChoice.Create(Selection.Assets, RemoveKeywordChoice),this);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void RemoveAllTerms_Clicked()
        {
            termPanel.ScrollToTop();
            Session.Active.ExecuteListChoiceChange(ListChoice.Create(Selection.Assets, RemoveTermChoice), this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void CapTerms_Clicked()
        {
            // Assets over the keyword limit lose the terms added last, down to the limit, as one
            // undo step.
            UndoAssetTermCap.Create(Selection, true);
            Refresh();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void UpdateTagPanel()
        {
            int count = Selection.SelectedCount;
            // With one asset selected, the shown digest is reused; otherwise a new digest is built
            // from the whole selection.
            UpdateTagPanel(count == 1 ? Digest : new AssetDigest(Selection.ToArray()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void RemoveTag(string keyword)
        {
            IThread._ti.AddSuspended(() => tagPanel.RemoveItem(keyword));
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void AddTerm(int termID, bool toAllAssets, string keyword = null)
        {
            // A null order selects the all-assets path, which adds through CreateAdd over
            // Inventory.EligibleAssets instead of the selection.
            Assets.Order sel = toAllAssets ? null : Selection;
            var al = sel == null ?
                ListChoice.CreateAdd(Inventory.EligibleAssets, n =>
                {
                    // An asset is skipped when one of its keywords matches keyword under
                    // CanonEquiv.IsEqual and is known to Terminology, so the term is not added a
                    // second time through its text.
                    if (n.Keywords.None(m => CanonEquiv.IsEqual(m, keyword) && Terminology.ContainsKey(m)))
                        n.AddKey(termID);
                }, this) :
                ListChoice.Create(sel, n =>
                {
                    if (n.Keywords.None(m => CanonEquiv.IsEqual(m, keyword) && Terminology.ContainsKey(m)))
                        n.AddKey(termID);
                }, this);
            Session.Active.ExecuteListChoiceChange(al, this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void RemoveTerm(Term term)
        {
            // The box leaves the panel at once, and the model change touches only the selected
            // assets that carry this term ID.
            termPanel.RemoveItem(term);
            Session.Active.ExecuteListChoiceChange(ListChoice.Create(Selection.AssetsWithTermID(term.ID), am => am.RemoveKey(term.ID), this), this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void AddTermRemoveTag(int termID, bool toAllAssets, string keyword)
        {
            // The all-assets path here runs over Inventory.OwnedAssets, not the EligibleAssets
            // that AddTerm uses.
            Assets.Order sel = toAllAssets ? null : Selection;
            var al = sel == null ?
                ListChoice.CreateAdd(Inventory.OwnedAssets, n =>
                {
                    // An asset whose Keywords contain keyword has that tag replaced by the term.
                    // Otherwise the term is added unless a keyword equal to it after ToLower is
                    // already known to Terminology. Example: with "Dog" on the asset and keyword
                    // "dog", the term is added only if "Dog" is not in Terminology.
                    if (n.Keywords.Contains(keyword))
                    {
                        n.RemoveKeyword(keyword);
                        n.AddKey(termID);
                    }
                    else if (n.Keywords.None(m => m.ToLower().Equals(keyword.ToLower()) && Terminology.ContainsKey(m)))
                        n.AddKey(termID);
                }, this)
            : ListChoice.Create(sel, n =>
            {
                if (n.Keywords.Contains(keyword))
                {
                    n.RemoveKeyword(keyword);
                    n.AddKey(termID);
                }
                else if (n.Keywords.None(m => m.ToLower().Equals(keyword.ToLower()) && Terminology.ContainsKey(m)))
                    n.AddKey(termID);
            }, this);
            Session.Active.ExecuteListChoiceChange(al, this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void EnableFields(bool enable)
        {
            // Enables or disables the term boxes, both panels and the entry field together; the
            // buttons keep their own state.
            foreach (MultiTermBoxVM vm in AllShownMultiTermBoxes)
                vm.Enabled = enable;
            tagPanel.Enabled = enable;
            termPanel.Enabled = enable;
            keywordField.Enabled = enable;
        }
    }
}
