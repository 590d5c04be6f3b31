using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// The keyword pane's helpers: the selection it edits, the catalogue's terminology, the lookups
	/// and suggestions it asks for, and the changes it makes through the undo history.
	/// </summary>
	public partial class AssetsKeywordPaneVM
	{
		/// <summary>
		/// The service that permits each suggestion type, by the type's slot.
		/// </summary>
		protected static readonly string[] PermittingServices = { "ESP", "ESP" };

		/// <summary>
		/// The suggestion panels and the suggestions received for them, by the type's slot
		/// (textual, visual): a panel shows the received ones the assets do not carry yet.
		/// </summary>
		public FlowPanelVM<string>[] AllShownSuggestBoxes => new[] { suggestionPanel, suggestionPanel };

		/// <summary>
		/// The suggestion box: the catalogue's terms and tags that match the keyword being typed,
		/// then the service's suggestions for the entry.
		/// </summary>
		public FlowPanelVM<string> suggestionPanel = new FlowPanelListVM<string>();

		/// <summary>
		/// The most local suggestions shown.
		/// </summary>
		public const int MaxLocalSuggestions = 20;
		public FlowPanelVM<string>[] AllShownCueCards = { new FlowPanelListVM<string>(), new FlowPanelListVM<string>() };

		/// <summary>
		/// The term boxes of the pane's multi-term panels.
		/// </summary>
		public List<MultiTermBoxVM> AllShownMultiTermBoxes => termPanel?.ItemVMs.OfType<MultiTermBoxVM>().ToList() ?? new List<MultiTermBoxVM>();

		/// <summary>
		/// The most keywords an asset may carry.
		/// </summary>
		public const int MaxKeywordCount = 50;

		/// <summary>
		/// How many suggestion types the connection reaches, and the type shown.
		/// </summary>
		protected int ConnectionLevel;
		protected KeywordSuggestionType DisplaySuggestionType;

		/// <summary>
		/// The keywords this pane sent to the keyword service and waits for.
		/// </summary>
		readonly HashSet<string> PendingLookups = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		bool LookupSubscribed;

		/// <summary>
		/// The user's administration data, whose keywording changes the pane follows.
		/// </summary>
		protected Admin Admin => App.CUR.Admin;

		/// <summary>
		/// The catalogue's terms.
		/// </summary>
		protected Terms Terms => App.CUR.Terms;

		/// <summary>
		/// The selected assets the pane shows.
		/// </summary>
		protected Assets.Order Selection => new Assets.Order(Digest?.AllAssets ?? new List<Asset>());

		/// <summary>
		/// The assets a change "to all" goes to: the selected ones that can be edited.
		/// </summary>
		protected AssetInventory Inventory => new AssetInventory(Digest?.EditableAssets ?? new List<Asset>());

		/// <summary>
		/// The catalogue's terms and tags by their text, with the keywords the service mapped to terms.
		/// </summary>
		protected Dictionary<string, TermMapEntry> Terminology => TermMapEntry.Terminology();

		/// <summary>
		/// The tags of the catalogue that map to a term, by their text.
		/// </summary>
		protected Dictionary<string, int> TermMaps => TermMapEntry.TagMaps();

		/// <summary>
		/// The suggestion services the pane asks, and their textual, visual and colour feeds.
		/// </summary>
		protected IKeywordSuggestionSource KeywordSuggestionSource { get; set; } = IKeywordSuggestionSource.DefaultSource;
		protected SuggestionFeed TextualSuggestions => KeywordSuggestionSource.Textual;
		protected SuggestionFeed VisualSuggestions => KeywordSuggestionSource.Visual;
		protected SuggestionFeed ColorSuggestions => KeywordSuggestionSource.Color;

		/// <summary>
		/// Takes every free keyword (one that is no term) off an asset.
		/// </summary>
		protected static void RemoveKeywordChoice(ListChoice.Item asset)
		{
			foreach (string keyword in asset.Keywords.Where(k => !asset.IsTermKeyword(k)).ToList())
				asset.RemoveKeyword(keyword);
		}

		/// <summary>
		/// Takes every term off an asset.
		/// </summary>
		protected static void RemoveTermChoice(ListChoice.Item asset)
		{
			foreach (int termID in asset.TermIDs.ToList())
				asset.RemoveKey(termID);
			foreach (string keyword in asset.Keywords.Where(asset.IsTermKeyword).ToList())
				asset.RemoveKeyword(keyword);
		}

		/// <summary>
		/// Suggestion levels the connection reaches: the textual one once signed in to the
		/// contributor service (visual suggestions need the uploaded image).
		/// </summary>
		protected int NetLinkLevel => ESPAuth.Default.IsLoggedIn ? 1 : 0;

		/// <summary>
		/// The suggestion types the pane shows, in slot order.
		/// </summary>
		protected List<KeywordSuggestionType> GetSuggestionTypes(Session session) =>
			new List<KeywordSuggestionType> { KeywordSuggestionType.TextualKeywords, KeywordSuggestionType.VisualKeywords };

		/// <summary>
		/// The first word of a text.
		/// </summary>
		protected static string GetFirstWord(string text) =>
			(text ?? "").Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? "";

		/// <summary>
		/// The keywords of the pane's digest, shown again.
		/// </summary>
		public void ModelToView(ThrottleReason reason, AssetDigest digest) => ModelToView(reason, null, digest);

		/// <summary>
		/// Shows the keywords of the same assets again, after they changed.
		/// </summary>
		public void Refresh()
		{
			if (Digest != null)
				ModelToView(ThrottleReason.DataChanged, DataChangeToken, new AssetDigest(Digest.AllAssets));
		}

		/// <summary>
		/// The texts are looked up when shown (UpdateTermInfo).
		/// </summary>
		public void Localize()
		{
			if (Digest != null)
				UpdateTermInfo();
		}

		/// <summary>
		/// Rebuilds the tag panel from a digest.
		/// </summary>
		protected void UpdateTagPanel(AssetDigest digest)
		{
			Digest = digest;
			tagPanel.Clear();
			AddTagBoxes();
			deleteAllTags.Enabled = tagPanel.HasItems;
		}

		/// <summary>
		/// Splits an entry into keywords and finds each in the catalogue's terminology; the
		/// ones not found are looked up with the keyword service when signed in.
		/// </summary>
		protected Match LookupKeywords(string text, OperationReason reason, Guid token)
		{
			var match = new Match(text, Terminology);
			if (match.Unknown.Count > 0 && ESPAuth.Default.IsLoggedIn && Macros.LookupKeywords != null)
			{
				if (!LookupSubscribed)
				{
					Macros.LookupKeywords.KeywordStatusChanged += KeywordsLookedUp;
					LookupSubscribed = true;
				}
				lock (PendingLookups)
					PendingLookups.UnionWith(match.Unknown);
				match.Pending = true;
				Macros.LookupKeywords.Request(match.Unknown, Selection);
			}
			return match;
		}

		/// <summary>
		/// The keyword service answered: its terms join the catalogue, and the keywords this pane
		/// asked for are added.
		/// </summary>
		void KeywordsLookedUp(IEnumerable<string> keywords)
		{
			List<string> mine;
			lock (PendingLookups)
			{
				mine = keywords.Where(PendingLookups.Contains).ToList();
				PendingLookups.ExceptWith(mine);
			}
			if (mine.Count == 0)
				return;
			foreach (string keyword in mine)
				if (Macros.LookupKeywords.Found.TryGetValue(keyword, out var terms))
					TermMapEntry.Learn(keyword, terms);
			LookupKeywords_StatusChanged(mine);
		}

		/// <summary>
		/// Gives an imported asset the keywords read from its file or sheet (TempKeywords) as the
		/// pane adds typed ones: the terminology's as terms, the others as free keywords once the
		/// keyword service answered for them when signed in.
		/// </summary>
		public static void TakeFileKeywords(Asset asset)
		{
			var match = new Match(asset.TempKeywords, TermMapEntry.Terminology());
			if (match.Unknown.Count == 0 || !ESPAuth.Default.IsLoggedIn || Macros.LookupKeywords == null)
			{
				GiveKeywords(asset, Match.Split(asset.TempKeywords));
				return;
			}
			GiveKeywords(asset, match.Terms.Select(t => t.Key));
			var pending = new HashSet<string>(match.Unknown, StringComparer.OrdinalIgnoreCase);
			Macro_LookupKeywords.KeywordStatusHandler lookedUp = null;
			lookedUp = keywords =>
			{
				List<string> mine;
				lock (pending)
				{
					mine = keywords.Where(pending.Contains).ToList();
					pending.ExceptWith(mine);
					if (pending.Count == 0)
						Macros.LookupKeywords.KeywordStatusChanged -= lookedUp;
				}
				foreach (string keyword in mine)
					if (Macros.LookupKeywords.Found.TryGetValue(keyword, out var terms))
						TermMapEntry.Learn(keyword, terms);
				UIThread.InvokeLater(() => GiveKeywords(asset, mine));
			};
			Macros.LookupKeywords.KeywordStatusChanged += lookedUp;
			Macros.LookupKeywords.Request(match.Unknown, new[] { asset });
		}

		/// <summary>
		/// Adds the keywords to the asset: a keyword of the terminology as its term, another as a
		/// free keyword.
		/// </summary>
		static void GiveKeywords(Asset asset, IEnumerable<string> keywords)
		{
			var terminology = TermMapEntry.Terminology();
			var item = new ListChoice.Item(asset);
			foreach (string keyword in keywords)
				if (terminology.TryGetValue(keyword, out TermMapEntry tme))
					item.AddKey(tme.TermID);
				else
					item.AddKeyword(keyword);
			if (!item.Changed)
				return;
			asset.KeywordList = item.Keywords.ToArray();
			asset.TermIDs = item.TermIDs.ToArray();
			App.CUR.Assets.NotifyItemChanged(asset, true);
		}

		/// <summary>
		/// Adds what an entry matched: its terms now, its other keywords as free keywords unless
		/// the keyword service is still looking them up.
		/// </summary>
		protected async Task AutoAddSpecificKeywords(Match match, bool toAllAssets)
		{
			foreach (var pair in match.Terms)
				AddTerm(pair.Value, toAllAssets, pair.Key);
			if (!match.Pending)
				foreach (string keyword in match.Unknown)
					await AddKeyword(keyword, toAllAssets);
		}

		/// <summary>
		/// Adds a free keyword to the selected assets (or all eligible ones); answers the term it
		/// stands for, if any.
		/// </summary>
		public Task<Term> AddKeyword(string keyword, bool toAllAssets)
		{
			keyword = keyword?.Trim();
			if (string.IsNullOrEmpty(keyword))
				return Task.FromResult<Term>(null);
			IEnumerable<Asset> assets = toAllAssets ? Inventory.EligibleAssets : Selection;
			Session.Active.ExecuteListChoiceChange(ListChoice.Create(assets, n => n.AddKeyword(keyword), this), this);
			return Task.FromResult(Terminology.TryGetValue(keyword, out TermMapEntry tme) ? Terms?[tme.TermID] : null);
		}

		/// <summary>
		/// Follows the keyword field, the refine type and the terms status (clicked when over the
		/// limit: caps the terms), and makes the boxes' items answer to the pane; false leaves them.
		/// </summary>
		void JoinBoxes(bool join)
		{
			keywordField.Changed -= KeywordField_Changed;
			keywordRefineType.Changed -= RefineType_Changed;
			termsStatus.Clicked -= CapTerms_Clicked;
			DM.MessageHub.NewTerm -= NewTerm_Published;
			DM.MessageHub.TermRemoved -= RemoveTerm;
			if (!join)
				return;
			keywordField.Changed += KeywordField_Changed;
			keywordRefineType.Changed += RefineType_Changed;
			termsStatus.Clicked += CapTerms_Clicked;
			DM.MessageHub.NewTerm += NewTerm_Published;
			DM.MessageHub.TermRemoved += RemoveTerm;
			foreach (var panel in new[] { suggestionPanel, tagPanel })
				panel.Controller = this;
		}

		/// <summary>
		/// A term clicked in a tag or suggestion box goes to the selected assets (with ctrl, to
		/// every eligible one of them); the boxes are shown again.
		/// </summary>
		void NewTerm_Published(NewTermEvent e)
		{
			if (Digest == null || Terms?[e.TermID] == null)
				return;
			AddTerm(e.TermID, e.CtrlKey);
			e.UIUpdateRequired = true;
		}

		/// <summary>
		/// The keyword being typed (after the entry's last comma) gets the catalogue's matching
		/// terms and tags in the suggestion box, then the asset's received cards; when signed in,
		/// the service is asked for the entry.
		/// </summary>
		void KeywordField_Changed()
		{
			if (Digest == null)
				return;
			string text = keywordField.Text ?? "";
			string typed = Match.Split(text).LastOrDefault() ?? "";
			suggestionPanel.Clear();
			List<string> local = LocalSuggestions(typed, Digest.Keywords, MaxLocalSuggestions);
			Client.Instance.Asked(typed, local);
			foreach (string keyword in local)
				suggestionPanel.AddItem(keyword);
			// The cards received for the asset (its visual and colour ones) follow the typed matches.
			AddSuggestBox(KeywordSuggestionType.VisualKeywords);
			if (NetLinkLevel > 0 && Session.Active.HasPermitForKeywordSuggestionType(PermittingServices[0], KeywordSuggestionType.TextualKeywords) && typed.Length > 1)
				TextualSuggestions.Request(text.Trim(), this);
		}

		/// <summary>
		/// The catalogue's term and tag texts that hold the typed text, other than the keywords
		/// present: those starting with it first, then those with a word starting with it, then
		/// the rest; each group in alphabetical order.
		/// </summary>
		public static List<string> LocalSuggestions(string typed, IEnumerable<string> present, int max)
		{
			typed = typed?.Trim() ?? "";
			if (typed.Length == 0)
				return new List<string>();
			var have = new HashSet<string>(present ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
			var texts = ((IEnumerable<Term>)App.CUR?.Terms ?? Enumerable.Empty<Term>()).SelectMany(t => t.Texts)
				.Concat(((IEnumerable<Tag>)App.CUR?.Tags ?? Enumerable.Empty<Tag>()).Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t)));
			int Rank(string text) =>
				text.StartsWith(typed, StringComparison.OrdinalIgnoreCase) ? 0
				: text.Split(' ', '-', '/').Any(w => w.StartsWith(typed, StringComparison.OrdinalIgnoreCase)) ? 1 : 2;
			return texts.Where(t => t.Contains(typed, StringComparison.OrdinalIgnoreCase) && !have.Contains(t))
				.Distinct(StringComparer.OrdinalIgnoreCase)
				.OrderBy(Rank).ThenBy(t => t, StringComparer.OrdinalIgnoreCase)
				.Take(max).ToList();
		}

		/// <summary>
		/// A keyword chosen in a suggestion or tag box: added as the term it stands for (a term the
		/// service suggested joins the catalogue), else as a free keyword.
		/// </summary>
		public void KeywordChosen(string keyword)
		{
			if (string.IsNullOrEmpty(keyword))
				return;
			SuggestionTexts.Learn(keyword);
			if (Terminology.TryGetValue(keyword, out TermMapEntry tme))
				AddTerm(tme.TermID, false, keyword);
			else
				_ = AddKeyword(keyword, false);
		}

		/// <summary>
		/// An entry of the keyword field split into keywords: those the terminology knows (with their
		/// term) and the others.
		/// </summary>
		protected class Match
		{
			public readonly List<KeyValuePair<string, int>> Terms = new List<KeyValuePair<string, int>>();
			public readonly List<string> Unknown = new List<string>();

			/// <summary>
			/// True while the unknown keywords are being looked up with the keyword service.
			/// </summary>
			public bool Pending;

			public Match(string text, IDictionary<string, TermMapEntry> terminology)
			{
				foreach (string keyword in Split(text))
					if (terminology.TryGetValue(keyword, out TermMapEntry tme))
						Terms.Add(new KeyValuePair<string, int>(keyword, tme.TermID));
					else
						Unknown.Add(keyword);
			}

			/// <summary>
			/// The keywords of an entry: separated by commas or semicolons, trimmed, each once.
			/// </summary>
			public static List<string> Split(string text) =>
				(text ?? "").Split(new[] { ',', ';', '\n' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(k => k.Trim()).Where(k => k.Length > 0).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
		}
	}

	public partial class Assets
	{
		/// <summary>
		/// An ordered selection of assets.
		/// </summary>
		public class Order : List<Asset>
		{
			public Order(IEnumerable<Asset> assets) : base(assets ?? Enumerable.Empty<Asset>()) { }

			public int SelectedCount => Count;
			public IEnumerable<Asset> Assets => this;

			/// <summary>
			/// The selected assets that carry the term.
			/// </summary>
			public IEnumerable<Asset> AssetsWithTermID(int termID) => this.Where(a => a.TermIDs.Contains(termID));
		}
	}

	/// <summary>
	/// The assets a change may go to.
	/// </summary>
	public class AssetInventory
	{
		readonly List<Asset> assets;

		public AssetInventory(IEnumerable<Asset> assets) { this.assets = assets.ToList(); }

		/// <summary>
		/// The assets that can be edited.
		/// </summary>
		public IEnumerable<Asset> EligibleAssets => assets.Where(AssetDigest.IsEditable);

		/// <summary>
		/// The assets that are not deleted.
		/// </summary>
		public IEnumerable<Asset> OwnedAssets => assets.Where(a => !a.IsDeleted);
	}

	/// <summary>
	/// One entry of the terminology: the term a keyword stands for, and the keyword it maps to.
	/// </summary>
	public class TermMapEntry
	{
		public int TermID;
		public string MappedKeyword;

		/// <summary>
		/// Keywords the keyword service mapped to a term (aliases), by keyword; an alias counts
		/// while the catalogue holds its term.
		/// </summary>
		static readonly ConcurrentDictionary<string, int> Aliases = new ConcurrentDictionary<string, int>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// The terminology built while caching is on (IThread._ti.TurnCaching).
		/// </summary>
		internal static Dictionary<string, TermMapEntry> Cached;

		/// <summary>
		/// The catalogue's terms by their texts, the service's aliases, and the tags that map to a
		/// term (their entry maps to the term's text), compared without case.
		/// </summary>
		public static Dictionary<string, TermMapEntry> Terminology()
		{
			if (IThread._ti.Caching && Cached != null)
				return Cached;
			var map = new Dictionary<string, TermMapEntry>(StringComparer.OrdinalIgnoreCase);
			foreach (Term term in (IEnumerable<Term>)App.CUR?.Terms ?? Enumerable.Empty<Term>())
				foreach (string text in new[] { term.EnglishText, term.LocalText })
					if (!string.IsNullOrEmpty(text))
						map.TryAdd(text, new TermMapEntry { TermID = term.ID });
			foreach (var alias in Aliases.Where(a => App.CUR?.Terms?[a.Value] != null))
				map.TryAdd(alias.Key, new TermMapEntry { TermID = alias.Value });
			foreach (var tag in TagMaps())
				map.TryAdd(tag.Key, new TermMapEntry { TermID = tag.Value });
			Cached = IThread._ti.Caching ? map : null;
			return map;
		}

		/// <summary>
		/// The catalogue's tags that refer to a term: the tag's text and its first term.
		/// </summary>
		public static Dictionary<string, int> TagMaps()
		{
			var map = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
			foreach (Tag tag in (IEnumerable<Tag>)App.CUR?.Tags ?? Enumerable.Empty<Tag>())
				if (!string.IsNullOrEmpty(tag.Text) && tag.TermIDs.FirstOrDefault() is int id && id != 0)
					map.TryAdd(tag.Text, id);
			return map;
		}

		/// <summary>
		/// Keeps what the keyword service answered for a keyword: its terms join the catalogue, and
		/// the keyword stands for the first of them.
		/// </summary>
		public static void Learn(string keyword, IEnumerable<ESP_SubmissionTerm> terms)
		{
			foreach (ESP_SubmissionTerm found in terms ?? Enumerable.Empty<ESP_SubmissionTerm>())
			{
				if (found.TermID == 0)
					continue;
				App.CUR.Terms.Learn(found);
				Aliases.TryAdd(keyword, found.TermID);
			}
		}
	}

	/// <summary>
	/// The texts of the terms the suggestion service answered, by term ID.
	/// </summary>
	public static class SuggestionTexts
	{
		static readonly ConcurrentDictionary<int, ESP_KeywordSuggestion> Known = new ConcurrentDictionary<int, ESP_KeywordSuggestion>();

		/// <summary>
		/// Keeps the answered terms.
		/// </summary>
		public static void Keep(IEnumerable<ESP_KeywordSuggestion> suggestions)
		{
			foreach (ESP_KeywordSuggestion suggestion in suggestions ?? Enumerable.Empty<ESP_KeywordSuggestion>())
				if (suggestion.TermID != 0 && !string.IsNullOrEmpty(suggestion.term))
					Known[suggestion.TermID] = suggestion;
		}

		/// <summary>
		/// The texts of the term IDs: the catalogue's, else the service's.
		/// </summary>
		public static IEnumerable<string> Of(IEnumerable<int> termIDs) =>
			termIDs.Select(id => App.CUR?.Terms?[id]?.Text ?? (Known.TryGetValue(id, out var s) ? s.term : null)).Where(t => !string.IsNullOrEmpty(t));

		/// <summary>
		/// A suggested term chosen by its text joins the catalogue.
		/// </summary>
		public static void Learn(string text)
		{
			foreach (ESP_KeywordSuggestion suggestion in Known.Values.Where(k => CanonEquiv.IsEqual(k.term, text)))
				App.CUR?.Terms?.Learn(new ESP_SubmissionTerm { term_id = suggestion.term_id, term = suggestion.term });
		}
	}

	public partial class Terms
	{
		/// <summary>
		/// Adds a term the service answered, unless the catalogue holds it already.
		/// </summary>
		public Term Learn(ESP_SubmissionTerm found)
		{
			if (this[found.TermID] is Term known)
				return known;
			var term = new Term(found);
			((IPersistableCollection<Term>)this).Add(term);
			return term;
		}
	}

	public partial class Term
	{
		/// <summary>
		/// The term's English text, and the local one when it differs.
		/// </summary>
		public IEnumerable<string> Texts => new[] { EnglishText, LocalText }.Where(t => !string.IsNullOrEmpty(t)).Distinct();
	}

	public partial class Tag
	{
		/// <summary>
		/// The terms the tag refers to, English first.
		/// </summary>
		public IEnumerable<int> TermIDs => (_this.EnglishTermRefs ?? Enumerable.Empty<int>()).Concat(_this.LocalTermRefs ?? Enumerable.Empty<int>());
	}

	/// <summary>
	/// A change of keywords and terms on a list of assets: the change is made on a copy of each
	/// asset's keywords and terms, and what differs goes through the undo history.
	/// </summary>
	public class ListChoice
	{
		public readonly List<Asset> Assets;
		public readonly Action<Item> Change;

		ListChoice(IEnumerable<Asset> assets, Action<Item> change)
		{
			Assets = (assets ?? Enumerable.Empty<Asset>()).Where(AssetDigest.IsEditable).Distinct().ToList();
			Change = change;
		}

		/// <summary>
		/// A change of the given assets.
		/// </summary>
		public static ListChoice Create(IEnumerable<Asset> assets, Action<Item> change, object owner = null) => new ListChoice(assets, change);

		/// <summary>
		/// A change that adds to the given assets.
		/// </summary>
		public static ListChoice CreateAdd(IEnumerable<Asset> assets, Action<Item> change, object owner = null) => new ListChoice(assets, change);

		/// <summary>
		/// The undo entries of the change: one for each group of assets changed alike.
		/// </summary>
		public List<UndoEntry> Entries()
		{
			var items = Assets.Select(a => { var item = new Item(a); Change?.Invoke(item); return item; }).Where(i => i.Changed).ToList();
			return items.GroupBy(i => i.DiffKey).Select(g =>
			{
				Item first = g.First();
				return (UndoEntry)new UndoAssetTagTerms(g.Select(i => i.Asset).ToList(), first.AddedKeywords, first.RemovedKeywords, first.AddedTermIDs, first.RemovedTermIDs) { UpdateStatus = true };
			}).ToList();
		}

		/// <summary>
		/// One asset's keywords and terms while a change is made to them.
		/// </summary>
		public class Item
		{
			public readonly Asset Asset;
			readonly string[] origKeywords;
			readonly int[] origTermIDs;
			readonly List<string> keywords;
			readonly List<int> termIDs;

			public Item(Asset asset)
			{
				Asset = asset;
				origKeywords = asset.KeywordList;
				origTermIDs = asset.TermIDs;
				keywords = origKeywords.ToList();
				termIDs = origTermIDs.ToList();
			}

			public IEnumerable<string> Keywords => keywords;
			public IEnumerable<int> TermIDs => termIDs;

			/// <summary>
			/// True when the keyword is the text of one of the asset's terms.
			/// </summary>
			public bool IsTermKeyword(string keyword) =>
				termIDs.Any(id => App.CUR.Terms?[id]?.Texts.Contains(keyword, StringComparer.OrdinalIgnoreCase) == true);

			public void AddKeyword(string keyword)
			{
				if (!keywords.Contains(keyword, StringComparer.OrdinalIgnoreCase))
					keywords.Add(keyword);
			}

			public void RemoveKeyword(string keyword) => keywords.RemoveAll(k => CanonEquiv.IsEqual(k, keyword));

			/// <summary>
			/// Adds a term: its ID, and its text as a keyword.
			/// </summary>
			public void AddKey(int termID)
			{
				if (!termIDs.Contains(termID))
					termIDs.Add(termID);
				if (App.CUR.Terms?[termID]?.Text is string text && text.Length > 0)
					AddKeyword(text);
			}

			/// <summary>
			/// Takes a term off: its ID and its texts.
			/// </summary>
			public void RemoveKey(int termID)
			{
				termIDs.Remove(termID);
				foreach (string text in App.CUR.Terms?[termID]?.Texts ?? Enumerable.Empty<string>())
					RemoveKeyword(text);
			}

			public List<string> AddedKeywords => keywords.Where(k => !origKeywords.Contains(k, StringComparer.OrdinalIgnoreCase)).ToList();
			public List<string> RemovedKeywords => origKeywords.Where(k => !keywords.Contains(k, StringComparer.OrdinalIgnoreCase)).ToList();
			public List<int> AddedTermIDs => termIDs.Except(origTermIDs).ToList();
			public List<int> RemovedTermIDs => origTermIDs.Except(termIDs).ToList();

			/// <summary>
			/// Takes the terms added last off while the asset has more keywords than max.
			/// </summary>
			public void CapTerms(int max)
			{
				while (keywords.Count > max && termIDs.Count > 0)
				{
					int last = termIDs[termIDs.Count - 1];
					RemoveKey(last);
					termIDs.Remove(last);
				}
			}

			public bool Changed => AddedKeywords.Count + RemovedKeywords.Count + AddedTermIDs.Count + RemovedTermIDs.Count > 0;

			/// <summary>
			/// The change as text, the same for assets changed alike.
			/// </summary>
			public string DiffKey => string.Join("\u0001", string.Join(",", AddedKeywords), string.Join(",", RemovedKeywords),
				string.Join(",", AddedTermIDs), string.Join(",", RemovedTermIDs));
		}
	}

	public static class KeywordPaneExtensions
	{
		/// <summary>
		/// Makes a keyword change through the undo history, then shows the pane that asked again.
		/// </summary>
		public static void ExecuteListChoiceChange(this Session session, ListChoice choice, object sender)
		{
			foreach (UndoEntry entry in choice.Entries())
				UndoHandler.Default.PushAndDo(entry);
			(sender as AssetsKeywordPaneVM)?.Refresh();
		}

		/// <summary>
		/// True when the session may show suggestions of the type from the service: the user is
		/// signed in to it.
		/// </summary>
		public static bool HasPermitForKeywordSuggestionType(this Session session, string service, KeywordSuggestionType type) =>
			service == "ESP" && ESPAuth.Default.IsLoggedIn;

		/// <summary>
		/// True when no element passes.
		/// </summary>
		public static bool None<T>(this IEnumerable<T> source, Func<T, bool> predicate) => !source.Any(predicate);

		/// <summary>
		/// Drops the suggestions the box offers.
		/// </summary>
		public static void ClearSuggestion(this ITextBoxVM box) => box.Items = new List<string>();

		extension(IFieldStatusVM status)
		{
			/// <summary>
			/// The status's text.
			/// </summary>
			public string Caption { set => status.Text = value; }

			/// <summary>
			/// Shows the status as an error (Negative) or not.
			/// </summary>
			public void SetStatus(StatusLevel level) => status.RevealError = level == StatusLevel.Negative;
		}

		extension(AssetDigest digest)
		{
			/// <summary>
			/// The token of the digest's data: the one given, else a new one.
			/// </summary>
			public Guid RegisterDataChange(Guid? token) => token ?? Guid.NewGuid();

			/// <summary>
			/// The digest's assets, editable ones first.
			/// </summary>
			public List<Asset> AllAssets => digest.EditableAssets.Concat(digest.IgnoredAssets).ToList();

			/// <summary>
			/// The digest's keywords that stand for a term of its assets or of the catalogue, with
			/// the term's ID.
			/// </summary>
			public Dictionary<string, int> TermIDByKeyword
			{
				get
				{
					var map = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
					var assetTerms = digest.AllAssets.SelectMany(a => a.TermIDs).Distinct().Select(id => App.CUR.Terms?[id]).Where(t => t != null);
					foreach (Term term in assetTerms)
						foreach (string text in term.Texts)
							map.TryAdd(text, term.ID);
					var catalogue = TermMapEntry.Terminology();
					foreach (string keyword in digest.Keywords)
						if (!map.ContainsKey(keyword) && catalogue.TryGetValue(keyword, out TermMapEntry tme) && App.CUR.Terms?[tme.TermID] != null)
							map[keyword] = tme.TermID;
					return digest.Keywords.Where(map.ContainsKey).ToDictionary(k => k, k => map[k], StringComparer.OrdinalIgnoreCase);
				}
			}

			/// <summary>
			/// The digest's keywords in lower case, with how many assets carry each.
			/// </summary>
			public Dictionary<string, int> KeywordIDs =>
				digest.Keywords.ValuesAndCounts.GroupBy(p => CanonEquiv.loCase(p.Key)).ToDictionary(g => g.Key, g => g.Sum(p => p.Value));

			/// <summary>
			/// How many of the digest's keywords are terms.
			/// </summary>
			public int TermCount => digest.TermIDByKeyword.Count;
		}
	}

	/// <summary>
	/// The level a status shows.
	/// </summary>
	public enum StatusLevel { OK, Negative }

	/// <summary>
	/// Keyword comparison: keywords are the same whatever their case and outer spaces.
	/// </summary>
	public static class CanonEquiv
	{
		public static bool IsEqual(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

		public static string loCase(string keyword) => keyword?.Trim().ToLowerInvariant();
	}

	public partial class DigestMulti<T> : IOrderedEnumerable<T>
	{
		/// <summary>
		/// The values, most frequent first.
		/// </summary>
		public IEnumerator<T> GetEnumerator() => ValuesAndCounts.Select(p => p.Key).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public IOrderedEnumerable<T> CreateOrderedEnumerable<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer, bool descending) =>
			descending ? Enumerable.OrderByDescending(this, keySelector, comparer) : Enumerable.OrderBy(this, keySelector, comparer);
	}

	public abstract partial class FlowPanelVM<T>
	{
		/// <summary>
		/// Makes the item that shows a key; a plain item when not set.
		/// </summary>
		public Func<T, FlowPanelItemVM<T>> NewItem { get; set; }

		/// <summary>
		/// The pane the items answer to when chosen.
		/// </summary>
		public IKeywordsController Controller { get; set; }

		public bool HasItems => Items.Count > 0;

		/// <summary>
		/// The panel's items, in display order.
		/// </summary>
		public List<FlowPanelItemVM<T>> ItemVMs => Items.ToList();

		/// <summary>
		/// Adds a box for the key at the end, unless one shows it.
		/// </summary>
		public void AddItem(T key)
		{
			if (key == null || Map.ContainsKey(key))
				return;
			FlowPanelItemVM<T> item = NewItem?.Invoke(key) ?? new FlowPanelItem<T>();
			item.Key = key;
			item.Controller = Controller;
			Items.Add(item);
			Map[key] = item;
			DoAdd(item);
			DoShow(item);
		}

		/// <summary>
		/// Shows an item the panel has added; a panel without views shows it as it is.
		/// </summary>
		protected virtual void DoShow(FlowPanelItemVM<T> item) { }

		/// <summary>
		/// Removes the key's box, if any.
		/// </summary>
		public void RemoveItem(T key)
		{
			if (key == null || !Map.Remove(key, out FlowPanelItemVM<T> item))
				return;
			Items.Remove(item);
			DoRemove(item);
		}

		public void RemoveList(IEnumerable<T> keys)
		{
			foreach (T key in keys.ToList())
				RemoveItem(key);
		}

		/// <summary>
		/// The item showing the key, or null.
		/// </summary>
		public FlowPanelItemVM<T> ItemOf(T key) => key != null && Map.TryGetValue(key, out var item) ? item : null;

		/// <summary>
		/// Shows the first boxes; a panel without a scroll view has nothing to scroll.
		/// </summary>
		public virtual void ScrollToTop() { }
	}

	/// <summary>
	/// A box of a flow panel that shows its key and nothing else.
	/// </summary>
	public class FlowPanelItem<T> : FlowPanelItemVM<T>
	{
		public override FlowPanelItemType Type => default;
		public override void Init() { }
	}

	/// <summary>
	/// A flow panel held in memory: its items are its boxes.
	/// </summary>
	public class FlowPanelListVM<T> : FlowPanelVM<T>
	{
		public bool IsEnabled = true;
		public bool IsVisible = true;

		protected override void DoClear() { }
		protected override void DoAdd(FlowPanelItemVM<T> item) => item.ScrollPanel = this;
		protected override void DoInsert(int index, FlowPanelItemVM<T> item) => item.ScrollPanel = this;
		protected override void DoRemove(FlowPanelItemVM<T> item) => item.ScrollPanel = null;
		public override bool Enabled { set => IsEnabled = value; }
		public override bool Visible { set => IsVisible = value; }
		public override string BackgroundColor { set { } }
	}

	/// <summary>
	/// Work the keyword pane queues for the main thread.
	/// </summary>
	public static class IThread
	{
		public static readonly WorkQueue _ti = new WorkQueue();
	}

	/// <summary>
	/// Runs work on the main thread after the current pass, and switches the terminology cache.
	/// </summary>
	public class WorkQueue
	{
		int caching;

		public int CacheEnter => 1;
		public int CacheLeave => -1;

		/// <summary>
		/// True while a caching scope is open: the terminology is built once for it.
		/// </summary>
		public bool Caching => caching > 0;

		public void Add(Action action) => Env.Platform.InvokeOnMainThread(action);

		/// <summary>
		/// Same as Add: the panels here lay out nothing, so there is no layout to hold back.
		/// </summary>
		public void AddSuspended(Action action) => Add(action);

		/// <summary>
		/// Opens (CacheEnter) or closes (CacheLeave) a caching scope.
		/// </summary>
		public void TurnCaching(int change)
		{
			if (caching == 0 && change > 0)
				TermMapEntry.Cached = null;
			caching = Math.Max(0, caching + change);
		}
	}

	public static class IThreadEx
	{
		/// <summary>
		/// Runs the action on the main thread without waiting for it.
		/// </summary>
		public static void UIAndForget(Action action) => Env.Platform.InvokeOnMainThread(action);
	}

	/// <summary>
	/// Where the keyword pane's suggestions come from.
	/// </summary>
	public interface IKeywordSuggestionSource
	{
		SuggestionFeed Textual { get; }
		SuggestionFeed Visual { get; }
		SuggestionFeed Color { get; }

		/// <summary>
		/// The contributor service's suggestion macros.
		/// </summary>
		static IKeywordSuggestionSource DefaultSource { get; } = new ServiceSuggestionSource();
	}

	/// <summary>
	/// The contributor service's textual, visual and colour suggestions.
	/// </summary>
	public class ServiceSuggestionSource : IKeywordSuggestionSource
	{
		public SuggestionFeed Textual { get; } = new SuggestionFeed(() => Macros.GetTextualSuggestions);
		public SuggestionFeed Visual { get; } = new SuggestionFeed(() => Macros.GetVisualSuggestions);
		public SuggestionFeed Color { get; } = new SuggestionFeed(() => Macros.GetColorSuggestions);
	}

	/// <summary>
	/// Asks a suggestion macro for a phrase and tells when it starts (true) and ends (false).
	/// </summary>
	public class SuggestionFeed
	{
		readonly Func<Macro_GetKeywordSuggestions> macro;

		public event Action<bool> StatusChanged;

		public SuggestionFeed(Func<Macro_GetKeywordSuggestions> macro) { this.macro = macro; }

		/// <summary>
		/// What one pane asked for last and the answer it got: a later request (or one with no phrase)
		/// drops an earlier one's answer. The macro holds only the answer of whoever asked last.
		/// </summary>
		class Asking
		{
			public volatile string Latest;
			public string AnsweredPhrase;
			public int[] Answered = Array.Empty<int>();
		}
		readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, Asking> askers = new System.Runtime.CompilerServices.ConditionalWeakTable<object, Asking>();

		/// <summary>
		/// The term IDs suggested for the phrase the pane asked for last; empty until they are there.
		/// </summary>
		public int[] SuggestedTo(object asker)
		{
			Asking asking = askers.GetOrCreateValue(asker);
			return asking.AnsweredPhrase == asking.Latest ? asking.Answered : Array.Empty<int>();
		}

		/// <summary>
		/// The panes take turns at the macro, each until its phrase's run is over, so that one's
		/// request does not clear another's answer before it is read.
		/// </summary>
		readonly System.Threading.SemaphoreSlim turn = new System.Threading.SemaphoreSlim(1, 1);

		/// <summary>
		/// Asks for suggestions for the phrase for a pane; StatusChanged(false) follows when they are
		/// there, or when its run failed (no suggestions). The macro parks a phrase asked for while
		/// another is under way, so it is asked again until answered.
		/// </summary>
		public void Request(string phrase, object asker)
		{
			Asking asking = askers.GetOrCreateValue(asker);
			asking.Latest = phrase;
			Macro_GetKeywordSuggestions m = macro();
			if (m == null || string.IsNullOrWhiteSpace(phrase))
				return;
			Client.Instance.Sending(phrase);
			StatusChanged?.Invoke(true);
			Task.Run(async () =>
			{
				TermRefs terms = null;
				await turn.WaitAsync();
				try
				{
					for (int i = 0; i < 300 && asking.Latest == phrase && (terms = m.SuggestionsFor(phrase)) == null; i++)
					{
						m.RequestIfNeeded(phrase);
						await Task.Delay(100);
					}
				}
				finally { turn.Release(); }
				if (asking.Latest != phrase)
					return;
				int[] answer = terms?.ToArray ?? Array.Empty<int>();
				Client.Instance.Answered(answer);
				Env.Platform.InvokeOnMainThread(() => { (asking.AnsweredPhrase, asking.Answered) = (phrase, answer); StatusChanged?.Invoke(false); });
			});
		}
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// The asset editor's keyword boxes as the shared boxes see their parents.
	/// </summary>
	public static class VM_Asset_Editor
	{
		/// <summary>
		/// A tag's box that holds the tag's terms; boxes placed in it take their terms and hub from it.
		/// </summary>
		public class TagsBoxVM : Shared.TagsBoxVM, FlowPanelVM
		{
			public TermRefs TermRefs = new TermRefs();
			public MessageHub MessageHub = DM.MessageHub;

			public override void Init() { }

			/// <summary>
			/// Takes a box's terms off this tag's.
			/// </summary>
			public void RemoveTagBoxForTags(TagsBoxVM box)
			{
				foreach (int termID in box?.TermRefs?.ToArray ?? Array.Empty<int>())
					TermRefs.Remove(termID);
			}
		}

		/// <summary>
		/// The suggestion boxes' parent: the suggestions the user kept for each edited object
		/// (by its path), toggled by alt-click.
		/// </summary>
		public class SuggestionsBoxVM : Shared.SuggestionsBoxVM
		{
			readonly Dictionary<string, KeywordSuggestionData> byPath = new Dictionary<string, KeywordSuggestionData>();

			/// <summary>
			/// The path of the object the boxes show.
			/// </summary>
			public string Path = "";

			public KeywordSuggestionData this[string path] => byPath.TryGetValue(path ?? "", out var data) ? data : byPath[path ?? ""] = new KeywordSuggestionData();

			/// <summary>
			/// Raised when the boxes are to be shown again.
			/// </summary>
			public event Action UpdateUI;

			public void OnUpdateUI() => UpdateUI?.Invoke();
		}
	}

	/// <summary>
	/// A panel of tag boxes: a box's remove button takes its terms off the panel's.
	/// </summary>
	public interface FlowPanelVM
	{
		void RemoveTagBoxForTags(VM_Asset_Editor.TagsBoxVM box);
	}

	/// <summary>
	/// The panel of the tags of many assets.
	/// </summary>
	public class MultiTagsBoxVM : EldaTro.Shared.FlowPanelVM
	{
		readonly List<VM_Asset_Editor.TagsBoxVM> boxes = new List<VM_Asset_Editor.TagsBoxVM>();
		VM_Asset_Editor.TagsBoxVM removed;

		public void Add(VM_Asset_Editor.TagsBoxVM box) => boxes.Add(box);

		public IReadOnlyList<VM_Asset_Editor.TagsBoxVM> Boxes => boxes;

		/// <summary>
		/// Notes the box whose remove button was clicked.
		/// </summary>
		public void RemoveTagBoxForTags(VM_Asset_Editor.TagsBoxVM box) => removed = box;

		/// <summary>
		/// Removes the box noted.
		/// </summary>
		public void RemoveTagBoxForTags()
		{
			if (removed != null)
				boxes.Remove(removed);
			removed = null;
		}

		/// <summary>
		/// The view model of the panel's items: the terms they share and the hub their clicks go to.
		/// </summary>
		public class FlowPanelVM
		{
			public TermRefs TermRefs = new TermRefs();
			public MessageHub MessageHub = DM.MessageHub;
		}
	}

	/// <summary>
	/// The parent of suggestion boxes: the pane whose macro they show.
	/// </summary>
	public class SuggestionsBoxVM
	{
		public KeywordSuggestionsPane SuggestionsPane = new KeywordSuggestionsPane();

		/// <summary>
		/// Drops the suggestions a box shows.
		/// </summary>
		public virtual void RemoveAllActual(SuggestBoxVM box) => SuggestionsPane.Macro?.ClearSuggestions();
	}

	/// <summary>
	/// The suggestion macro a pane shows.
	/// </summary>
	public class KeywordSuggestionsPane
	{
		public Macro_GetKeywordSuggestions Macro;

		public bool SuggestionsMacroNotNull(out Macro_GetKeywordSuggestions macro)
		{
			macro = Macro;
			return macro != null;
		}
	}

	/// <summary>
	/// Suggested terms by kind.
	/// </summary>
	public class KeywordSuggestionData
	{
		public SuggestionList RealSuggestions = new SuggestionList();
		public SuggestionList ColorAssistSuggestions = new SuggestionList();
		public SuggestionList Suggestions = new SuggestionList();
		public SuggestionList MoreSuggestions = new SuggestionList();
	}

	/// <summary>
	/// Term IDs of suggestions.
	/// </summary>
	public class SuggestionList : List<int>
	{
		public IEnumerable<int> AllTermIDs() => this;

		/// <summary>
		/// Adds the term, or takes it off when present.
		/// </summary>
		public void Toggle(int termID)
		{
			if (!Remove(termID))
				Add(termID);
		}
	}

	/// <summary>
	/// Delivers new-term events (a term clicked in a box) to the keyword pane.
	/// </summary>
	public class MessageHub
	{
		public event Action<NewTermEvent> NewTerm;

		public NewTermEvent Publish(NewTermEvent e)
		{
			NewTerm?.Invoke(e);
			return e;
		}

		/// <summary>
		/// A term to come off the selected assets (a tags box's delete button).
		/// </summary>
		public event Action<Term> TermRemoved;

		public void PublishRemoved(Term term) => TermRemoved?.Invoke(term);
	}

	/// <summary>
	/// A term chosen in a tag or suggestion box, for the object at a path; ctrl adds it to every
	/// selected asset.
	/// </summary>
	public class NewTermEvent
	{
		public enum AttachedEventType { KeywordTag, KeywordSuggestionClicked }

		public readonly int TermID;
		public readonly AttachedEventType Type;
		public readonly string Path;
		public readonly object Target;
		public readonly bool CtrlKey;

		/// <summary>
		/// Set by the handler when the boxes must be shown again.
		/// </summary>
		public bool UIUpdateRequired;

		public NewTermEvent(int termID, AttachedEventType type, string path, object target, bool ctrlKey)
		{
			TermID = termID;
			Type = type;
			Path = path;
			Target = target;
			CtrlKey = ctrlKey;
		}
	}

	public partial class TermRefs
	{
		/// <summary>
		/// The owner of the references.
		/// </summary>
		public Guid ID { get; set; }

		/// <summary>
		/// The references themselves.
		/// </summary>
		public TermRefs Terms => this;
	}

	public static class DMKeywordExtensions
	{
		static readonly MessageHub Hub = new MessageHub();
		static object lastObject;

		/// <summary>
		/// Colour names of the suggestion boxes' titles, by their Rsc_ number.
		/// </summary>
		public static readonly string[] TitleColors = { "dimgray", "purple", "goldenrod", "steelblue", "mediumseagreen", "firebrick" };

		extension(DM)
		{
			public static int Rsc_DimgrayX => 0;
			public static int Rsc_PurpleX => 1;
			public static int Rsc_GoldenrodX => 2;
			public static int Rsc_SteelBlueX => 3;
			public static int Rsc_MediumSeaGreenX => 4;
			public static int Rsc_FireBrickX => 5;

			/// <summary>
			/// The hub of the keyword boxes' events.
			/// </summary>
			public static MessageHub MessageHub => Hub;

			/// <summary>
			/// The object the keyword pane shows last: its first asset.
			/// </summary>
			public static object LastObject { get => lastObject; set => lastObject = value; }

			/// <summary>
			/// The path of an object: an asset's ID, else its text.
			/// </summary>
			public static string Path(object target) => target is Asset asset ? asset.ID.ToString() : target?.ToString() ?? "";

			/// <summary>
			/// Stops in the debugger when one is attached.
			/// </summary>
			public static void Break()
			{
				if (System.Diagnostics.Debugger.IsAttached)
					System.Diagnostics.Debugger.Break();
			}

			/// <summary>
			/// The text stored under key: the default text given.
			/// </summary>
			public static string Localize(string defaultText, string key) => Rsc.GetString(key, defaultText);
		}

		extension(Macro_GetKeywordSuggestions macro)
		{
			/// <summary>
			/// The macro's suggestions: those of its last phrase.
			/// </summary>
			public KeywordSuggestionData KeywordSuggestionData
			{
				get
				{
					var data = new KeywordSuggestionData();
					data.Suggestions.AddRange(macro.SuggestedTermRefs?.ToArray ?? Array.Empty<int>());
					return data;
				}
			}
		}
	}
}
