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
    }

    public class V36TermRefs : PersistableObject, IPersistableCollection< V36TermRef> {
        public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(V36TermRef item) {
            base.Add(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(BinaryWriter writer) {
            base.PersistData(writer);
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
            // Tags with the same text share one Term, and each later id is added to the first
            // one's term.
            if (TermDict.TryGetValue(txt, out t)) {
                t.Add(id);
            } else {
                // A term for new text is resolved from a matching keyword first, then from an
                // existing term reference. If neither matches, the factory returns null.
                t = Term.GetOrAdd(txt, term => {
                    var kw = Keywords.OfType<Keyword>().FirstOrDefault(k => k.Text == txt);
                    if (kw != null) {
                        return kw.Term;
                    }
                    var r = TermRefs.OfType<TermRef>().FirstOrDefault(x => x.Term.Text == txt);
                    if (r != null) {
                        return r.Term;
                    }
                    return null;
                });
                // The text is cached only on the first sighting, so the Keywords and TermRefs
                // scans run once per distinct text.
                TermDict.Add(txt, t);
            }
        }

        public static TermRefs TermRefs;
        public static Keywords Keywords;
    }

    public class V36TagRef : PersistableObject {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(BinaryWriter writer) {
        }
    }
}
