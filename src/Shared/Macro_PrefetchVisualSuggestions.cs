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
        /// assets queued meanwhile. An asset uploaded to the contributor service (it has the
        /// contribution's id) keeps the service's visual suggestions for it (ESP
        /// GetVisualSuggestions); assets that are no longer in the catalogue, or not uploaded,
        /// are skipped.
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
                    Asset queued = assets.First(asset => asset.ID == assetID);
                    if (string.IsNullOrEmpty(queued.ESPID))
                        continue;
                    ESP_KeywordSuggestions suggestions = await ESPCmd.GetVisualSuggestions(queued.ESPID, Cancellation.Token).ConfigureAwait(false);
                    SuggestionTexts.Keep(suggestions);
                    await OnMainThread(() =>
                    {
                        queued.VisualSuggestions = suggestions?.Select(suggestion => suggestion.TermID).ToList();
                        assets.NotifyItemChanged(queued, true);
                    }).ConfigureAwait(false);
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
