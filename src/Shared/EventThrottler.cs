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
                    // Prepare runs inside the invoked delegate, and only the action itself goes to
                    // the thread pool.
                    ItemActionData = ThrottledItemPrepare(reason, items);
                    await Task.Run(() => ThrottledItemAction(reason, ItemActionData, token));
                }, true, false);
            }, true, false);
        }
    }
}
