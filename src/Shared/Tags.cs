using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Result of automatically matching a term.
    /// </summary>
    public class AutoTermInfo
    {
        /// <summary>
        /// Null when no term could be chosen.
        /// </summary>
        public Term AutoTerm;
        public bool AllTermsSelected;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AutoTermInfo()
        {
        }
    }


    /// <summary>
    /// Class implementing tag object with its Text and TermRefs to the terms related to the object.
    /// English language terms are default, but we can also have local terms.
    /// </summary>
    public partial class Tag : PersistableObject
    {
        protected TagFields _this;

        protected class TagFields
        {
            public String          Text;
            public TermRefs        EnglishTermRefs; // Term references in English language
            public TermRefs        LocalTermRefs;   // Term references in the local language

            [MethodImpl(MethodImplOptions.NoInlining)]
            public TagFields()
            {
                // Both reference sets start out non-null, which lets the TermRefs getter and
                // PersistData skip null checks.
                EnglishTermRefs  = new TermRefs();
                LocalTermRefs    = new TermRefs();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void PersistData(BinaryWriter writer)
            {
                writer.Write(Text);
                // English references are written before local ones; this order is part of the
                // stored format.
                EnglishTermRefs.PersistFields(writer);
                LocalTermRefs.PersistFields(writer);
            }

            /// <summary>
            /// Reads what PersistData wrote, in the same order.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool UnpersistData(BinaryReader reader, int persistID)
            {
                Text = reader.ReadString();
                EnglishTermRefs = new TermRefs();
                LocalTermRefs = new TermRefs();
                return EnglishTermRefs.UnpersistFields(reader, persistID)
                    && LocalTermRefs.UnpersistFields(reader, persistID);
            }
        }


        // Object data accessors

#region Create/Restore data copies

        public String Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _this.Text;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _this.Text = value;
        }

        public TermRefs EnglishTermRefs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A null value is ignored, so both reference sets stay non-null.
                if (value != null)
                    _this.EnglishTermRefs = value;
            }
        }

        public TermRefs LocalTermRefs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != null)
                    _this.LocalTermRefs = value;
            }
        }

#endregion // Create/Restore data copies


        #region Construction, destruction, cleaning up

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(BinaryWriter writer)
        {
            _this.PersistData(writer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            return _this.UnpersistData(reader, persistID);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Tag()
        {
            _this = new TagFields();
        }

        #endregion // Construction, destruction, cleaning up

        protected override int SuggestedRecordBufferSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 128; }
        }
        
        #region Term references management

        /// <summary>
        /// Returns term references or local or English ones.
        /// Priority is for local references, falling back to English terms.
        /// Can be used to read term references and lookup terms in the database, but references cannot be written.
        /// Also never returns null.
        /// </summary>
        public TermRefs TermRefs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Prioritize local term refs
                if (_this.LocalTermRefs.Count > 0)
                    return _this.LocalTermRefs;

                return _this.EnglishTermRefs;
            }
        }

        #endregion // Term references management


        #region Auto-matching terms

        public Term AutoMatchTerm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Term autoTerm = null;
                int maxTermMatches = 0;
                TermRefs termRefs = null
                         ;
                termRefs = TermRefs;

                // Chooses the term referenced most often. Ties go to the first term referenced,
                // because only a strictly greater count replaces the pick. With counts A=2, B=3,
                // C=3 the result is B.
                foreach (var pair in termRefs.GroupBy(termID => termID))
                {
                    if (pair.Count() > maxTermMatches)
                    {
                        maxTermMatches = pair.Count();
                        // When the lookup returns null, that null is kept and maxTermMatches still
                        // rises, so a later term with the same count cannot replace it.
                        autoTerm = App.CUR?.Terms?[pair.Key];
                    }
                }

                // Null when there are no references or every count is zero.
                return autoTerm;
            }
        }

#endregion // Auto-matching terms
    }


    /// <summary>
    /// Hash dictionary with keys being text tags mapping to Tag objects.
    /// </summary>
    public class Tags : PersistableRootObject, IPersistableCollection<Tag>, IEnumerable<Tag>
    {
        /// <summary>
        /// Keys are the exact tag text, so lookups are case-sensitive.
        /// </summary>
        protected ConcurrentDictionary<string, Tag> _Dict;


        #region Auto-persistence

        protected override int PersistID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return PersistID_Tags; }
        }

        protected override string NameForFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return "tags"; }
        }

        /// <summary>
        /// A tags file that cannot be read is treated as fatal instead of starting with an empty
        /// set.
        /// </summary>
        protected override bool FailedFileReadIsFatal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return true; }
        }
        #endregion // Auto-persistence


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Tags()
        {
            _Dict = new ConcurrentDictionary<string, Tag>();
        }


        /// <summary>
        /// Number of tags available
        /// </summary>
        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Dict.Count; }
        }

        /// <summary>
        /// Returns reference to a tag in the dictionary with "text" key. Returns null on failure.
        /// </summary>
        public Tag this[string text]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Tag tag;
                // TryGetValue throws on a null key, so callers must not pass null text.
                _Dict.TryGetValue(text, out tag);

                return tag;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            _Dict.Clear();

            // Flag the emptied set for saving.
            DiskDirty = true;
        }

        
        #region Tag operations

        /// <summary>
        /// Adds the 'tag' to the list. If a tag with the same text already exists, it is replaced
        /// only when the new tag has more term references.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IPersistableCollection<Tag>.Add(Tag tag)
        {
            // A tag without text has no key and is dropped silently.
            if (tag.Text == null)
                return;

            Tag tag_old;
            _Dict.TryGetValue(tag.Text, out tag_old);

            // Update entry
            bool isChanged = (tag_old == null || tag_old.TermRefs == null || tag.TermRefs.Count > tag_old.TermRefs.Count);

            // An existing tag is kept on ties; only a strictly larger reference count replaces it.
            // An existing tag with 2 refs stays when the new one has 2, and is replaced when it
            // has 3.
            if (isChanged)
            {
                _Dict[tag.Text] = tag;
                DiskDirty = true;
            }
        }

#endregion // Tag operations


        #region Serialization to/from stream

        /// <summary>
        /// Persists the tags to the given writer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Persist(BinaryWriter writer)
        {
            base.Persist(writer);
        }

        #endregion // Serialization to/from stream


        /// <summary>
        /// The tags are written as a collection: a count, then one record per tag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(BinaryWriter writer)
        {
            PersistCollection<Tag>(writer);
        }

        /// <summary>
        /// Reads what PersistData wrote; each tag goes in through Add.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            _Dict.Clear();
            return UnpersistCollection<Tag>(reader, persistID);
        }


        /// <summary>
        /// Enumerates the tags in the dictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator<Tag> IEnumerable<Tag>.GetEnumerator()
        {
            // Enumerating the concurrent dictionary does not lock it and gives no fixed order.
            foreach (var pair in _Dict)
            yield return pair.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (this as IEnumerable<Tag>).GetEnumerator();
        }
    }
}
