using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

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
            MainThread.WorkerIO.Enqueue(() =>
            {
                // Duplicate IDs are dropped, so requesting the same asset twice queues it once.
                lock (Queue)
                    if (!Queue.Contains(assetID))
                        Queue.Enqueue(assetID);

                // Faults from processing surface through TaskException.Check instead of being lost
                // in an unobserved task.
                ProcessQueue().ContinueWith(task =>
                {
                    TaskException.Check(task);
                });
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Macro_PrefetchVisualSuggestions()
        {
            Queue = [];
        }
    }
}
