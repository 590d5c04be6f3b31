using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Timers;

namespace EldaTro.Shared
{
    /// <summary>
    /// Items are keyed by their own id. Change notices go to two events:
    /// CollectionChangedUnthrottled fires at once for every change, while CollectionChanged gets
    /// them in batches after a one-second delay.
    /// </summary>
    public abstract class PersistableRootCollection<T> : PersistableRootObject, INotifyCollectionChanged, IPersistableCollection<T>, IEnumerable<T> where T : PersistableObject, new()
    {
        public event NotifyCollectionChangedEventHandler CollectionChangedUnthrottled;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// The same as CollectionChanged: the throttled change notices.
        /// </summary>
        public event NotifyCollectionChangedEventHandler ObjectsChanged
        {
            add { CollectionChanged += value; }
            remove { CollectionChanged -= value; }
        }

        /// <summary>
        /// The dictionary is concurrent because the throttle timer's Elapsed handler runs on a
        /// thread-pool thread, not on the caller's thread.
        /// </summary>
        protected ConcurrentDictionary<Guid, T> _Dict = new ConcurrentDictionary<Guid, T>();
        public int Count => this._Dict.Count;
        /// <summary>
        /// This is a snapshot copy, so later adds and removes do not show up in a list already
        /// taken.
        /// </summary>
        public List<T> AsList => this._Dict.Values.ToList();
        /// <summary>
        /// This throws KeyNotFoundException for an unknown id rather than returning null.
        /// </summary>
        public T this[Guid id] => this._Dict[id];

        /// <summary>
        /// Whether an item of that ID is in the collection.
        /// </summary>
        public bool Contains(Guid id) => this._Dict.ContainsKey(id);

        /// <summary>
        /// The same items as the dictionary, in order: the order they were added in, unless a
        /// subclass inserts elsewhere (through Insert) to keep its own order. Enumeration and
        /// saving follow this order. It is also the lock object for changes to the collection.
        /// </summary>
        protected List<T> Records = new List<T>();

        protected Timer ThrottleTimer;
        protected ConcurrentQueue<NotifyCollectionChangedEventArgs> ThrottleQueue = new ConcurrentQueue<NotifyCollectionChangedEventArgs>();

        /// <summary>
        /// Appends the item. An item whose id is already in the collection takes the place of the
        /// one stored under that id (adding the same item again only sends a change notice).
        /// </summary>
        public virtual void Add(T item)
        {
            this.Insert(-1, item);
        }

        /// <summary>
        /// Puts the item at the index given in the ordered records (-1 or Count appends); an item
        /// whose id is already in the collection replaces the stored one where it stands.
        /// </summary>
        protected void Insert(int index, T item)
        {
            bool replaced = false;
            lock (this.Records)
            {
                int existingIndex = this._Dict.TryGetValue(item.id, out T existing) ? this.Records.IndexOf(existing) : -1;
                if (existingIndex >= 0)
                {
                    this.Records[existingIndex] = item;
                    replaced = true;
                }
                else if (index < 0 || index >= this.Records.Count)
                    this.Records.Add(item);
                else
                    this.Records.Insert(index, item);
                this._Dict[item.id] = item;
            }
            if (replaced)
                this.NotifyItemChanged(item, true);
            else
                this.NotifyItemAdded(item, true);
        }

        /// <summary>
        /// Removes the item stored under the id given; an unknown id does nothing.
        /// </summary>
        public void Remove(Guid id)
        {
            if (this._Dict.TryGetValue(id, out T item))
                this.NotifyItemRemoved(item, true);
        }

        public void Remove(T item)
        {
            this.Remove(item.id);
        }

        /// <summary>
        /// Enumerates a snapshot of the records in their order, so the collection may change while
        /// a caller enumerates.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            List<T> records;
            lock (this.Records)
                records = new List<T>(this.Records);
            return records.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();

        /// <summary>
        /// Items are written in the order of the records, so a collection read back keeps its
        /// order.
        /// </summary>
        protected override void PersistData(BinaryWriter writer)
        {
            foreach (var item in this)
                item.Persist(writer);
        }

        /// <summary>
        /// Reads back the item records PersistData wrote; the header read before this says how
        /// many there are. Items are added straight to the dictionary without change notices.
        /// </summary>
        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            int count = this.IDto.Elements;
            for (int ii = 0; ii < count; ++ii)
            {
                var item = new T();
                if (!item.Unpersist(reader, persistID))
                    return false;
                lock (this.Records)
                {
                    if (this._Dict.TryGetValue(item.id, out T existing))
                        this.Records.Remove(existing);
                    this.Records.Add(item);
                    this._Dict[item.id] = item;
                }
            }
            return true;
        }

        public void NotifyReset(bool setDiskDirty)
        {
            var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            this.ThrottleCollectionChanged(args, setDiskDirty);
        }

        protected void NotifyItemAdded(T item, bool setDiskDirty, Guid? token = null)
        {
            var args = new NotifyCollectionChangedEventArgsEx(NotifyCollectionChangedAction.Add, item, token);
            this.ThrottleCollectionChanged(args, setDiskDirty);
        }

        public void NotifyItemChanged(T item, bool setDiskDirty, Guid? token = null)
        {
            // Replace is sent with the same item as both the old and the new value, so listeners
            // can't tell what changed, only which item.
            var args = new NotifyCollectionChangedEventArgsEx(NotifyCollectionChangedAction.Replace, item, item, token); // yes, replacing
            this.ThrottleCollectionChanged(args, setDiskDirty);
        }

        /// <summary>
        /// Besides sending the notice, this also takes the item out of the dictionary and the
        /// records. A subclass
        /// must not remove the item itself first and then expect this call to find it.
        /// </summary>
        protected void NotifyItemRemoved(T item, bool setDiskDirty)
        {
            lock (this.Records)
            {
                if (this._Dict.TryRemove(item.id, out T stored))
                    this.Records.Remove(stored);
            }
            var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item);
            this.ThrottleCollectionChanged(args, setDiskDirty);
        }

        public PersistableRootCollection() { }

        public void Clear()
        {
            lock (this.Records)
            {
                this._Dict.Clear();
                this.Records.Clear();
            }
            this.NotifyReset(true);
        }

        /// <summary>
        /// The disk-dirty flag is set before any listener runs, so a listener that saves sees the
        /// change as pending.
        /// </summary>
        private void ThrottleCollectionChanged(NotifyCollectionChangedEventArgs args, bool setDiskDirty)
        {
            if (setDiskDirty)
                this.IsDiskDirty = true;

            if (this.CollectionChangedUnthrottled != null)
                this.CollectionChangedUnthrottled(this, args);

            // Nothing is queued when no throttled listener is attached, so changes made before a
            // listener subscribes are never sent to it.
            if (this.CollectionChanged != null)
            {
                this.ThrottleQueue.Enqueue(args);

                // Only one timer runs at a time. Later changes join the queue and go out with the
                // first change's batch, at most about one second after it.
                if (this.ThrottleTimer == null)
                {
                    // AutoReset is false so the timer fires once. It is dropped in the Elapsed
                    // handler and the next change starts a new one.
                    this.ThrottleTimer = new Timer(1000) { AutoReset = false };
                    this.ThrottleTimer.Elapsed += this.ThrottleTimer_Elapsed;
                    this.ThrottleTimer.Start();
                }
            }
        }

        /// <summary>
        /// This runs on a timer thread, so listeners must move to the UI thread themselves. Notices
        /// that can be throttled are merged into one argument-less notice per action type. Example:
        /// five Adds and two Replaces give one Add notice and one Replace notice. Notices that
        /// can't be throttled are passed on one by one, in order, ahead of the merged ones.
        /// </summary>
        private void ThrottleTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var actions = new Dictionary<NotifyCollectionChangedAction, bool>();
            while (this.ThrottleQueue.TryDequeue(out NotifyCollectionChangedEventArgs arg))
                if (this.CanBeThrottled(arg))
                    actions[arg.Action] = true;
                else
                    this.CollectionChanged(this, arg);

            foreach (var kvp in actions)
                this.CollectionChanged(this, MergedNotice(kvp.Key));

            // The timer is cleared only after the queue is drained. A change queued while draining
            // may be sent now, or wait for the next timer.
            this.ThrottleTimer = null;

        }

        /// <summary>
        /// The argument-less notice of an action: no items (only Reset can be built without item lists).
        /// </summary>
        static NotifyCollectionChangedEventArgs MergedNotice(NotifyCollectionChangedAction action) => action switch
        {
            NotifyCollectionChangedAction.Reset => new NotifyCollectionChangedEventArgs(action),
            NotifyCollectionChangedAction.Replace => new NotifyCollectionChangedEventArgs(action, new List<object>(), new List<object>()),
            NotifyCollectionChangedAction.Move => new NotifyCollectionChangedEventArgs(action, new List<object>(), 0, 0),
            _ => new NotifyCollectionChangedEventArgs(action, new List<object>()),
        };

        /// <summary>
        /// A notice can be merged with others of its action only when it carries nothing a
        /// listener might need: notices with a token (NotifyCollectionChangedEventArgsEx with a
        /// Token) identify who made the change and are passed on one by one.
        /// </summary>
        private bool CanBeThrottled(NotifyCollectionChangedEventArgs args)
        {
            if (args is NotifyCollectionChangedEventArgsEx argsEx && argsEx.Token.HasValue)
                return false;
            return true;
        }

        public override void Persist(BinaryWriter writer)
        {
            // The element count goes into the header before the base class writes, so a reader
            // knows how many item records follow.
            lock (this.Records)
                this.IDto.Elements = this.Records.Count;
            base.Persist(writer);
        }
    }

    /// <summary>
    /// Collection change notice that also carries the token of the caller that made the change,
    /// so that caller can recognise (and skip) its own notices.
    /// </summary>
    public class NotifyCollectionChangedEventArgsEx : NotifyCollectionChangedEventArgs
    {
        public Guid? Token;

        public NotifyCollectionChangedEventArgsEx(NotifyCollectionChangedAction action, object changedItem, Guid? token)
            : base(action, changedItem)
        {
            this.Token = token;
        }

        public NotifyCollectionChangedEventArgsEx(NotifyCollectionChangedAction action, object newItem, object oldItem, Guid? token)
            : base(action, newItem, oldItem)
        {
            this.Token = token;
        }
    }
}
