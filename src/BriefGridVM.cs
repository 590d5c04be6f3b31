using System;
using System.Linq;
using System.Runtime.CompilerServices;
using AppKit;
using EldaTro.Shared;

namespace EldaTro
{
    //Brief Grid ViewModel
    public class BriefGridVM : GridVM<Brief>
    {
        /// <summary>
        /// The grid of the catalogue's briefs, filtered by the media type and type filters and the search words.
        /// </summary>
        public BriefGridVM(NSDMTableView tableView, FilterDataDelegate getFilterData = null)
            : base(tableView, ViewSectionID.Briefs, getFilterData)
        {
            AllowMultiSelect = true;
            Reload();
        }

        /// <summary>BriefSort's own comparison (its direction 0 is ascending) where it has one, else by property.</summary>
        protected override FastSort<Brief> Sorter
        {
            get
            {
                var sort = new BriefSort(SortAscending ? 0 : 1, SortPropertyName);
                return sort.HasColumnComparison ? sort : new FastSort<Brief>(SortAscending ? 1 : -1, SortPropertyName);
            }
        }

        protected override System.Collections.Generic.IEnumerable<ColumnID?> HeaderContextMenuItems() => BriefGrid.PossibleColumns;

        /// <summary>
        /// Shown when its media type and its type are wanted (Options' brief list filters) and the search words match.
        /// </summary>
        protected override bool PassesFilter(Brief item)
        {
            int typeFlag = item.Type == BriefType.CustomContent ? Options.BriefListTypeFlag_CustomContent : Options.BriefListTypeFlag_Creative;
            if (!item.AllowShowInList || (App.CUR.Options.BriefListTypeFlags & typeFlag) == 0)
                return false;
            FilterData filter = FilterData;
            return filter == null || filter.Matches(item.Title, item.Headline, item.Body, item.ESPID);
        }

        //----------------------------------------------------------------- UpdateContent()
        #region Event Handlers
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateContent()
        {
            // Rebind calls back here once the rows are bound; the list is filled only on a reload.
            if (rebinding)
                return;
            rebinding = true;
            try { Fill(); }
            finally { rebinding = false; }
        }

        bool rebinding;

        /// <summary>The catalogue's briefs, sorted as the grid is.</summary>
        void Fill()
        {
            ReloadItems(App.CUR.Briefs.AsList);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Reload()
        {
            // A reload always rebuilds all columns and data rather than refreshing only the rows.
            UpdateContent();
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Unload()
        {
            base.Unload();
        }
    }
}
