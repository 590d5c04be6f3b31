/*
 * Keywords are looked up on the keyword service in batches, and the terms it returns are stored in
 * Found. Request adds keywords to a shared queue and starts ProcessQueue. ProcessQueue drains the
 * queue in lookups, records each result and raises KeywordStatusChanged. Keywords from a failed
 * lookup collect in Failed and arm a one-shot timer. Ten seconds later the timer calls
 * RequestRetry, which moves them back into the queue while retries remain. Queue doubles as the
 * lock object for the queue and for Failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
    public partial class Macro_LookupKeywords : Macro
    {
        /// <summary>
        /// After each lookup, OK means it succeeded; a failed lookup gives LoginError when ESPAuth
        /// reports no login and Failed otherwise.
        /// </summary>
        public enum MacroResult { OK , LoginError, Failed }

        public delegate void KeywordStatusHandler(IEnumerable<string> keywords);
        public event KeywordStatusHandler? KeywordStatusChanged;

        public volatile MacroResult Result = MacroResult.OK;

        protected const int MaxKeywordsPerLookup = 100;

        protected object Lock = new();

        /// <summary>
        /// The terms the keyword service answered for each keyword looked up.
        /// </summary>
        public readonly System.Collections.Concurrent.ConcurrentDictionary<string, List<ESP_SubmissionTerm>> Found = new();
        protected Queue<string> Queue;
        protected HashSet<Asset> Assets;
        /// <summary>
        /// Holds the keywords of the lookup in flight and is null between lookups; `new` hides a
        /// base member of the same name.
        /// </summary>
        protected new HashSet<string> BeingProcessed;
        protected new HashSet<string> Failed;

        /// <summary>
        /// The timer calls RequestRetry only while this is above zero, and each retry that requeues
        /// keywords lowers it, so the timer drives at most MaxRetries retry rounds.
        /// </summary>
        private volatile int RetriesLeft = MaxRetries;
        private const int MaxRetries = 5;
        private readonly Timer RetryTimer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Macro_LookupKeywords()
        {
            Queue = [];
            // The single-argument Timer constructor leaves the timer idle until Change arms it.
            RetryTimer = new(OnRetryTimer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Request(IEnumerable<string> keywords, IEnumerable<Asset>? assets = null) => Task.Run(() =>
        {
            // A keyword already waiting is not queued twice, but one already in Found is looked up
            // again.
            lock (Queue)
            foreach (var keyword in keywords)
                if (!Queue.Contains(keyword))
                    Queue.Enqueue(keyword);

            if (assets != null)
            {
                if (Assets == null)
                    Assets = [.. assets];
                else
                    foreach (var asset in assets)
                        Assets.Add(asset);
            }

            // Each request starts a pass; a fault in the pass is reported instead of being lost
            // with the task.
            ProcessQueue().ContinueWith(task =>
            {
                if (task.IsFaulted)
                    Global.ReportError("LookupKeywords: " + task.Exception.GetBaseException().Message);
            });
        });

        /// <summary>
        /// Works through the queue in lookups of at most MaxKeywordsPerLookup keywords; one pass
        /// at a time, and a running pass also takes keywords queued meanwhile. Each lookup asks the
        /// keyword service (ESP SearchKeywords, POST) for the keywords' terms, keeps them in Found
        /// and reports the keywords' status change; keywords of a failed lookup are retried.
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
                    List<string> keywords = [];
                    // For example, 250 queued keywords give lookups of 100, 100 and 50.
                    lock (Queue)
                        while (Queue.Count > 0 && keywords.Count < MaxKeywordsPerLookup)
                            keywords.Add(Queue.Dequeue());
                    if (keywords.Count == 0)
                        break;

                    BeingProcessed = [.. keywords];
                    try
                    {
                        ESP_SubmissionKeywords reply = await ESPCmd.SearchKeywords(keywords, Cancellation.Token);
                        foreach (string keyword in keywords)
                            Found[keyword] = reply?.keywords != null && reply.keywords.TryGetValue(keyword, out var terms) ? terms : new List<ESP_SubmissionTerm>();
                        Result = MacroResult.OK;
                    }
                    catch (Exception e) when (e is ESP_RequestFailed || e is System.Net.Http.HttpRequestException)
                    {
                        Result = ESPAuth.Default.IsLoggedIn ? MacroResult.Failed : MacroResult.LoginError;
                        // Failed is changed under the Queue lock because RequestRetry reads and
                        // clears it under the same lock.
                        lock (Queue)
                            (Failed ??= []).UnionWith(keywords);
                        // Change restarts the one-shot timer, so several failures in a row lead to
                        // one retry 10 seconds after the last failure.
                        RetryTimer.Change(TimeSpan.FromSeconds(10), Timeout.InfiniteTimeSpan);
                    }
                    // Raised for failed lookups as well, so listeners learn that these keywords
                    // are no longer being processed.
                    KeywordStatusChanged?.Invoke(keywords);
                    BeingProcessed = null;
                }
            }
            finally
            {
                base.Unlock();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestRetry()
        {
            HashSet<string> queued;

            lock (Queue)
            {
                // While keywords still wait, the failed ones stay in Failed and nothing is
                // requeued.
                if (Queue.Count > 0)
                    return;

                if (Failed == null)
                    return;

                Queue = new(queued = [..Failed]);
                Failed = null;
            }

            // The queue already holds these keywords, so Request adds none; it only starts a pass
            // over them.
            Request(queued);

            RetriesLeft--;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRetryTimer(object data)
        {
            if (RetriesLeft > 0)
                RequestRetry();
        }
    }
}
