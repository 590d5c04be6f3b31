using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    public partial class Macro_PrefetchVisualSuggestions : Macro
    {
        /// <summary>
        /// Shared by the worker that enqueues and the processing loop, so every access goes through
        /// lock (Queue).
        /// </summary>
        protected Queue<Guid> Queue;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Request(Guid assetID)
        {
            // Runs on the worker IO queue so the caller never blocks on the lock or the
            // processing.
            Task.Run(() =>
            {
                // Duplicate IDs are dropped, so requesting the same asset twice queues it once.
                lock (Queue)
                    if (!Queue.Contains(assetID))
                        Queue.Enqueue(assetID);

                // Faults from processing are reported instead of being lost in an unobserved task.
                ProcessQueue().ContinueWith(task =>
                {
                    if (task.IsFaulted)
                        Global.ReportError("PrefetchVisualSuggestions: " + task.Exception.GetBaseException().Message);
                });
            });
        }

        /// <summary>
        /// Takes the queued assets one by one; one pass at a time, and a running pass also takes
        /// assets queued meanwhile. The visual suggestion service is not wired, so nothing is
        /// fetched: assets that are no longer in the catalogue are skipped, the others only
        /// leave the queue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task ProcessQueue()
        {
            if (!Lock())
                return;
            try
            {
                while (!IsCancelled)
                {
                    Guid assetID;
                    lock (Queue)
                    {
                        if (Queue.Count == 0)
                            break;
                        assetID = Queue.Dequeue();
                    }
                    var assets = App.CUR?.Assets;
                    if (assets == null || !assets.Any(asset => asset.ID == assetID))
                        continue;
                }
            }
            finally
            {
                Unlock();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Macro_PrefetchVisualSuggestions()
        {
            Queue = [];
        }
    }
}
