using System;
using System.Collections.Generic;


using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Collections.Concurrent;

namespace EldaTro.Shared {
    /// <summary>
    /// Coalesces bursts of events: each new event restarts the timer, and the queue is flushed only
    /// after a quiet period of the wait time.
    /// </summary>
    public class EventThrottler {
        public delegate void EventAction(ThrottleReason reason, Guid? token);
        protected EventAction ThrottledEventAction;
        protected System.Timers.Timer Timer;
        protected ConcurrentQueue<ThrottleArgs> ThrottleQueue;

        protected void InvokeEvent(ThrottleReason reason, Guid? token) {
            // Handlers always run through the app's Invoke, never directly on the timer thread.
            App.CurrentApp.Invoke(() => ThrottledEventAction(reason, token), true, false);
        }

        public EventThrottler(EventAction eventAction, int waitTime) {
            ThrottledEventAction = eventAction;
            // Timer is always null here; the queue is created with it, so both exist from
            // construction on.
            if(Timer == null) {
                Timer = new System.Timers.Timer(waitTime);
                Timer.Elapsed += this.Timer_Elapsed;
                ThrottleQueue = new ConcurrentQueue<ThrottleArgs>();
            }
        }

        /// <summary>
        /// Quiet period, in milliseconds, of a throttler made without one.
        /// </summary>
        public const int DefaultWaitTime = 250;

        public EventThrottler(EventAction eventAction) : this(eventAction, DefaultWaitTime) {
        }

        /// <summary>
        /// A throttler with the given quiet period.
        /// </summary>
        public static EventThrottler Factory(int waitTime, EventAction eventAction) => new EventThrottler(eventAction, waitTime);

        /// <summary>
        /// Queues an event whose flush runs the given action (it replaces the one the throttler
        /// was made with).
        /// </summary>
        public void Enqueue(EventAction eventAction, ThrottleReason reason, Guid? token = null) {
            ThrottledEventAction = eventAction;
            EventOccurred(reason, token);
        }

        public void EventOccurred(ThrottleReason reason, Guid? token = null) {
            App.CurrentApp.Invoke(delegate {
                // Stopping before starting restarts the countdown, so a steady stream of events
                // keeps postponing the flush.
                Timer.Stop();
                ThrottleQueue.Enqueue(new ThrottleArgs { Reason = reason, Token = token });
                Timer.Start();
            }, true, false);
        }

        private void Timer_Elapsed(object sender = null, ElapsedEventArgs e = null) {
            App.CurrentApp.Invoke(delegate {
                // Stopped first so the flush runs once per quiet period instead of repeating every
                // interval.
                Timer.Stop();

                ThrottleArgs ta;
                // Every queued event is delivered in order; nothing is merged, so duplicates each
                // invoke the action.
                while(ThrottleQueue.TryDequeue(out ta)) {//NOSONAR
                    if(ta != null) {
                        InvokeEvent(ta.Reason, ta.Token);
                    }
                }
            }, true, false);
        }

    }

    public class ObservableCollectionEx<T> : System.Collections.ObjectModel.ObservableCollection<T> {
        public override event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs args) {
            // Each handler is called on its own so one throwing handler does not stop the rest
            // from being notified.
            if(CollectionChanged != null)
                foreach(System.Collections.Specialized.NotifyCollectionChangedEventHandler nh in CollectionChanged.GetInvocationList())
                    try {
                        nh(this, args);
                    }
                    catch { }
        }
    }

    public abstract class ItemThrottler<T> {
        public abstract void ItemsChanged(ThrottleReason reason, IList<T> items = null, Guid? token = null);

        /// <summary>
        /// The reason the next Invoke passes on when it is given none.
        /// </summary>
        public ThrottleReason Reason;

        /// <summary>
        /// Set when the items changed, so their prepared data must be made anew rather than
        /// reused; the preparing side clears it.
        /// </summary>
        public bool ModelChanged;

        /// <summary>
        /// Runs the throttled prepare and action for the items (null: the owner's current ones).
        /// A modelChanged or reason given is stored first; the stored reason is passed on.
        /// </summary>
        public void Invoke(IList<T> items = null, object sender = null, bool? modelChanged = null, ThrottleReason? reason = null, Guid? token = null) {
            if(modelChanged.HasValue)
                ModelChanged = modelChanged.Value;
            if(reason.HasValue)
                Reason = reason.Value;
            ItemsChanged(Reason, items, token);
        }
    }

    public class ItemThrottler<T, V> : ItemThrottler<T> {
        public delegate bool ItemBusy();
        public delegate V ItemPrepare(ThrottleReason reason, IList<T> items);
        public delegate void ItemAction(ThrottleReason reason, V data, Guid? token);

        protected bool Busy;
        protected IList<T> ItemPrepareData;
        protected V ItemActionData;
        protected ItemPrepare ThrottledItemPrepare;
        protected ItemAction ThrottledItemAction;

        public ItemThrottler(ItemPrepare itemPrepare, ItemAction itemAction) {
            ThrottledItemPrepare = itemPrepare;
            ThrottledItemAction = itemAction;
        }

        public override void ItemsChanged(ThrottleReason reason, IList<T> items, Guid? token = null) {
            App.CurrentApp.Invoke(delegate {
                App.CurrentApp.Invoke(async () => {
                    // Waits in 100 ms steps while Busy is set; nothing in this class sets it.
                    while(Busy == true) {
                        await Task.Delay(100);
                    }
                    // Prepare and action run inside the invoked delegate, in the order asked, so the
                    // latest items' page is shown last (on the thread pool an older one could land after it).
                    ItemActionData = ThrottledItemPrepare(reason, items);
                    ThrottledItemAction(reason, ItemActionData, token);
                }, true, false);
            }, true, false);
        }
    }
}
