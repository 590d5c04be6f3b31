using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared {
    public class V36TermRef : PersistableObject {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(BinaryWriter writer) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool UnpersistData(BinaryReader reader, int persistID) {
            return true;
        }
    }

    public class V36TermRefs : PersistableObject, IPersistableCollection< V36TermRef> {
        protected List<V36TermRef> Items = new List<V36TermRef>();

        public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get => Items.Count; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(V36TermRef item) {
            Items.Add(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(BinaryWriter writer) {
            // A count, then one record per item.
            writer.Write(Items.Count);
            foreach (var item in Items)
                item.Persist(writer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool UnpersistData(BinaryReader reader, int persistID) {
            Items = new List<V36TermRef>();
            return UnpersistCollection<V36TermRef>(reader, persistID);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Unpersist(BinaryReader reader, TermRefs termRefs, int persistID) {
        }
    }

    /// <summary>
    /// Maps older tag ids onto current terms. SetContext must run before AddTag, because the lookup
    /// below reads Keywords and TermRefs.
    /// </summary>
    public static class V36Tags {
        private static Dictionary<Guid, string> TagDict = new Dictionary<Guid, string>();
        private static Dictionary<string, Term> TermDict = new Dictionary<string, Term>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetContext(TermRefs termRefs, Keywords keywords) {
            TermRefs = termRefs;
            Keywords = keywords;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddTag(Guid id, string txt) {
            // Dictionary.Add throws if the same tag id arrives twice. This happens before any term
            // is resolved.
            TagDict.Add(id, txt);
            Term t;
            // Tags with the same text share one Term; TryGetTag finds it for each of their ids.
            if (!TermDict.TryGetValue(txt, out t)) {
                // A term for new text is resolved from a matching keyword first (the loaded term
                // with that keyword's text), then from an existing term reference (a term ID in
                // TermRefs whose term has that text). If neither matches, it stays null.
                var terms = App.CUR?.Terms;
                var kw = Keywords?[txt];
                if (kw != null) {
                    t = terms?.FirstOrDefault(term => term.Text == kw);
                }
                if (t == null) {
                    t = TermRefs?.Select(termID => terms?[termID]).FirstOrDefault(term => term != null && term.Text == txt);
                }
                // The text is cached only on the first sighting, so the Keywords and TermRefs
                // scans run once per distinct text.
                TermDict.Add(txt, t);
            }
        }

        /// <summary>
        /// The text of the tag added with this id and the term it maps onto (null when none
        /// matched); false when no such tag was added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryGetTag(Guid id, out string txt, out Term term) {
            term = null;
            if (!TagDict.TryGetValue(id, out txt))
                return false;
            TermDict.TryGetValue(txt, out term);
            return true;
        }

        public static TermRefs TermRefs;
        public static Keywords Keywords;
    }

    public class V36TagRef : PersistableObject {
        public long TagID;
        public long TermID;
        public bool IsParent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public V36TagRef() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public V36TagRef(long tagID, long termID, bool isParent) {
            TagID = tagID;
            TermID = termID;
            IsParent = isParent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(BinaryWriter writer) {
            writer.Write(TagID);
            writer.Write(TermID);
            writer.Write(IsParent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool UnpersistData(BinaryReader reader, int persistID) {
            TagID = reader.ReadInt64();
            TermID = reader.ReadInt64();
            IsParent = reader.ReadBoolean();
            return true;
        }
    }
}
