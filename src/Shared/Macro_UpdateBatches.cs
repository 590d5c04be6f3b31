using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace EldaTro.Shared
{
    public partial class Macro_UpdateBatches : Macro
    {
        public enum MacroResult { OK, LoginError, Failed }

        /// <summary>
        /// Volatile because the result is set and read from different threads.
        /// </summary>
        public volatile MacroResult Result = MacroResult.OK;

        protected object Lock = new();
        protected Queue<Guid> Queue;
        protected new HashSet<Guid> Failed;

        /// <summary>
        /// Starts at MaxRetries. OnRetryTimer takes one off before each retry, so at most 3
        /// timer-driven retries run.
        /// </summary>
        private volatile int RetriesLeft = MaxRetries;
        private const int MaxRetries = 3;
        private readonly Timer RetryTimer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Request(Guid batchID)
        {
            MainThread.WorkerIO.Enqueue(() =>
            {
                lock (Queue)
                    if (!Queue.Contains(batchID))
                        Queue.Enqueue(batchID);

                ProcessQueue().ContinueWith(task =>
                {
                    TaskException.Check(task);
                });
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Macro_UpdateBatches()
        {
            Queue = [];
            RetryTimer = new(OnRetryTimer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestIfNeeded()
        {
            // Unreleased batches without a number still need updating, so all of them are
            // requested.
            if (DB.Any("SELECT 1 FROM batches WHERE pending_release = false AND number IS NULL"))
                Request([.. DB.Values<Guid>("SELECT id FROM batches WHERE pending_release = false AND number IS NULL", null)]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Request(IEnumerable<Guid> batchIDs, bool isRetry = false)
        {
            Batch[] currentBatch;
            lock (DB.DataSource.rows_batches)
                currentBatch = DB.DataSource.rows_batches.Values.Where(row => row.pending_release == false && row.number == null).ToArray();

            MainThread.WorkerIO.Enqueue(() =>
            {
                // Rebuilds the queue from the unnumbered batches plus any already queued IDs that
                // were requested. Queued IDs that were not requested are dropped.
                lock (Queue)
                    Queue = new(currentBatch == null || currentBatch.Length == 0 ? [.. Queue.Where(id => batchIDs.Contains(id))] : [.. currentBatch.Select(b => b.id).Union(Queue.Where(id => batchIDs.Contains(id)))]);

                ProcessQueue().ContinueWith(task =>
                {
                    TaskException.Check(task);
                });
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestRetry()
        {
            Batch[] currentBatch;
            lock (DB.DataSource.rows_batches)
                currentBatch = DB.DataSource.rows_batches.Values.Where(row => row.pending_release == false && row.number == null).ToArray();

            lock (Queue)
            {
                if (Queue.Count == 0)
                {
                    // With no earlier failures and no queued IDs there is nothing to retry.
                    if (Failed == null)
                        if (currentBatch == null || currentBatch.Length == 0 ? true : Queue.Count == 0)
                            return;

                    // The failed IDs are queued again before being merged with the current
                    // unnumbered batches.
                    if (currentBatch == null || currentBatch.Length == 0 ? true : Queue.Count == 0)
                        Queue = new(Failed?.ToArray() ?? Enumerable.Empty<Guid>());

                    Request(currentBatch == null || currentBatch.Length == 0 ? Queue : currentBatch.Select(b => b.id).Union(Queue), true);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRetryTimer(object data)
        {
            // A timer tick does nothing once the retries are used up.
            if (RetriesLeft > 0)
                RetriesLeft--;
            else
                return;

            RequestRetry();
        }
    }
}
