/*
 * Toolbar view models. MultiTermBoxCompare orders term boxes by their Term, MultiTermBoxVM is the
 * base for a term box whose count fills or empties in single-select mode, and MainToolbarVM runs
 * the batch pop-up. The pop-up is rebuilt from Admin.IDs in name order on load, on active-batch
 * changes and, through a throttler, after collection changes, with its own SelectionChanged
 * suppressed meanwhile. A user pick writes Admin.SelectedBatch, and index 0 or below means no
 * batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using static EldaTro.AppDelegate;

namespace EldaTro.Shared
{
    public class MultiTermBoxCompare : IComparer<FlowPanelItemVM<Term>>
    {
        AssetDigest Digest;
        public MultiTermBoxCompare(AssetDigest digest) { Digest = digest; }

        /// <summary>
        /// Boxes follow the order of their terms.
        /// </summary>
        public int Compare(FlowPanelItemVM<Term> x, FlowPanelItemVM<Term> y) => Comparer<Term>.Default.Compare(x?.Key, y?.Key);
    }

    public abstract class MultiTermBoxVM : FlowPanelItemVM<Term>
    {
        /// <summary>
        /// Written only through MaxCount and read by OnSelectionChanged; it stays 0 until set.
        /// </summary>
        int maxCount;

        /// <summary>
        /// True while the box shows a mixed state, whose selection changes are not the user's.
        /// </summary>
        protected bool InIntermediate;

        public abstract string Text { get; set; }
        public int MaxCount { set { maxCount = value; } }
        public abstract int Count { get; set; }

        public abstract bool? Selected { get; }
        public abstract bool? SilentSelected { set; }
        public bool SingleSelect { get; }

        protected void OnSelectionChanged(bool? selected)
        {
            // Changes made during an intermediate state, or with no value, are ignored. In
            // single-select mode, a selection sets Count to the maximum when it is below it.
            // Example: maxCount 5, Count 2 and selected true give Count 5.
            if (InIntermediate || !selected.HasValue)
                return;

            if (SingleSelect)
            {
                if (selected.Value && Count < maxCount)
                    Count = maxCount;
                else
                    Count = 0;
            }

        }

        public abstract bool Enabled { set; }
        public abstract string ToolTip { set; }
        public abstract string Background { set; }

        protected void UpdateUI()
        {

        }

        public override FlowPanelItemType Type { get; }

        /// <summary>
        /// A term box has nothing to set up before its view is made.
        /// </summary>
        public override void Init() { }
    }

    public class MainToolbarVM : VM
    {
        public IButtonVM CreateBatch;
        public ChoiceVM<Batch> Batches;
        public IButtonVM ShowAllBatches;

        /// <summary>
        /// Created in OnLoad with RefreshBatches as its callback, so a burst of collection changes
        /// ends in one refresh.
        /// </summary>
        EventThrottler BatchListEventThrottler;
        /// <summary>
        /// True while Refresh repopulates the pop-up, so the selection changes that Refresh makes
        /// are not written back to Admin.
        /// </summary>
        protected bool SuspendSelectionChangedEvent;

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnLoad()
        {
            ShowAllBatches.Clicked += ShowAllBatches_Clicked;
            CreateBatch.Clicked += CreateBatch_Clicked;

            BatchListEventThrottler = EventThrottler.Factory(Constants.BatchListRefreshThrottleInterval, RefreshBatches);
            Batches.SelectionChanged += Batches_SelectionChanged;
            // Unthrottled, so a Reset is handled at once, and the throttler then schedules the
            // full refresh.
            App.CUR.Batches.CollectionChangedUnthrottled += BatchList_Changed;
            App.CUR.Admin.ActiveBatchChanged += Admin_ActiveBatchChanged;
            CompanyBound_StatusChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnUnload()
        {
            ShowAllBatches.Clicked -= ShowAllBatches_Clicked;
            CreateBatch.Clicked -= CreateBatch_Clicked;
            Batches.SelectionChanged -= Batches_SelectionChanged;
            App.CUR.Batches.CollectionChangedUnthrottled -= BatchList_Changed;
            App.CUR.Admin.ActiveBatchChanged -= Admin_ActiveBatchChanged;
        }

        /// <summary>
        /// A batch added, renamed or removed lists the batches again, once per burst of changes.
        /// </summary>
        void BatchList_Changed(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Batches_CollectionChanged(sender, e);
            BatchListEventThrottler.EventOccurred(ThrottleReason.ModelToView);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void ShowAllBatches_Clicked()
        {
            // With nothing selected in the pop-up, Admin leaves batch editing. Otherwise all
            // batches are shown, and if that changed the active batch, the selection handler is
            // run directly.
            if (Batches.SelectedIndex < 0)
                Admin.BatchEditExitToAllBatchEditing();
            else
            {
                Batch last = SelectedBatch;
                Admin.BatchShowAll();
                if (last != SelectedBatch)
                    Batches_SelectionChanged();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void CreateBatch_Clicked() => Admin.BatchEditCreateNew();

        [MethodImpl(MethodImplOptions.NoInlining)] public void Localize()
        {
            UpdateShowAllBatchesButton();
            CreateBatch.Caption = Loc.GetString("Create New");
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void UpdateShowAllBatchesButton()
        {
            // The caption follows IsAllBatchSelected, so each path that can change the active
            // batch calls this afterwards.
            ShowAllBatches.Text = Loc.GetString(IsAllBatchSelected ? "Back to Last Selection" : "Show All");
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void Batches_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Reset rebuilds here; other actions wait for the throttled refresh.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                Batches.Clear();
                Batches.Populate(Order.Select(Admin.IDs), Table.Batch);
                // The multiple-batches choice carries a null value, the same as the no-batch
                // choice.
                Batches.AddExtraChoice(Loc.GetString("[multiple batches]"), ManyBatches);
                UpdateShowAllBatchesButton();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void Assets_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                ListedBatches = null;
                UpdateShowAllBatchesButton();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void Admin_ActiveBatchChanged()
        {
            Refresh();
            UpdateShowAllBatchesButton();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected void Batches_SelectionChanged()
        {
            if (!SuspendSelectionChangedEvent)
            {
                int idx = Batches.SelectedIndex;
                switch (idx)
                {
                    // Index 0 (the all-batches choice) and -1 both clear the active batch, and any
                    // later index selects its batch.
                    case var _ when idx > 0:
                        Admin.SelectedBatch = Batches.Selected;
                        break;
                    default:
                        Admin.SelectedBatch = null;
                        break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void RefreshBatches(ThrottleReason reason, Guid? token = default)
        {
            Refresh();
            UpdateShowAllBatchesButton();
        }

        /// <summary>
        /// The "[multiple batches]" choice has no batch.
        /// </summary>
        static readonly Batch ManyBatches = null;

        /// <summary>
        /// The batches the list shows; null until listed again.
        /// </summary>
        protected List<Batch> ListedBatches;

        /// <summary>
        /// The active batch.
        /// </summary>
        protected Batch SelectedBatch => Admin.SelectedBatch;

        /// <summary>
        /// True when no batch is active, so all batches show.
        /// </summary>
        protected bool IsAllBatchSelected => SelectedBatch == null;

        /// <summary>
        /// Batch IDs in name order.
        /// </summary>
        static class Order
        {
            /// <summary>
            /// IDs with no batch are dropped, the rest are sorted by name ignoring case in the
            /// current culture, and the result is materialised with ToList. Example: "beta" and
            /// "Alpha" come out as Alpha, beta.
            /// </summary>
            public static IEnumerable<Guid> Select(IEnumerable<Guid> ids) => ids.Select(id => Table.Batch(id)).Where(b => b != null).OrderBy(b => b.Name, StringComparer.CurrentCultureIgnoreCase).Select(b => b.ID).ToList();
        }

        /// <summary>
        /// Catalogue lookups by ID.
        /// </summary>
        static class Table
        {
            /// <summary>
            /// A linear search of the current catalogue. It returns null when the app, its batch
            /// list or the ID is missing.
            /// </summary>
            public static Batch Batch(Guid id) => App.CUR?.Batches?.AsList.Find(b => b.ID == id);
        }

        /// <summary>
        /// Lists the catalogue's batches and selects the active one, without writing the selection
        /// back.
        /// </summary>
        protected void Refresh()
        {
            // Does nothing before the pop-up is bound.
            if (Batches == null)
                return;
            // The finally block clears the flag even if populating throws, so user picks are not
            // ignored afterwards.
            SuspendSelectionChangedEvent = true;
            try
            {
                Batches.Clear();
                // The pop-up's first item is its placeholder; the first choice stands for all batches.
                Batches.AddItem("");
                Batches.AddItem("", null);
                Batches.Populate(Order.Select(Admin.IDs), Table.Batch);
                // ListedBatches keeps the order of Admin.IDs, unlike the pop-up's name order.
                ListedBatches = Admin.IDs.Select(Table.Batch).Where(b => b != null).ToList();
                Batches.SelectedValue = SelectedBatch;
                // No active batch: the all-batches choice, from which Show All goes back.
                if (SelectedBatch == null)
                    Batches.SelectedIndex = 0;
            }
            finally
            {
                SuspendSelectionChangedEvent = false;
            }
        }

        /// <summary>
        /// The account or its catalogue changed: lists the batches again.
        /// </summary>
        void CompanyBound_StatusChanged()
        {
            // Refreshes first so the button caption reads the current active batch.
            Refresh();
            UpdateShowAllBatchesButton();
        }
    }
}
