/*
 * Stores keyword terms and their on-disk form. A Term pairs an int ID with a TermFields record
 * holding English text, local text, category and popularity, and it reads its sales figures on
 * demand from the current app's aggregate. TermRefs is an ordered list of term IDs, saved with a
 * one-byte count. Terms is the in-memory ID-to-Term map, saved and loaded as one root record: a
 * count, then each term's record, and each Term's data is its ID followed by its TermFields. Every
 * writer has a reader that consumes the same fields in the same order, so the two must change
 * together.
 */
using SkiaSharp;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
  //
  // Term
  //
  public partial class Term : PersistableObject, IComparable<Term>
  {
    /// <summary>
    /// Holds every persisted value except ID. It is never null after construction, and
    /// UnpersistData replaces the whole object rather than updating it.
    /// </summary>
    protected TermFields _this;
    /// <summary>
    /// This is the key Terms uses in its dictionary. It is written ahead of the TermFields data,
    /// and UnpersistData reads it back in that position.
    /// </summary>
    public int ID;

    public const TermCategory DefaultCategory = TermCategory.Unknown;

    /// <summary>
    /// The term's sales, aggregated over the assets carrying it (Macros.AggregateTermSales).
    /// </summary>
    protected AssetsSaleAggregate Sales => App.CUR?.Sales?.TermSaleAggregate(ID);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Term()
    {
      // The fields object is created first because EnglishText, LocalText and the persistence
      // methods all go through it.
      _this = new TermFields();
      _this.Category = DefaultCategory;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Term(ESP_SubmissionTerm term)
    {
      // A term built from a submission starts with only ID and English text. LocalText stays null,
      // so Text and CompareTo fall back to EnglishText.
      _this = new TermFields();
      _this.Category = DefaultCategory;
      ID = term.TermID;
      EnglishText = term.term;
    }

    /// <summary>
    /// The 9 bytes count only the fixed-size pieces in the layout below (4+2+2+1). The text bytes
    /// vary from term to term and are not included.
    /// </summary>
    protected override int SuggestedRecordBufferSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        //
        // 4 bytes             int       id
        // 2 byte              len       English text length
        // n bytes             string    English text
        // 2 bytes             len       Local text length
        // n bytes             string    Local text
        // 1                   byte      popularity
        //
        return 4 + 2 + 2 + 1;
      }
    }

    public string EnglishText
    {
      get => _this.EnglishText;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _this.EnglishText = value;
      }
    }
    public string LocalText
    {
      get => _this.LocalText;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _this.LocalText = value;
      }
    }
    public byte Popularity
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }
    /// <summary>
    /// Each sales-backed getter fetches Sales again on every call. When App.CUR, its Sales or the
    /// term's aggregate is null, the numeric getters return 0 and LastDownloadedAt returns null.
    /// </summary>
    public int UseCount
    {
      //
      // How many times this term has been used in a metadata submission
      //
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => Sales?.UseCount ?? 0;
    }
    //
    // When was the last time this term added to a download
    //
    public DateTime? LastDownloadedAt
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => Sales?.LastDownloadedAt;
    }
    public int Downloads
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => Sales?.Downloads ?? 0;
    }
    public int ConnectTransactions
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => Sales?.ConnectTransactions ?? 0;
    }
    public int DownloadsUS
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public int DownloadsNonUS
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public int DownloadsPremium
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public int DownloadsSubscription
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public int DownloadsCredits
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public int DownloadsIStock
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public int DownloadsGetty
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public int DownloadsThinkStock
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public int DownloadsPhotosCom
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public int DownloadsPartnerPortal
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    //
    // Total of all the different types of royalties
    //
    public decimal Royalty
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => Sales?.GrossRoyalty ?? 0;
    }
    public decimal RoyaltyConnect
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    /// <summary>
    /// The US and non-US royalties come from separate fields of the same aggregate, RoyaltyUS from
    /// GrossRoyaltyUS and RoyaltyNonUS from GrossRoyaltyNonUS. Both fall back to 0 on their own
    /// when there is no sales data.
    /// </summary>
    public decimal RoyaltyUS
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => Sales?.GrossRoyaltyUS ?? 0;
    }
    public decimal RoyaltyNonUS
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => Sales?.GrossRoyaltyNonUS ?? 0;
    }
    public decimal RoyaltyPremium
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public decimal RoyaltySubscription
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public decimal RoyaltyCredits
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public decimal RoyaltyIStock
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public decimal RoyaltyGetty
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public decimal RoyaltyThinkStock
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public decimal RoyaltyPhotosCom
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public decimal RoyaltyPartnerPortal
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    //
    // Royalty per Download (RPD)
    //
    public decimal RPD
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => Sales?.RPD ?? 0;
    }

    //
    // Royalty per Impression ("views") (RPI)
    //
    public decimal RPI
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    //
    // Number of Searches that resulted in at least 1 download from this term/Number of searches where this term was relevant (STR)
    //
    public decimal STR
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public int RecentViews
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public int RecentInteractions
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public decimal DownloadsPerMonth
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public decimal RoyaltyPerMonth
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    /// <summary>
    /// The string is built from Royalty, so a term with no sales data formats a zero amount instead
    /// of returning null.
    /// </summary>
    public string RoyaltyStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => Royalty.ToStringMonetaryAmount();
    }
    public string RoyaltyConnectStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RoyaltyUSStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RoyaltyNonUSStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RoyaltyPremiumStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RoyaltySubscriptionStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RoyaltyCreditsStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RoyaltyIStockStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RoyaltyGettyStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RoyaltyThinkStockStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RoyaltyPhotosComStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RoyaltyPartnerPortalStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RPDStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RPIStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string STRStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string DownloadsPerMonthStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RoyaltyPerMonthStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RecentViewsStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public string RecentInteractionsStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    public bool IsHighlighted
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    /// <summary>
    /// A non-empty local text takes priority, and an empty string counts as missing. For example,
    /// LocalText "" with EnglishText "sky" yields "sky". CompareTo applies the same rule.
    /// </summary>
    public string Text
    {
      get => string.IsNullOrEmpty(LocalText) ? EnglishText : LocalText;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    //
    // Editing
    //

    public bool IsCandidate
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    public bool IsValid
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    protected bool AllowShowTypeInList
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void PersistData(BinaryWriter writer)
    {
      // The ID must be written before the fields because UnpersistData reads it first.
      writer.Write(ID);
      _this.PersistData(writer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool UnpersistData(BinaryReader reader, int persistID)
    {
      // A fresh TermFields replaces the old one, so nothing from the term's previous state
      // survives the load. The result comes from the fields read, and persistID is passed through
      // unchanged.
      ID = reader.ReadInt32();
      _this = new TermFields();
      return _this.UnpersistData(reader, persistID);
    }

    /// <summary>
    /// Orders terms by their text: the local text when there is one, else the English text. A null
    /// term sorts first.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int CompareTo(Term other)
    {
      if (other == null)
        return 1;
      // The null-conditional reads tolerate a missing _this. A null text compares below any string
      // and equal to another null, so terms with no text group together at the front.
      string text = string.IsNullOrEmpty(_this?.LocalText) ? _this?.EnglishText : _this.LocalText;
      string otherText = string.IsNullOrEmpty(other._this?.LocalText) ? other._this?.EnglishText : other._this.LocalText;
      // The comparison uses the current culture and ignores case, so "Sky" and "sky" compare
      // equal. The order can therefore change with the thread's culture.
      return string.Compare(text, otherText, StringComparison.CurrentCultureIgnoreCase);
    }

    //
    // TermFields
    //
    protected class TermFields
    {
      public string EnglishText;
      public string LocalText;
      public TermCategory Category;
      public byte Popularity;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public TermFields()
      {
      }

      /// <summary>
      /// English text, local text, category and popularity, in that order.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void PersistData(BinaryWriter writer)
      {
        // A null text is written as an empty string, so it comes back as "" rather than null. Text
        // treats "" as missing, so the term displays the same after a reload.
        writer.Write(EnglishText ?? string.Empty);
        writer.Write(LocalText ?? string.Empty);
        // The category is stored as its 4-byte int value. An unknown number read back is cast
        // without checking.
        writer.Write((int)Category);
        writer.Write(Popularity);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool UnpersistData(BinaryReader reader, int persistID)
      {
        // The fields must be read in the same order PersistData wrote them. A truncated stream
        // makes BinaryReader throw instead of returning false, since this method always returns
        // true once the reads succeed.
        EnglishText = reader.ReadString();
        LocalText = reader.ReadString();
        Category = (TermCategory)reader.ReadInt32();
        Popularity = reader.ReadByte();
        return true;
      }
    }
  }


  //
  // TermRefs
  //
  public partial class TermRefs : PersistableObject, IEnumerable<int>
  {
    /// <summary>
    /// The list keeps insertion order and allows duplicate IDs. Add does not check for either, and
    /// the list is written to disk in this order.
    /// </summary>
    protected List<int> _List;

    protected override int SuggestedRecordBufferSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        //
        // MaxTermCount*4 bytes         int[]    term IDs
        // 1 byte                       count
        //
        return 1 + (Env.MaxTermCount * 4);
      }
    }
    public int Count
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => _List.Count;
    }
    public int ValidCount
    {
      // Only positive IDs count. For example, [5, 0, -1, 7] has a Count of 4 but a ValidCount of
      // 2.
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => _List.Count(id => id > 0);
    }
    public int[] ToArray
    {
      // Each read returns a new array, so changing the array does not affect the list.
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => _List.ToArray();
    }

    //
    // List members
    //
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Clear()
    {
      _List.Clear();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Remove(int termID)
    {
      // List.Remove drops only the first matching ID. A duplicate added twice needs two calls to
      // remove completely.
      _List.Remove(termID);
    }

    public string AsCSV
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => string.Join(",", _List);
    }
    public IEnumerable<int> AsSortedList
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => _List.OrderBy(id => id).ToList();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TermRefs()
    {
      _List = new List<int>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TermRefs(TermRefs srcTermRefs)
    {
      // The source's IDs are copied into a new list, so later changes to either TermRefs do not
      // show in the other.
      _List = new List<int>(srcTermRefs._List);
    }

    public string AsLogStr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => "[" + AsCSV + "]";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Add(int id)
    {
      _List.Add(id);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator<int> GetEnumerator()
    {
      return _List.GetEnumerator();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterAndAddTerms(IEnumerable<Term> terms, Language language, bool clearFirst = false)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void PersistData(BinaryWriter writer)
    {
      // The count is one byte, so at most 255 IDs are written; any beyond that are dropped.
      int count = Math.Min(_List.Count, 255);
      writer.Write((byte)count);
      for (int ii = 0; ii < count; ++ii)
        writer.Write(_List[ii]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool UnpersistData(BinaryReader reader, int persistID)
    {
      // The count byte is read as 0 to 255. A count of 0 gives an empty list, and the capacity is
      // preset to the count.
      int count = reader.ReadByte();
      _List = new List<int>(count);
      for (int ii = 0; ii < count; ++ii)
        _List.Add(reader.ReadInt32());
      return true;
    }
  }


  //
  // Terms
  //
  // - In memory this is a dictionary for speed when looking up terms.
  // - On disk terms are saved in a list because a) we don't need them sorted. They are already in the database that has the same ID key -- and b) it's much faster saving and loading lists versus dictionaries
  //
  public partial class Terms : PersistableRootObject, IPersistableCollection<Term>, IEnumerable<Term>, System.Collections.Specialized.INotifyCollectionChanged
  {
    /// <summary>
    /// This map is keyed by Term.ID and is the only store PersistData and UnpersistData touch.
    /// DefaultTermData and LocalTermData are neither written nor read by them.
    /// </summary>
    protected ConcurrentDictionary<int, Term> _Dict;
    public Dictionary<int, TermData> DefaultTermData;
    public Dictionary<int, TermData> LocalTermData;
    public Language LoadedLocalLanguage;

    public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

    protected override int PersistID
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return 7312093;
      }
    }
    protected override string NameForFile
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return "terms";
      }
    }
    protected override bool FailedFileReadIsFatal
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return false;  // false because EldaTro won't work when not-logged in, and we don't have a place to store these until we do log in.
      }
    }

    public int Count
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void NotifyReset(bool setDiskDirty)
    {
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Clear()
    {
    }

    public Term this[int termID]
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => _Dict.TryGetValue(termID, out Term term) ? term : null;
    }

    //
    // CollectionChanged event
    //
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NotifyCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs args, bool setDiskDirty)
    {
    }

    //
    // IEnumerable<Term> Interface
    //
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator<Term> GetEnumerator()
    {
      // ConcurrentDictionary.Values is a snapshot. Terms added or removed while a caller is
      // enumerating do not disturb the loop, and the order is not defined.
      return _Dict.Values.GetEnumerator();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    //
    // IPersistableCollection<Term> Interface
    //
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IPersistableCollection<Term>.Add(Term term)
    {
      // A term with an ID already there replaces it.
      _Dict[term.ID] = term;
      // The term is marked dirty so the next save includes it. Adding the same ID twice keeps only
      // the later Term object.
      DiskDirty = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Persist(BinaryWriter writer)
    {
      // PersistCheck runs before any data is written. The dirty flag is cleared only after
      // PersistData returns, so an exception during writing leaves it set.
      PersistCheck(writer);
      PersistData(writer);
      DiskIsDirty = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void PersistData(BinaryWriter writer)
    {
      // Saved as a plain list: a count, then one record per term.
      var terms = _Dict.Values.ToList();
      writer.Write(terms.Count);
      foreach (var term in terms)
        term.Persist(writer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool UnpersistData(BinaryReader reader, int persistID)
    {
      // A negative count can only come from bad data, so the load is rejected before any term is
      // read.
      int count = reader.ReadInt32();
      if (count < 0)
        return false;
      // Terms are gathered into a new dictionary and swapped in only after every record has
      // loaded. A failure partway through returns false and leaves the existing _Dict unchanged.
      var dict = new ConcurrentDictionary<int, Term>();
      for (int ii = 0; ii < count; ++ii)
      {
        var term = new Term();
        if (!term.Unpersist(reader, persistID))
          return false;
        // If two records share an ID, the later one wins, so the loaded count can be smaller than
        // the stored count.
        dict[term.ID] = term;
      }
      _Dict = dict;
      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Terms()
    {
      // All three maps start empty. The indexer, enumeration and Add therefore work before any
      // load has happened.
      _Dict = new ConcurrentDictionary<int, Term>();
      DefaultTermData = new Dictionary<int, TermData>();
      LocalTermData = new Dictionary<int, TermData>();
    }

    public class TermData
    {
      public TermCategory Category;
      public byte Pop;
      /// <summary>
      /// AsLab also uses this text. It removes the spaces and looks for a public static SKColors
      /// field with that name, ignoring case, so "light blue" becomes "lightblue" and matches
      /// LightBlue. Null text or a name that is not a colour gives null, and a match such as Navy
      /// passes R=0, G=0, B=128 into the Rgb-to-Lab conversion. The reflection lookup runs on every
      /// read.
      /// </summary>
      public string Text;

      /// <summary>
      /// The colour the term's text names (a named colour of SkiaSharp's SKColors, e.g. "Navy",
      /// "light blue"), in Lab; null when the text names no colour.
      /// </summary>
      public ColorMine.ColorSpaces.Lab AsLab =>
        typeof(SkiaSharp.SKColors).GetField((Text ?? "").Replace(" ", ""), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase)?.GetValue(null) is SkiaSharp.SKColor color
          ? new ColorMine.ColorSpaces.Rgb { R = color.Red, G = color.Green, B = color.Blue }.To<ColorMine.ColorSpaces.Lab>() : null;

      public int PopIdx
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get;
      }
      public string PopStr
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get;
      }
    }
  }

  /// <summary>
  /// Describes one ethnicity option. ESPName is both its identity and the name shown in the UI.
  /// </summary>
  public class EthnicityEntry
  {
    public string ESPName;
    public int RscIdx;
    public int DbsIdx;
    /// <summary>
    /// Short form, letter and typical colour, for entries made by name rather than by index.
    /// </summary>
    public string Abbreviation;
    public string Letter;
    public ColorMine.ColorSpaces.Rgb Color;

    /// <summary>
    /// The name shown to the user.
    /// </summary>
    public string NameForUI => ESPName;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public EthnicityEntry(string espName, int rscIdx, int dbsIdx)
    {
      // This constructor leaves Abbreviation, Letter and Color null. Only the name-based
      // constructor below fills them in.
      ESPName = espName;
      RscIdx = rscIdx;
      DbsIdx = dbsIdx;
    }

    /// <summary>
    /// An entry without resource or stored index (both -1).
    /// </summary>
    public EthnicityEntry(string espName, string abbreviation, string letter, ColorMine.ColorSpaces.Rgb color)
      : this(espName, -1, -1)
    {
      // The indices are already set to -1 by the chained constructor before these three fields are
      // assigned.
      Abbreviation = abbreviation;
      Letter = letter;
      Color = color;
    }
  }
}
