using System;
using System.Collections.Generic;
using System.Linq;

using AppKit;
using CoreGraphics;
using Foundation;
using ColorMine.ColorSpaces;

using EldaTro.Shared;

namespace EldaTro
{
	/// <summary>
	/// The flow-panel half of the Mac suggestion box (SuggestBoxVM.cs): its place in its
	/// ScrollPanelVM, the term it shows and the state its view keeps between refreshes.
	/// </summary>
	public partial class SuggestBoxVM
	{
		ScrollPanelVM<string> IFlowItem<string>.Parent { get => _parent; set => Parent = value; }
		float IFlowItem<string>.LabelHeight => LabelHeight;

		/// <summary>
		/// Position and width the panel gives the box, and the gap above it.
		/// </summary>
		public nfloat X { get; set; }
		public nfloat Y { get; set; }
		public float Width { get; set; }
		public float PreGap { set { } }
		/// <summary>
		/// The box holds no control to enable: its terms are labels.
		/// </summary>
		public bool Enabled { set { } }

		/// <summary>
		/// The box sorts by the suggestion it shows.
		/// </summary>
		public string SortValue => Key;

		public override object Control => View;

		/// <summary>
		/// Which views the last refresh built (progress, server error, suggestions), so later
		/// refreshes do not build them again; reset by a new phrase or query.
		/// </summary>
		bool _hasProgress, _hasServerError, _hasSuggestions;
		bool _resizeProgress, _resizeServerError, _resizeSuggestions, _resizeSuggestionItems;
		float _lastHeight, _suggestionHeight;
		DateTime _getTime;

		/// <summary>
		/// The phrase the views were built for.
		/// </summary>
		protected string PreviousPhrase;

		/// <summary>
		/// The view the last state view replaces.
		/// </summary>
		protected NSView PrevView;

		/// <summary>
		/// The catalogue's term the box's suggestion names; -1 when it names none.
		/// </summary>
		public int TermID => SuggestionClient.TermIDOf(Key);
		int _termID => TermID;
		protected Term Term => TermsUI.ByID(TermID);

		/// <summary>
		/// The suggestions of the last query, and what it found.
		/// </summary>
		protected List<SuggestionClient.Suggestion> Suggestions => Client.Instance.Suggestions;
		protected SuggestionClient.QueryResults Results => Client.Instance.Results;

		/// <summary>
		/// The term the pointer is over (-1: none).
		/// </summary>
		public int HoveredTermID { get; private set; } = -1;

		protected void OnHover(int termID = -1) => HoveredTermID = termID;

		/// <summary>
		/// The box's own term, paged onto, goes to the selected assets as a clicked suggestion does.
		/// </summary>
		internal void ChooseTerm() => OnItemClicked(TermID, false, false);

		public override void Init() { }

		/// <summary>
		/// Makes the box's view at itemY, as its state says.
		/// </summary>
		public NSView CreateView(nfloat itemY)
		{
			Y = itemY;
			// The state label and phrase exist before the first state view replaces them.
			Label ??= new NSTextField();
			Phrase ??= new NSTextField();
			Refresh();
			return View;
		}
	}

	/// <summary>
	/// The flow-panel half of the Mac tags box (TagsBoxVM.cs): its place in its ScrollPanelVM,
	/// the tag and term it shows and the state its view keeps between refreshes.
	/// </summary>
	public partial class TagsBoxVM
	{
		ScrollPanelVM<string> IFlowItem<string>.Parent { get => _parent; set => Parent = value; }
		float IFlowItem<string>.LabelHeight => LabelHeight;

		/// <summary>
		/// Position and width the panel gives the box, and the gap above it.
		/// </summary>
		public nfloat X { get; set; }
		public nfloat Y { get; set; }
		public float Width { get; set; }
		public float PreGap { set { } }
		public bool Enabled { set { if (LabelButton != null) LabelButton.Enabled = value; } }

		/// <summary>
		/// Which views the last refresh built (progress, server error, term references).
		/// </summary>
		bool _hasProgress, _hasServerError, _hasTermReferences;
		bool _resizeProgress, _resizeServerError, _resizeTermRefs;

		/// <summary>
		/// The view the last state view replaces.
		/// </summary>
		protected NSView PrevView;

		/// <summary>
		/// The tooltip of the box's term rows.
		/// </summary>
		protected string _Tooltip;

		/// <summary>
		/// The term the box's tag maps to in the catalogue, and the tag's own ID (the same term);
		/// -1 for a tag that maps to none.
		/// </summary>
		public int LabelID => SuggestionClient.TermIDOf(Key);
		public int TermID => LabelID;
		protected Term Term => TermsUI.ByID(TermID);
		protected string TermTitle => Term.Title ?? Key;

		/// <summary>
		/// The box's tag.
		/// </summary>
		protected string Title => Key ?? "";

		/// <summary>
		/// The tag and the catalogue's assets that carry its term.
		/// </summary>
		protected TagLabel Label => new TagLabel(Key, TermID);

		/// <summary>
		/// True when more than one asset carries the tag's term.
		/// </summary>
		protected bool IsPlural => TermID != -1 && Label.TermRefs.TermTags[TermID].Count > 1;

		/// <summary>
		/// What the last query found.
		/// </summary>
		protected SuggestionClient.QueryResults Results => Client.Instance.Results;

		/// <summary>
		/// The term the pointer is over (-1: none).
		/// </summary>
		public int HoveredTermID { get; private set; } = -1;

		protected void OnHover(int termID = -1) => HoveredTermID = termID;

		/// <summary>
		/// The label's click: the box's term goes to the selected assets.
		/// </summary>
		protected void Merge() => OnItemClicked(TermID, false, false, false);

		/// <summary>
		/// Shows the box again at its packed size.
		/// </summary>
		protected void Pack() => Refresh();

		/// <summary>
		/// The box's own term, paged onto, goes to the selected assets.
		/// </summary>
		internal void ChooseTerm() => Merge();

		public override void Init() { }

		/// <summary>
		/// Makes the box's view at itemY, as its state says.
		/// </summary>
		public NSView CreateView(nfloat itemY)
		{
			Y = itemY;
			View ??= new NSView(new CGRect(X, itemY, Width, 0));
			Refresh();
			return View;
		}
	}

	/// <summary>
	/// The keyword pane's boxes as the Mac boxes: each shows its keyword's view when it is made.
	/// </summary>
	public static class MacBoxPanels
	{
		/// <summary>
		/// The suggestion box of a keyword, its view made.
		/// </summary>
		public static SuggestBoxVM Shown(this SuggestBoxVM box, string keyword)
		{
			box.Key = keyword;
			box.CreateView(0);
			return box;
		}

		/// <summary>
		/// The panel whose boxes are tags boxes in the panel; a box's view is made when the panel
		/// adds it (CreateView).
		/// </summary>
		public static ScrollPanelVM<string> WithTagsBoxes(this ScrollPanelVM<string> panel)
		{
			panel.NewItem = key =>
			{
				return new TagsBoxVM { Parent = panel, Key = key };
			};
			return panel;
		}

		/// <summary>
		/// The panel whose boxes are multi-term boxes, one per term, in a document view that stacks
		/// them (as the panel's view file has it).
		/// </summary>
		public static ScrollPanelVM<Term> WithTermBoxes(this ScrollPanelVM<Term> panel)
		{
			panel.StackBoxes();
			panel.NewItem = key => new MultiTermBoxVM { Parent = panel, Key = key };
			return panel;
		}
	}

	/// <summary>
	/// A tag as the tags box labels it: the catalogue's assets that carry each term.
	/// </summary>
	public class TagLabel
	{
		public readonly TagTermRefs TermRefs = new TagTermRefs();

		public TagLabel(string tag, int termID)
		{
			var assets = (App.CUR?.Assets as IEnumerable<Asset> ?? Enumerable.Empty<Asset>())
				.Where(a => a.KeywordList.Contains(tag ?? "", StringComparer.OrdinalIgnoreCase)).ToList();
			TermRefs.TermTags[termID] = new TagTerm { Summaries = assets };
		}

		public class TagTermRefs
		{
			public readonly Dictionary<int, TagTerm> TermTags = new Dictionary<int, TagTerm>();
		}

		/// <summary>
		/// The assets ("summaries") that carry a term.
		/// </summary>
		public class TagTerm
		{
			public List<Asset> Summaries = new List<Asset>();
			public int Count => Summaries.Count;
		}
	}

	/// <summary>
	/// The terms the boxes show, and their colours.
	/// </summary>
	public static class TermsUI
	{
		/// <summary>
		/// The catalogue's term of that ID; a term that does not exist (ID -1) when it has none.
		/// </summary>
		public static Term ByID(int termID) => App.CUR?.Terms?[termID] ?? new Term { ID = -1 };

		public static TermColors ColorsUI { get; } = new TermColors();
	}

	/// <summary>
	/// A term's colour: its hue from its ID.
	/// </summary>
	public class TermColors
	{
		public NSColor this[int termID] => Styles.Colors.HSLUIString(termID).ToNSColor();

		/// <summary>
		/// The colour of the term of that ID.
		/// </summary>
		public KeyValuePair<int, NSColor> ElementAt(int termID) => new KeyValuePair<int, NSColor>(termID, this[termID]);
	}

	public partial class MetaState
	{
		/// <summary>
		/// The terms' colours.
		/// </summary>
		public TermsUIState TermsUI { get; } = new TermsUIState();

		public class TermsUIState
		{
			public TermColors Colors => EldaTro.TermsUI.ColorsUI;
		}
	}

	public static class MacBoxTermExtensions
	{
		extension(Term term)
		{
			/// <summary>
			/// True when the term is in the catalogue.
			/// </summary>
			public bool Exists => term != null && term.ID != -1 && App.CUR?.Terms?[term.ID] != null;

			/// <summary>
			/// Paging onto a box's own term: it goes to the selected assets.
			/// </summary>
			public void Related(SuggestBoxVM box) => box.ChooseTerm();
			public void RelatedTags(TagsBoxVM box) => box.ChooseTerm();
		}

		/// <summary>
		/// A tags box's delete button: the term comes off the selected assets (the keyword pane
		/// does it, through the undo history).
		/// </summary>
		public static void Remove(this Term term)
		{
			if (term.Exists)
				DM.MessageHub.PublishRemoved(term);
		}
	}

	/// <summary>
	/// Tag texts as the boxes compare them.
	/// </summary>
	public static class Metrics
	{
		/// <summary>
		/// The tags of a phrase: its comma-separated parts.
		/// </summary>
		public static IEnumerable<string> Tags(string phrase) => (phrase ?? "").Split(',').Select(t => t.Trim()).Where(t => t.Length > 0);

		/// <summary>
		/// A tag compared without case or outer spaces.
		/// </summary>
		public static string SafeTag(string tag) => (tag ?? "").Trim().ToLowerInvariant();

		/// <summary>
		/// Half the gap of a packed box, and a packed box's built height.
		/// </summary>
		public const float PackedSpacedLocalYHalf = 4;
		public const float PackedBuildH = 16;
	}

	public static class MacBoxViewExtensions
	{
		/// <summary>
		/// The view, made ready for the boxes' layout.
		/// </summary>
		public static T UI<T>(this T view) where T : NSView => view;

		/// <summary>
		/// The height the view needs at a width: its frame's.
		/// </summary>
		public static float PrefHeight(this NSView view, nfloat width) => (float)(view?.Frame.Height ?? 0);

		/// <summary>
		/// The height a text field needs for its text: one line per line of text.
		/// </summary>
		public static float OptimumHeight(this NSTextField field) =>
			(float)Math.Max(field.Frame.Height, (field.StringValue ?? "").Split('\n').Length * (Styles.UIStates.FontSize + 4));

		extension(NSView view)
		{
			/// <summary>
			/// The scroll view the view is in.
			/// </summary>
			public NSScrollView ScrollView => view.EnclosingScrollView;
		}
	}

	public partial class NSDMTextField
	{
		/// <summary>
		/// A label named by its identifier.
		/// </summary>
		public NSDMTextField(string identifier) : base() { Identifier = identifier; }

		/// <summary>
		/// A label of a width showing a title and a value: "title: value".
		/// </summary>
		public static NSDMTextField Label(nfloat width, string title, string value) => new NSDMTextField(new CGRect(0, 0, width, Styles.UIStates.ToolSize))
		{
			Editable = false, Bordered = false, Selectable = false,
			StringValue = string.IsNullOrEmpty(value) ? title : title + ": " + value,
		};

		/// <summary>
		/// The label's text, its opacity and its state (a box row's).
		/// </summary>
		public string Title { get => StringValue; set => StringValue = value ?? ""; }
		public nfloat Alpha { get => AlphaValue; set => AlphaValue = value; }
		public NSCellStateValue State { get; set; }
	}

	public partial class ScrollPanelVM<T>
	{
		/// <summary>
		/// Raised with a box's term ID when the pointer pages onto it, and when the panel is clicked.
		/// </summary>
		public event System.EventHandler DoPage;
		public event System.EventHandler Clicked;

		/// <summary>
		/// Pages onto the box of that term.
		/// </summary>
		public void PageTo(int termID) => DoPage?.Invoke(termID, EventArgs.Empty);

		public void Click() => Clicked?.Invoke(this, EventArgs.Empty);

		/// <summary>
		/// A box the panel adds gets its view, placed under the views of the boxes before it.
		/// </summary>
		protected override void DoShow(FlowPanelItemVM<T> item)
		{
			if (!(item is IFlowItem<T> box) || box.Control != null)
				return;
			var above = Items.TakeWhile(i => i != item).OfType<IFlowItem<T>>().Where(i => i.Control != null);
			box.CreateView(above.Sum(i => i.ViewHeight + MarginSize));
		}

		/// <summary>
		/// Gives the scroll view the document view the boxes stack in.
		/// </summary>
		public void StackBoxes()
		{
			if (!(ScrollView.DocumentView is MultiPanelVM<T>))
				ScrollView.DocumentView = new MultiPanelVM<T>();
		}

		/// <summary>
		/// The panel's title.
		/// </summary>
		public PanelTitle Title { get; } = new PanelTitle();
	}

	/// <summary>
	/// A panel's title label.
	/// </summary>
	public class PanelTitle
	{
		public readonly NSTextField _NSTextField = new NSTextField();

		public bool Editable { get => _NSTextField.Editable; set => _NSTextField.Editable = value; }
	}

	public partial class Layout
	{
		public nfloat OuterViewPadding = 8;
		public static nfloat TitleLineSpacing = 2;
	}

	public static partial class Styles
	{
		/// <summary>
		/// A view model's paddings and margins.
		/// </summary>
		public static class VM
		{
			public const float XPadding = 4, YPadding = 4, YMargin = 4, Start1 = 8;
		}

		public static partial class UIStates
		{
			public const float PanelWidth = 240, ToolSize = 20, ButtonSize = 16, SubTitleHeight = 16, SeparatorHeight = 1;
		}

		/// <summary>
		/// Colours the boxes keep: a term row's highlight by term ID, used once.
		/// </summary>
		public static class Static
		{
			public static readonly Dictionary<int, NSColor> TermOuterViewIDHighlightColors = new Dictionary<int, NSColor>();
			public const float MergeBorderWidth = 1;
		}

		public static class Fonts
		{
			public static NSFont UISansSerif(nfloat size) => NSFont.SystemFontOfSize(size);
		}

		public static partial class Colors
		{
			/// <summary>
			/// A term's colour: its hue from its ID, at the panels' saturation and lightness.
			/// </summary>
			public static Hsl HSLUIString(int termID) => new Hsl { H = ((termID * 47) % 360 + 360) % 360, S = 55, L = 55 };

			/// <summary>
			/// The lightness of a highlighted row.
			/// </summary>
			public const double HighlightLightness = 90;

			/// <summary>
			/// The text colour of a box's title: the term's colour, darker.
			/// </summary>
			public static Hsl BoxText(int termID) { var hsl = HSLUIString(termID); hsl.L = 30; return hsl; }
		}
	}

	public static class HslExtensions
	{
		public static NSColor ToNSColor(this Hsl hsl)
		{
			Rgb rgb = hsl.ToRgb();
			return NSColor.FromRgba((nfloat)(rgb.R / 255), (nfloat)(rgb.G / 255), (nfloat)(rgb.B / 255), 1);
		}
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// The last keyword-suggestion query the boxes show: its phrase, when it was asked, whether
	/// it was sent, its error and what it found.
	/// </summary>
	public class SuggestionClient
	{
		public string Phrase = "";
		public DateTime GetTime;
		public bool HasSentQuery = true;
		public string ErrorMessage = "";
		public List<Suggestion> Suggestions = new List<Suggestion>();
		public QueryResults Results = new QueryResults();

		/// <summary>
		/// The ID of the catalogue's term a keyword names (its text or a tag mapped to it), else -1.
		/// </summary>
		public static int TermIDOf(string keyword)
		{
			if (string.IsNullOrWhiteSpace(keyword) || App.CUR?.Terms == null)
				return -1;
			Term term = App.CUR.Terms.FirstOrDefault(t => t.Texts.Contains(keyword.Trim(), StringComparer.OrdinalIgnoreCase));
			return term?.ID ?? (TermMapEntry.TagMaps().TryGetValue(keyword.Trim(), out int id) ? id : -1);
		}

		/// <summary>
		/// A new phrase and the catalogue's keywords that match it, the first weighing most: the
		/// terms they name are the suggestions, with the tags that map to each.
		/// </summary>
		public void Asked(string phrase, IList<string> keywords)
		{
			lock (this)
			{
				Phrase = phrase ?? "";
				GetTime = DateTime.Now;
				HasSentQuery = true;
				ErrorMessage = "";
				Suggestions = new List<Suggestion>();
				Results = new QueryResults();
				AddTerms(keywords.Select(TermIDOf));
			}
		}

		/// <summary>
		/// The phrase went to the suggestion service; its answer is awaited.
		/// </summary>
		public void Sending(string phrase)
		{
			Phrase = phrase ?? "";
			GetTime = DateTime.Now;
			HasSentQuery = false;
		}

		/// <summary>
		/// The service's answer: its terms join the suggestions; error is its failure, if any.
		/// </summary>
		public void Answered(IEnumerable<int> termIDs, string error = "")
		{
			lock (this)
			{
				AddTerms(termIDs);
				ErrorMessage = error ?? "";
				HasSentQuery = true;
			}
		}

		void AddTerms(IEnumerable<int> termIDs)
		{
			var ids = termIDs.Where(id => id != -1 && !Results.Entities.Contains(id)).Distinct().ToList();
			var tagMaps = TermMapEntry.TagMaps();
			foreach (int id in ids)
			{
				Results.Entities.Add(id);
				Suggestions.Add(new Suggestion { ID = id, Weight = -Results.Entities.Count });
				Results.Tags[id] = tagMaps.Where(m => m.Value == id).Select(m => new TagRef { ID = id, Title = m.Key }).ToList();
			}
		}

		/// <summary>
		/// True when the phrase names the tag of that term.
		/// </summary>
		public bool MatchesTags(int termID) => Results.Tags.TryGetValue(termID, out var tags) &&
			tags.Any(t => EldaTro.Metrics.Tags(Phrase).Any(p => EldaTro.Metrics.SafeTag(p) == EldaTro.Metrics.SafeTag(t.Title)));

		/// <summary>
		/// A suggested term and its weight.
		/// </summary>
		public class Suggestion
		{
			public int ID;
			public double Weight;
		}

		/// <summary>
		/// The terms found, and the tags found for each term.
		/// </summary>
		public class QueryResults
		{
			public List<int> Entities = new List<int>();
			public TagsByTerm Tags = new TagsByTerm();
		}

		/// <summary>
		/// The tags found for each term; a term without any has none (an empty list).
		/// </summary>
		public class TagsByTerm : Dictionary<int, List<TagRef>>
		{
			public new List<TagRef> this[int termID]
			{
				get => TryGetValue(termID, out var tags) ? tags : new List<TagRef>();
				set => base[termID] = value;
			}
		}

		/// <summary>
		/// A tag text and the term it maps to.
		/// </summary>
		public class TagRef
		{
			public int ID;
			public string Title;
		}
	}

	/// <summary>
	/// The keyword-suggestion client the boxes read.
	/// </summary>
	public static class Client
	{
		public static SuggestionClient Instance { get; } = new SuggestionClient();
	}

	/// <summary>
	/// A split in a box's list at its term: terms ordered before it, and the separator posted
	/// after them.
	/// </summary>
	public class Separator
	{
		public enum Relationships { Before, Same, After }

		public int Left, Right, Last = -1, X = -1, Lasts = -1;

		/// <summary>
		/// Where the separator was posted, and in which box.
		/// </summary>
		public float PostedY = -1;
		public object PostedIn;

		public Separator(int termID) { Left = Right = termID; }

		public Relationships Relationship(int a, int b) => a < b ? Relationships.Before : a == b ? Relationships.Same : Relationships.After;

		public void UpdateLast(int termID) { Last = termID; Lasts = termID; }

		public void Post(float y, object box) { PostedY = y; PostedIn = box; X = Last; }

		/// <summary>
		/// A term weighs more the nearer it is to the split.
		/// </summary>
		public double Weight(int termID) => -Math.Abs(termID - Left);

		public int Order(int termID) => termID;
	}

	/// <summary>
	/// The catalogue's terms as the boxes look them up.
	/// </summary>
	public static class LogicalTerms
	{
		public static IEnumerable<Term> Terms => (IEnumerable<Term>)App.CUR?.Terms ?? Enumerable.Empty<Term>();
	}

	/// <summary>
	/// The labels of the keyword panels.
	/// </summary>
	public static class Labels
	{
		public static class Title
		{
			/// <summary>
			/// The term whose colour the panel title shows last (-1: none).
			/// </summary>
			public static int ColoredTermID { get; private set; } = -1;

			public static void Color(int termID) => ColoredTermID = termID;
		}
	}
}
