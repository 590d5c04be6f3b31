/*
 * Keeps running totals over a set of releases: how many are of the Model type, how many are of any
 * other type, and the sum of their stored UseCount, while the base _Dict records their IDs. Each
 * change holds TTLock's write lock and opens an undo grouping on the coordinator's UndoManager. It
 * updates the counters and _Dict together, then raises a change notification. ClearAndAddReleases
 * replaces the whole set and raises a single range notification instead of one per release.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Foundation;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// The totals stay correct only if each release is added once, and is removed with the same
    /// Type and UseCount it had when it was added.
    /// </summary>
    public class ReleaseAggr : Aggr  // A release aggregation which also represents UseCount, TypeIsModel and TypeIsProperty 
    {
        protected int _TypeIsModel;
        protected int _TypeIsProperty;
        protected int _UseCount;

        public int TypeIsModel { [MethodImpl(MethodImplOptions.NoInlining)] get => _TypeIsModel; }
        public int TypeIsProperty { [MethodImpl(MethodImplOptions.NoInlining)] get => _TypeIsProperty; }
        public int UseCount { [MethodImpl(MethodImplOptions.NoInlining)] get => _UseCount; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Clear()
        {
            base.Clear();
            // The counters are reset after base.Clear, so both the ID set and the totals start
            // from zero.
            _TypeIsModel = _TypeIsProperty = _UseCount = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRelease(Release release, bool doNotify = true)
        {
            // assumes that release is not already in this aggregation
            TTLock.EnterWriteLock();
            try
            {
                using UndoManagerGrouping undoManagerGrouping = new(App.AssetUseCoordinator.UndoManager);
                // Exactly one of the two type counters goes up for each release; any type that is
                // not Model counts as a property.
                _TypeIsModel += release.Type == ReleaseType.Model ? 1 : 0;
                _TypeIsProperty += release.Type == ReleaseType.Model ? 0 : 1;
                // Adds the release's stored UseCount, not LiveUseCount.
                _UseCount += release.UseCount;
                _Dict.Add(release.ID);
                // ClearAndAddReleases passes false here so that it can send one range notification
                // covering all the releases.
                if (doNotify)
                    OnChanged(NotificationType.AddReleaseToReleaseAggr, new AggrItemEventArgs(release));
            }
            finally
            {
                TTLock.ExitWriteLock();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearAndAddReleases(IList<Release> releases)
        {
            TTLock.EnterWriteLock();
            try
            {
                using UndoManagerGrouping undoManagerGrouping = new(App.AssetUseCoordinator.UndoManager);
                // This method already holds TTLock, and each AddRelease call below enters it
                // again.
                Clear();
                foreach (Release release in releases)
                    AddRelease(release, doNotify: false);
                // The event lists every release that was passed in, in the order given.
                OnChanged(NotificationType.AddReleaseToReleaseAggrInRange, new AggrRangeChangedEventArgs() { ItemsChanged = releases.Select(r => (object)r).ToList() });
            }
            finally
            {
                TTLock.ExitWriteLock();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveRelease(Release release)
        {
            TTLock.EnterWriteLock();
            try
            {
                using UndoManagerGrouping undoManagerGrouping = new(App.AssetUseCoordinator.UndoManager);
                // Subtracts the release's current values. If its Type or UseCount has changed
                // since it was added, the totals drift.
                _TypeIsModel -= release.Type == ReleaseType.Model ? 1 : 0;
                _TypeIsProperty -= release.Type == ReleaseType.Model ? 0 : 1;
                _UseCount -= release.UseCount;
                _Dict.Remove(release.ID);
                OnChanged(NotificationType.RemoveReleaseFromReleaseAggr, new AggrItemEventArgs(release));
            }
            finally
            {
                TTLock.ExitWriteLock();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public ReleaseAggr() { }
    }
}
