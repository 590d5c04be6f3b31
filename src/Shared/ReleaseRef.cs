/*
 * Stores links to releases by ID only. A ReleaseRef wraps a Release object but writes just that
 * release's 16-byte GUID. ReleaseRefs keeps refs in a dictionary keyed by the referenced release's
 * ID and writes them as a collection. After loading, each ref holds a Release that carries only
 * the ID, so its Name, Type and dates read as defaults. Every ReleaseRefs member that keys, names
 * or counts goes through ref.Release, so a ref must always carry a non-null Release.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class ReleaseRef : PersistableObject  // Releases can be referenced by id: Release can be referenced by IDs
    {
        public Release Release;           // We use references for Run-Time-only things

        #region CTors
        [MethodImpl(MethodImplOptions.NoInlining)] public ReleaseRef() { }
        [MethodImpl(MethodImplOptions.NoInlining)] public ReleaseRef(Release release) { Release = release; }
        #endregion CTors

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(BinaryWriter writer) => writer.Write(Release.ID.ToByteArray());

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            // Only the ID is on disk. The Release read here carries just that ID until the owner of the
            // releases swaps in the loaded release with the same ID.
            var releaseID = new Guid(reader.ReadBytes(16));
            Release = new Release() { ID = releaseID };
            return true;
        }
    }

    public partial class ReleaseRefs : PersistableObject, IPersistableCollection<ReleaseRef>, IEnumerable<ReleaseRef>, System.Collections.IEnumerable // A collection of ReleaseRefs
    {
        /// <summary>
        /// The key is always the ID of the referenced release, kept in step with it by Add and
        /// UnpersistData.
        /// </summary>
        protected Dictionary<Guid, ReleaseRef> _Dict = new();

        public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get => _Dict.Count; }

        public IEnumerable<Guid> IDs { [MethodImpl(MethodImplOptions.NoInlining)] get => _Dict.Keys; }

        public IEnumerable<Release> Releases { [MethodImpl(MethodImplOptions.NoInlining)] get => _Dict.Values.Select(u => u.Release); }

        public ReleaseRef First { [MethodImpl(MethodImplOptions.NoInlining)] get => _Dict.Values.FirstOrDefault(); }

        #region CTors
        [MethodImpl(MethodImplOptions.NoInlining)] public ReleaseRefs() { }
        /// <summary>
        /// Copies the dictionary but not the entries, so both collections share the same ReleaseRef
        /// objects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public ReleaseRefs(ReleaseRefs srcReleaseRefs) => _Dict = new(srcReleaseRefs._Dict);
        #endregion CTors

        public string AsCompactCSV { [MethodImpl(MethodImplOptions.NoInlining)] get => string.Join(",", Releases.Select(r => r.Name).ToList()); }
        /// <summary>
        /// The lookup is by release ID and gives null when the ID is absent.
        /// </summary>
        public ReleaseRef this[Guid linkedAssetID] { [MethodImpl(MethodImplOptions.NoInlining)] get => _Dict.TryGetValue(linkedAssetID, out ReleaseRef releaseRef) ? releaseRef : null; }
        /// <summary>
        /// Only the first entry the dictionary yields is checked. An empty collection gives 0.
        /// </summary>
        public int ErrorCount { [MethodImpl(MethodImplOptions.NoInlining)] get => First?.Release.ErrorCount ?? 0; }

        public string AsCSV
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => string.Join(",", Releases.Select(r => string.Join(",", new string[] { r.Name, r.TypeStr, r.GenderStr, r.EnhancedStr, r.UpdatedAt?.ToString("yyyyMMdd"),
            r.BirthDate?.ToString("yyyyMMdd"), r.ShootDate?.ToString("yyyyMMdd"), r.Ethnicities.ToString() })).ToList());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(BinaryWriter writer) => writer.WriteCollection(_Dict.Values.ToList(), BinaryExtension.PersistLengthEncoding.Guid);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            var releaseRefs = reader.ReadCollection<ReleaseRef>(BinaryExtension.PersistLengthEncoding.Guid, persistID);
            // A null result aborts loading before the current entries are cleared, so the
            // collection is left as it was.
            if (releaseRefs == null)
                return false;
            _Dict.Clear();
            foreach (var releaseRef in releaseRefs)
                _Dict[releaseRef.Release.ID] = releaseRef;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(ReleaseRef releaseRef) => _Dict.Add(releaseRef.Release.ID, releaseRef);

        /// <summary>
        /// Removes the entry for the release from this collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(ReleaseRef releaseRef)
        {
            // An ID that is not present is ignored without an error.
            _Dict.Remove(releaseRef.Release.ID);
        }

        /// <summary>
        /// Like Remove, but a failure is only written to the console.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveSpecial(ReleaseRef releaseRef)
        {
            // A null ref, or a ref whose Release is null, throws inside the try, and the message
            // goes to the console.
            try
            {
                _Dict.Remove(releaseRef.Release.ID);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void Clear() => _Dict.Clear();

        [MethodImpl(MethodImplOptions.NoInlining)] public IEnumerator<ReleaseRef> GetEnumerator() => _Dict.Values.GetEnumerator();
        [MethodImpl(MethodImplOptions.NoInlining)] System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
