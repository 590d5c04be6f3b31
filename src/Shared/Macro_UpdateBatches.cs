/*
 * Batches are kept in sync with the submission service. A batch without an ESPID is created there,
 * and one with an ESPID is read back. Request adds batch IDs to the shared queue, and ProcessQueue
 * takes them one at a time. A failed ID goes into Failed and arms a 30-second one-shot timer.
 * OnRetryTimer spends one of MaxRetries and calls RequestRetry. RequestRetry requeues the failed
 * IDs together with the catalogue's batches that still lack an ESPID, through the overload of
 * Request that rebuilds the queue instead of appending to it. Queue is locked whenever it is read
 * or replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    public partial class Macro_UpdateBatches : Macro
    {
        /// <summary>
        /// LoginError is set when a request fails while ESPAuth reports no login, Failed for other
        /// request errors, and OK once a pass ends with no failed IDs left.
        /// </summary>
        public enum MacroResult { OK, LoginError, Failed }

        public volatile MacroResult Result = MacroResult.OK;

        protected object Lock = new();
        protected Queue<Guid> Queue;
        /// <summary>
        /// Holds the IDs that wait for a retry; `new` hides a base member of the same name.
        /// </summary>
        protected new HashSet<Guid> Failed;

        /// <summary>
        /// OnRetryTimer lowers this before each retry, so with MaxRetries 3 the timer triggers
        /// RequestRetry at most three times and later firings do nothing.
        /// </summary>
        private volatile int RetriesLeft = MaxRetries;
        private const int MaxRetries = 3;
        private readonly Timer RetryTimer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Request(Guid batchID)
        {
            Task.Run(() =>
            {
                lock (Queue)
                    if (!Queue.Contains(batchID))
                        Queue.Enqueue(batchID);

                ProcessQueue().ContinueWith(task =>
                {
                    if (task.IsFaulted)
                        Global.ReportError("UpdateBatches: " + task.Exception.GetBaseException().Message);
                });
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Macro_UpdateBatches()
        {
            Queue = [];
            // The single-argument Timer constructor leaves the timer idle until Change arms it.
            RetryTimer = new(OnRetryTimer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestIfNeeded()
        {
            // Batches without an ESP number still need updating, so all of them are requested.
            if (App.CUR?.Batches?.Any(batch => batch.ESPID == null) == true)
                Request([.. App.CUR.Batches.Where(batch => batch.ESPID == null).Select(batch => batch.ID)]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Request(IEnumerable<Guid> batchIDs, bool isRetry = false)
        {
            Batch[] currentBatch;
            // This snapshot is taken on the caller's thread, before the task runs.
            currentBatch = App.CUR?.Batches?.Where(batch => batch.ESPID == null).ToArray();

            // Example: the queue holds A and B, batchIDs is {B, C}, and the batches without an
            // ESPID are C and D. The queue becomes C, D, B: A is dropped, and C comes in only
            // because it lacks an ESPID.
            Task.Run(() =>
            {
                // Rebuilds the queue from the batches without an ESP number plus any already queued
                // IDs that were requested. Queued IDs that were not requested are dropped.
                lock (Queue)
                    Queue = new(currentBatch == null || currentBatch.Length == 0 ? [.. Queue.Where(id => batchIDs.Contains(id))] : [.. currentBatch.Select(b => b.ID).Union(Queue.Where(id => batchIDs.Contains(id)))]);

                ProcessQueue().ContinueWith(task =>
                {
                    if (task.IsFaulted)
                        Global.ReportError("UpdateBatches: " + task.Exception.GetBaseException().Message);
                });
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestRetry()
        {
            Batch[] currentBatch;
            currentBatch = App.CUR?.Batches?.Where(batch => batch.ESPID == null).ToArray();

            lock (Queue)
            {
                // While batches are still queued, the retry waits; the next failure arms the timer
                // again.
                if (Queue.Count == 0)
                {
                    // Inside this branch the queue is empty, so with nothing failed the retry
                    // stops here.
                    if (Failed == null)
                        if (currentBatch == null || currentBatch.Length == 0 ? true : Queue.Count == 0)
                            return;

                    // The failed IDs are queued again before being merged with the current
                    // batches without an ESP number.
                    if (currentBatch == null || currentBatch.Length == 0 ? true : Queue.Count == 0)
                        Queue = new(Failed?.ToArray() ?? Enumerable.Empty<Guid>());

                    // Example: Failed is {X} and batch Y lacks an ESPID, so Request gets Y and X
                    // and the queue becomes Y, X; Failed keeps X until a pass succeeds with it.
                    Request(currentBatch == null || currentBatch.Length == 0 ? Queue : currentBatch.Select(b => b.ID).Union(Queue), true);
                }
            }
        }

        /// <summary>
        /// Takes the queued batches one by one; one pass at a time, and a running pass also takes
        /// batches queued meanwhile. A batch the service does not know yet is created there, one it
        /// knows is read back; batches that are no longer in the catalogue are skipped. A batch
        /// that fails is kept for the retries until it failed MaxUpdateFailCount times.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected async Task ProcessQueue()
        {
            if (!base.Lock())
                return;
            try
            {
                while (!IsCancelled)
                {
                    Guid batchID;
                    lock (Queue)
                    {
                        if (Queue.Count == 0)
                            break;
                        batchID = Queue.Dequeue();
                    }
                    // The batch is looked up when its ID is taken, so a batch removed after being
                    // queued is skipped.
                    Batch batch = App.CUR?.Batches?.FirstOrDefault(b => b.ID == batchID);
                    if (batch == null)
                        continue;
                    try
                    {
                        // A batch gets an ESPID from the create reply through ReadFromESP; later
                        // requests for it then read it back instead of creating it again.
                        ESP_SubmissionBatch reply = batch.ESPID == null
                            ? await ESPCmd.CreateSubmissionBatch(batch, Cancellation.Token)
                            : await ESPCmd.GetSubmissionBatch(batch.ESPID, Cancellation.Token);
                        if (reply != null)
                            BeginDo(() =>
                            {
                                batch.ReadFromESP(reply);
                                App.CUR.Batches.NotifyItemChanged(batch, true);
                            });
                        // A null reply leaves the batch unchanged but still counts as success, so
                        // the ID leaves Failed.
                        Failed?.Remove(batchID);
                    }
                    catch (ESP_RequestFailed e) when (!ESPAuth.Default.IsLoggedIn)
                    {
                        Result = MacroResult.LoginError;
                        Global.ReportError("UpdateBatches: " + e.Message);
                        // Without a login the pass ends at once: the rest of the queue stays
                        // queued, this batch is not added to Failed, and no retry timer is armed.
                        return;
                    }
                    catch (Exception e) when (e is ESP_RequestFailed || e is System.Net.Http.HttpRequestException)
                    {
                        Global.ReportError("UpdateBatches: " + e.Message);
                        Result = MacroResult.Failed;
                        // UpdateFailCount is stored on the batch, so failures add up across
                        // passes; once the count reaches Batch.MaxUpdateFailCount, the batch is
                        // not added to Failed.
                        if (++batch.UpdateFailCount < Batch.MaxUpdateFailCount)
                        {
                            (Failed ??= new HashSet<Guid>()).Add(batchID);
                            // Change restarts the one-shot timer, so the retry comes 30 seconds
                            // after the latest failure.
                            RetryTimer.Change(TimeSpan.FromSeconds(30), System.Threading.Timeout.InfiniteTimeSpan);
                        }
                    }
                }
                if (Failed == null || Failed.Count == 0)
                    Result = MacroResult.OK;
            }
            finally
            {
                base.Unlock();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRetryTimer(object data)
        {
            // The count is lowered before the retry, so a retry that finds nothing to requeue
            // still uses up one of the MaxRetries.
            if (RetriesLeft > 0)
                RetriesLeft--;
            else
                return;

            RequestRetry();
        }
    }
}
