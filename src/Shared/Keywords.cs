using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Keeps keywords in insertion order; no two differ only by letter case, since Add looks up
    /// case-insensitively before adding.
    /// </summary>
    public class Keywords : PersistableObject, IEnumerable<string>
    {
        protected List<String> _List;
        /// <summary>
        /// Subset of keywords that may still be auto-matched; entries leave it through
        /// WasAutoMatched or Clear.
        /// </summary>
        protected HashSet<String> ToAutoMatch;

        /// <summary>
        /// Number of keywords in the list
        /// </summary>
        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _List.Count; }
        }

        /// <summary>Returns the keywords in sorted order</summary>
        public IEnumerable<string> AsSortedList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _List.OrderBy(keyword => keyword); }
        }

        public string[] ToArray
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _List.ToArray(); }
        }

        /// <summary>
        /// Returns the stored keyword matching the given one, or null if there is none.
        /// </summary>
        public string this[string keyword]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _List.FirstOrDefault(text => String.Equals(text, keyword, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Removes a keyword from the list
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(string keyword)
        {
            // This lookup is case-sensitive, unlike the indexer and Add, so "Rock" will not remove
            // a stored "rock". The copy in ToAutoMatch is left in place.
            int index = _List.IndexOf(keyword);
            if (index >= 0)
                _List.RemoveAt(index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            _List.Clear();
            // Both collections are emptied together so no auto-match entry outlives its keyword.
            ToAutoMatch.Clear();
        }

        /// <summary>
        /// Call this when you auto-matched a term in a keyword list. Given keyword will not be
        /// auto-matched to the same term again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WasAutoMatched(string keyword)
        {
            // Removing a keyword that is not in the set does nothing.
            ToAutoMatch.Remove(keyword);
        }

        // Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Keywords()
	    {
            _List        = new List<String>();
            ToAutoMatch  = new HashSet<String>();
	    }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Keywords(Keywords srcKeywords)
        {
            // The new collections hold the same strings, so changes to one list never show in the
            // other.
            _List       = new List<String>(srcKeywords._List);
            ToAutoMatch = new HashSet<String>(srcKeywords.ToAutoMatch);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(string text, bool allowAutoMatch = true)
        {
            // Whitespace is trimmed first, so " pop " and "pop" count as the same keyword. Null,
            // empty or blank input is ignored.
            text = text?.Trim();
            
            if (String.IsNullOrEmpty(text))
                return;

            var keyword = this[text];

            // A case-insensitive duplicate is skipped and keeps its stored spelling and its
            // auto-match state.
            if (keyword == null)
            {
                _List.Add(text);

                if (allowAutoMatch)
                    ToAutoMatch.Add(text);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(BinaryWriter writer)
        {
            // The list goes first and the auto-match set second; reading must follow the same
            // order.
            writer.Write(_List);
            writer.Write(ToAutoMatch);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            _List = reader.ReadStringList();
            ToAutoMatch = reader.ReadStringHashSet();
            return true;
        }

        /// <summary>
        /// The keywords in list order, comma separated; records that store keywords as one string
        /// (e.g. Brief) write this and split it on commas when reading.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return String.Join(",", _List);
        }


        /// <summary>
        /// Enumerates the items in the order they were added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            foreach (var text in _List)
            yield return text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (this as IEnumerable<string>).GetEnumerator();
        }
    }
}
