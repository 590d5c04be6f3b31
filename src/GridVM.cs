/*
 * Drives an NSTableView as both its delegate and its data source, showing the items in BoundList
 * after they pass the subclass's filter and are sorted by its sorter. The grid reads column
 * widths, column order and sort state from the current ViewSetting when it is built, and Unload
 * writes them back. The constructor restores the sort, installs the custom header and its menu,
 * registers the grid with the table and adds the columns. Content arrives either whole through
 * ReloadItems or as collection-change events through Items_CollectionChanged, and both paths call
 * Rebind, which reloads the table and then runs the subclass's UpdateContent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using AppKit;
using EldaTro.Shared;
using Foundation;
using CoreAnimation;
using CoreGraphics;
using CoreFoundation;
using WebKit;
using static EldaTro.FastMetaDataShared;

namespace EldaTro
{
    /// <summary>
    /// T must be a reference type so that SelectedItem can return null for "no selection" and the
    /// Replace branch can use as-casts.
    /// </summary>
    public abstract class GridVM<T> : NSTableViewDelegate, ITableVM<T>, IDataGridVM<T>, INSTableViewDataSource where T : class
    {
        public delegate FilterData FilterDataDelegate();

        protected const int RowSizeIDOffset = 100000;
        protected NSTableView TableView;
        /// <summary>
        /// Row i of the table is BoundList[i]. ReloadItems and a Reset event replace the list
        /// object itself, so a reference to the old list goes stale.
        /// </summary>
        protected List<T> BoundList;
        protected NSDMTableHeaderView CustomTableHeaderView;
        private FilterDataDelegate GetFilterDataDelegate;
        private bool AllowItemContextMenuVar;
        public ISelectionHandler<T> SelectionHandler;

        /// <summary>
        /// Names of the notifications a grid posts when its content or its selection changed.
        /// </summary>
        public static readonly string ContentChangedNotification = "GridVM<" + typeof(T).Name + ">.ContentChanged";
        /// <summary>
        /// Each closed generic type gets its own names; for example, a T named Foo gives
        /// "GridVM&lt;Foo&gt;.ContentChanged" and "GridVM&lt;Foo&gt;.SelectionChanged".
        /// </summary>
        public static readonly string SelectionChangedNotification = "GridVM<" + typeof(T).Name + ">.SelectionChanged";

        /// <summary>
        /// Only ReloadItems raises Changed. Updates through Items_CollectionChanged do not raise
        /// it.
        /// </summary>
        private VM.EventHandler ChangedEventHandler;
        /// <summary>
        /// Raised from SelectionDidChange for every selection change the table reports, whether it
        /// came from the user or from code.
        /// </summary>
        private VM.EventHandler SelectionChangedEventHandler;

        /// <summary>
        /// With several handlers attached, the FilterData property gets only the last handler's
        /// result, as with any multicast delegate call.
        /// </summary>
        public event FilterDataDelegate GetFilterData
        {
            add { GetFilterDataDelegate += value; }
            remove { GetFilterDataDelegate -= value; }
        }

        public ViewSectionID ViewSectionID { get; private set; }
        public bool AllowItemContextMenu { set { AllowItemContextMenuVar = value; } }
        public bool AllowMultiSelect { set { TableView.AllowsMultipleSelection = value; } }
        /// <summary>
        /// Count comes from the table's row count, which is refreshed only by ReloadData, so it can
        /// lag behind ItemCount until the next Rebind.
        /// </summary>
        public int Count { get { return (int)TableView.RowCount; } }

        public event VM.EventHandler Changed
        {
            add { ChangedEventHandler += value; }
            remove { ChangedEventHandler -= value; }
        }
        public event VM.EventHandler SelectionChanged
        {
            add { SelectionChangedEventHandler += value; }
            remove { SelectionChangedEventHandler -= value; }
        }

        /// <summary>
        /// These values are the view tags that HeaderMenu stores and that OnContextMenuAction
        /// switches on. Only AutoFit and ShowTooltips get a menu item.
        /// </summary>
        protected enum EnumContextMenu_Header
        {
            AutoFit = -1, InsertMoveColumn = -2, RemoveColumn = -3, ShowTooltips = -4, RowHeight = -5,
        }

        /// <summary>
        /// How a grid shows its items: as a list, or as thumbnails.
        /// </summary>
        public enum Modes { List, Thumbnails }

        /// <summary>
        /// InitSorting restores this sort state, SortDescriptorsChanged updates it, ReloadItems
        /// applies it and Unload saves it.
        /// </summary>
        protected bool SortAscending;
        protected string SortPropertyName;

        /// <summary>
        /// May be null. Sort then leaves BoundList in insertion order, and SortDescriptorsChanged
        /// turns any key into an empty property name.
        /// </summary>
        protected abstract FastSort<T> Sorter { get; }
        /// <summary>
        /// Checked when items are added, by ReloadItems and by Add events. Replaced and moved items
        /// are not checked again.
        /// </summary>
        protected abstract bool PassesFilter(T item);
        public abstract void UpdateContent();
        public abstract void Reload();
        protected abstract IEnumerable<ColumnID?> HeaderContextMenuItems();

        /// <summary>
        /// Vracia aktuálne vybranú položku v priecinku, alebo null ak nie je nič vybrané.
        /// </summary>
        public T SelectedItem
        {
            get
            {
                // SelectedRow is -1 when nothing is selected. With several rows selected, it is
                // the last row added to the selection.
                int i = (int)TableView.SelectedRow;

                if (i >= 0)
                {
                    return BoundList[i];
                }
                else
                    return null;
            }
        }

        object IGridItems.SelectedObject => SelectedItem;

        /// <summary>
        /// The items the grid shows, in display order.
        /// </summary>
        public IList<T> Items => BoundList;

        /// <summary>
        /// The selected items, in display order.
        /// </summary>
        public IList<T> SelectedItemList => TableView.SelectedRows.ToArray().Select(row => (int)row).Where(row => row < BoundList.Count).Select(row => BoundList[row]).ToList();

        /// <summary>
        /// AppKit calls this after every ReloadData. A null BoundList counts as zero rows.
        /// </summary>
        [Export("numberOfRowsInTableView:")]
        public nint GetRowCount(NSTableView tableView) => BoundList?.Count ?? 0;

        /// <summary>
        /// A cell shows the value of the property its column names.
        /// </summary>
        [Export("tableView:objectValueForTableColumn:row:")]
        public NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            if (BoundList == null || row < 0 || row >= BoundList.Count)
                return null;
            // The column identifier is parsed as a ColumnID and mapped to a member name of T, so
            // each column's identifier must name a ColumnID.
            string property = tableColumn.Identifier.GetEnumValue<ColumnID>().GetPropertyName();
            // A public property is tried first and then a public field. If neither exists, member
            // is null and the value becomes null.
            var member = (System.Reflection.MemberInfo)typeof(T).GetProperty(property) ?? typeof(T).GetField(property);
            object value = member is System.Reflection.PropertyInfo p ? p.GetValue(BoundList[(int)row]) : (member as System.Reflection.FieldInfo)?.GetValue(BoundList[(int)row]);
            // Convert.ToString gives an empty string for null, so an in-range row never yields a
            // null cell. For example, an int 42 shows as "42".
            return new NSString(Convert.ToString(value) ?? "");
        }

        /// <summary>
        /// Counts BoundList directly, so it is current even before the table has reloaded.
        /// </summary>
        public int ItemCount
        {
            get
            {
                return BoundList.Count;
            }
        }

        public int SelectedIndex
        {
            get
            {
                // -1 when no row is selected.
                return (int)TableView.SelectedRow;
            }
        }

        public int SelectedItemCount
        {
            get
            {
                return (int)TableView.SelectedRowCount;
            }
        }

        public IList<T> SelectedItems
        {
            set
            {
                // Items not found in BoundList are skipped. IndexOf finds the first equal item, so
                // a duplicate selects only its first row.
                NSMutableIndexSet set = new NSMutableIndexSet();

                foreach (T item in value)
                {
                    var index = BoundList.IndexOf(item);
                    if (index >= 0)
                        set.Add(new nuint((uint)index));
                }

                // Passing false replaces the current selection rather than adding to it.
                TableView.SelectRows(set, false);
            }
        }

        public GridVM(NSTableView tableView, ViewSectionID viewSectionID, FilterDataDelegate getFilterData = null, bool allowItemContextMenu = true)
        {
            TableView = tableView;
            ViewSectionID = viewSectionID;

            // Must run before the first ReloadItems, so that the first load is already sorted by
            // the saved column.
            InitSorting();

            AllowItemContextMenu = allowItemContextMenu;
            GetFilterDataDelegate = getFilterData;

            CustomTableHeaderView = new NSDMTableHeaderView(new CGRect(0, 0, 10000, 30));
            this.TableView.HeaderView = CustomTableHeaderView;
            CustomTableHeaderView.ColumnID = ViewSectionID;

            // Setting Delegate and DataSource to this object makes the table call the exported
            // selectors and overridden delegate methods below.
            TableView.Delegate = this;
            TableView.DataSource = this;

            // Přidá sloupce
            AddTableViewColumns();

            TableView.DoubleClick += TableView_DoubleClick;
            // Built after the columns exist. The header's items act through OnContextMenuAction.
            CustomTableHeaderView.Menu = HeaderMenu();
        }

        /// <summary>
        /// The header's menu: fit the columns to their contents, show cell tooltips. Each item
        /// names its action by the tag of the view it was opened on.
        /// </summary>
        NSMenu HeaderMenu()
        {
            var menu = new NSMenu();
            // Only these two actions are offered. The other EnumContextMenu_Header values get no
            // item.
            foreach (EnumContextMenu_Header action in new[] { EnumContextMenu_Header.AutoFit, EnumContextMenu_Header.ShowTooltips })
            {
                // The title is looked up under a key built from the enum name, for example
                // "GridHeaderAutoFit".
                menu.AddItem(new NSDMHeaderMenuItem(Rsc.GetString("GridHeader" + action, null))
                {
                    Owner = new NSView(new CGRect(0, 0, 1, 1)) { Tag = (int)action },
                    OwnerLocation = new CGPoint(0, 0),
                    Action = new ObjCRuntime.Selector("onContextMenuAction:"),
                    Target = this,
                });
            }
            return menu;
        }

        /// <summary>
        /// Each column as wide as its widest text, header included.
        /// </summary>
        void AutoFitColumns()
        {
            NSFont font = NSFont.SystemFontOfSize(NSFont.SystemFontSize);
            foreach (var column in TableView.TableColumns())
            {
                // Widths are measured in the system font at its default size, starting from the
                // column title.
                float width = column.Title.WidthWithImage(font);
                for (int row = 0; row < BoundList.Count; row++)
                    width = Math.Max(width, (GetObjectValue(TableView, column, row)?.ToString() ?? "").WidthWithImage(font));
                // 10 points of padding are added and the total is rounded up. For example, a
                // widest text of 87.3 becomes Ceiling(97.3) = 98.
                column.Width = (nfloat)Math.Ceiling(width + 10);
            }
        }

        /// <summary>
        /// Saves the layout that the constructor and InitSorting read back, so changes the user
        /// made after construction persist only if this runs.
        /// </summary>
        public virtual void Unload()
        {
            var viewSetting = ViewSetting;

            // Uloží šířky sloupců
            foreach (var column in TableView.TableColumns())
                viewSetting.SetSectionColumnWidth(ViewSectionID, column.Identifier.GetEnumValue<ColumnID>(), (int)column.Width);

            // Uloží pořadí sloupců
            string order = string.Join(".", TableView.TableColumns().Select(x => (int)x.Identifier.GetEnumValue<ColumnID>()));
            // The order is the columns' ColumnID numbers joined by dots, in their current display
            // order; for example, columns 3, 1 and 7 give "3.1.7".
            viewSetting.SetSectionColumnOrder(ViewSectionID, order);

            // Uloží informace o třídění
            viewSetting.SetSectionSort(ViewSectionID, SortPropertyName, SortAscending);
        }

        public void InitSorting()
        {
            var viewSetting = ViewSetting;

            ColumnID? sortColumn;
            // The saved direction is returned and the column comes out through the out parameter.
            // With no saved column, the property name is empty and Sort passes it to the sorter
            // unchanged.
            SortAscending = viewSetting.GetSectionSort(ViewSectionID, out sortColumn);
            SortPropertyName = sortColumn == null ? "" : sortColumn.GetPropertyName();
        }

        protected FilterData FilterData
        {
            get
            {
                // Null when no delegate is attached. Otherwise the delegate is called anew on each
                // read.
                return (GetFilterDataDelegate == null ) ? null : GetFilterDataDelegate() ;
            }
        }

        public void UpdateWebView(WebView webView)
        {
            // With no selection the web view keeps what it showed before.
            if (SelectedItem == null)
                return;

            var htmlTable = SelectedItem?.HtmlTable();
            // A null HtmlTable loads an empty page. The base URL points at a file under
            // cwd/Content, so relative references in the HTML resolve against that folder.
            webView.MainFrame.LoadHtmlString(htmlTable == null ? "" : htmlTable, NSUrl.FromFilename(cwd + @"/Content/StyleAndScripts.html"));
        }

        /// <summary>
        /// Read from the global configuration on each access, so this always reflects the
        /// configuration that is current at the time.
        /// </summary>
        public ViewSetting ViewSetting { get { return Globals.Appl.CurrentConfig.CurrentViewSetting; } }

        protected void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // BoundList and the table are changed only on the main thread. Events raised on other
            // threads are re-dispatched there with the same arguments.
            if (!NSThread.IsMain)
            {
                InvokeOnMainThread(() => Items_CollectionChanged(sender, e));
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // New items are appended at the end, not at NewStartingIndex and not in sort
                    // order. Items that fail PassesFilter are dropped.
                    BoundList.AddRange(e.NewItems.Cast<T>().Where(PassesFilter));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (T dirItem in e.OldItems.Cast<T>())
                    {
                        // Only the first equal occurrence of each removed item is removed. Items
                        // that are not shown, for example because they were filtered out, are
                        // ignored.
                        int index = BoundList.IndexOf(dirItem);
                        if (index >= 0)
                        {
                            BoundList.RemoveAt(index);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Each old item is paired with the new item at the same position. The new item
                    // takes the old one's slot as it is.
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        var dirItem = e.OldItems[i] as T;
                        var index = BoundList.IndexOf(dirItem);
                        if (index >= 0)
                            BoundList[index] = e.NewItems[i] as T;
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    // Only single-item moves are applied. For example, with NewStartingIndex 10
                    // and 4 items left after the removal, Math.Min clamps the insertion to index
                    // 4, the end of the list.
                    if (e.OldItems.Count == 1)
                    {
                        foreach (T dirItem in e.OldItems.Cast<T>())
                        {
                            int index = BoundList.IndexOf(dirItem);
                            if (index >= 0)
                            {
                                BoundList.RemoveAt(index);
                                BoundList.Insert(Math.Min(Math.Max(e.NewStartingIndex, 0), BoundList.Count), dirItem);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // The grid becomes empty. Nothing is reloaded from the source here.
                    BoundList = new List<T> ();
                    break;
            }

            // updejt pohledu vypíná eventy, proto je třeba Rebindnout v main threadu
            InvokeOnMainThread(delegate
            {
                // Runs after the list change, so the table reloads from the updated BoundList.
                Rebind();
            });
        }

        /// <summary>
        /// Fills the grid with the items that pass its filter, sorted as the grid is, and raises
        /// Changed.
        /// </summary>
        public void ReloadItems(IEnumerable<T> items)
        {
            BoundList = new List<T>();
            foreach (T item in items)
                AddToBoundList(item);
            // Sorting before Rebind means the table's first reload already shows the sorted order.
            Sort(SortAscending, SortPropertyName);
            Rebind();
            // Listeners run after the table has reloaded and UpdateContent has finished.
            ChangedEventHandler?.Invoke();
        }

        protected void AddToBoundList(T item)
        {
            if (PassesFilter(item))
            {
                BoundList.Add(item);
            }
        }

        protected void TableView_DoubleClick(object sender, System.EventArgs e)
        {
            // A double click with nothing selected passes null.
            DoubleAction(SelectedItem);
        }

        /// <summary>
        /// Called with the tag of every header menu action after the grid's own handling and before
        /// the rebind.
        /// </summary>
        protected virtual void OnContextMenuRowAction(int tag)
        {
        }

        protected virtual void DoubleAction(T selectedItem)
        {
        }

        public void SelectRow(int row, bool select)
        {
            // The given row becomes the whole selection.
            NSIndexSet set = new NSIndexSet((uint)row);
            TableView.SelectRows(set, false);
        }

        [Export("tableView:setObjectValue:forTableColumn:row:")]
        public void SetObjectValue(NSTableView tableView, NSObject id, NSTableColumn tableColumn, nint row)
        {
        }

        [Export("tableView:sortDescriptorsDidChange:")]
        public void SortDescriptorsChanged(NSTableView tableView, NSSortDescriptor[] oldDescriptors)
        {
            var sorter = Sorter;
            // Only the first sort descriptor is used, and the table is rebound after calling
            // Sort here.
            SortPropertyName = sorter == null ? "" : sorter.GetPropertyName(tableView.SortDescriptors[0].Key);
            SortAscending = tableView.SortDescriptors[0].Ascending;
            Sort(SortAscending, SortPropertyName);
            Rebind();
        }

        public override void SelectionDidChange(NSNotification notification)
        {
            // This is the only place that raises SelectionChanged.
            SelectionChangedEventHandler?.Invoke();
        }

        public override void WillDisplayCell(NSTableView tableView, NSObject cell, NSTableColumn tableColumn, nint row)
        {
            NSTextFieldCell c = cell as NSTextFieldCell;
            if (c != null)
            {
                T item = null;

                if (row < BoundList.Count)
                    item = BoundList[(int)row];

                if (item != null)
                {
                    // Only the row that SelectedRow reports is drawn as focused, even when several
                    // rows are selected.
                    var focused = TableView.SelectedRow == row;

                    // Focus colors apply when the table itself is the window's first responder, or
                    // when the first responder is a view that shares the table's superview.
                    var writeFocusColors = focused && (TableView == TableView.Window?.FirstResponder || (TableView.Superview != null && TableView.Superview == (TableView.Window?.FirstResponder as NSView)?.Superview));

                    // Barvy
                    c.BackgroundColor = item.RowSelectionHighlightColor(writeFocusColors ? 1 : 2);
                    c.TextColor = item.RowSelectionTextColor(writeFocusColors);
                    c.Font = item.RowSelectionFont(writeFocusColors);

                    if (c is NSDMTextFieldCell)
                        (c as NSDMTextFieldCell).ToolTipOn = ViewSetting.ShowTooltips;
                }
            }
        }

        public override void ColumnDidResize(NSNotification notification)
        {
            // The custom header is redrawn after any column resize so that it keeps up with the
            // new widths.
            CustomTableHeaderView.NeedsDisplay = true;
        }

        public void AddTableViewColumns()
        {
            var vs = ViewSetting;
            List<ColumnID> columnIDs = new List<ColumnID>();

            // Columns already in the table, for example ones from the interface file, are kept,
            // and no duplicate is created for them.
            foreach (var column in TableView.TableColumns())
                columnIDs.Add(column.Identifier.GetEnumValue<ColumnID>());

            // Sloupce
            var columns = ViewSectionID.Columns();
            foreach (var column in columns)
            {
                if (columnIDs.IndexOf(column) == -1)
                {
                    // The first column ever added, into an empty table, is flagged as the first
                    // column.
                    bool firstColumn = TableView.TableColumns().Length == 0;

                    var col2 = new NSDMCustomTableColumn(column, firstColumn);
                    TableView.AddColumn(col2);
                    TableView.AutoresizesAllColumnsToFit = true;
                }
            }

            // Šířky sloupců a skrytí/zboorázení
            foreach (var column in TableView.TableColumns())
            {
                // Each width change runs with actions disabled, so the change is not animated.
                CATransaction.Begin();
                CATransaction.DisableActions = true;

                var width = vs.GetSectionColumnWidth(ViewSectionID, column.Identifier.GetEnumValue<ColumnID>());

                // A saved width of 0 marks a column as hidden. The column still gets width 0.
                if (width == 0)
                    column.Hidden = true;

                column.Width = width;

                CATransaction.Commit();
            }
        }

        public void LocalizeColumns()
        {
            // Every column must be an NSDMCustomTableColumn, or the cast throws.
            foreach (var column in TableView.TableColumns())
            {
                ((NSDMCustomTableColumn)column).LocalizeHeader();
            }
        }

        public void Rebind(bool full = false)
        {
            // The table is reloaded before UpdateContent, so subclasses see the new row count.
            TableView.ReloadData();
            UpdateContent();
        }

        protected void Sort(bool ascending, string propertyName)
        {
            // The sorter reorders BoundList in place. The table shows the new order only after the
            // next Rebind.
            if (Sorter != null)
                Sorter.Sort(ascending, propertyName, BoundList);
        }

        [Action("onContextMenuAction:")]
        public void OnContextMenuAction(NSMenuItem item)
        {
            var nsDMMenuItem = (NSDMHeaderMenuItem)item;
            // The action is recovered from the tag of the view found by a hit test of the item's
            // owner at its stored location, which HeaderMenu set up.
            var tag = (int)nsDMMenuItem.Owner.HitTest((CGPoint)nsDMMenuItem.OwnerLocation).Tag;

            switch ((EnumContextMenu_Header)tag)
            {
                case EnumContextMenu_Header.AutoFit:
                    {
                        AutoFitColumns();
                        break;
                    }
                case EnumContextMenu_Header.InsertMoveColumn:
                    {
                        Console.WriteLine("InsertMoveColumn");
                        break;
                    }
                case EnumContextMenu_Header.RemoveColumn:
                    {
                        Console.WriteLine("RemoveColumn");
                        break;
                    }
                case EnumContextMenu_Header.ShowTooltips:
                    {
                        // The new value reaches the cells through WillDisplayCell during the
                        // rebind below.
                        ViewSetting.ShowTooltips = !ViewSetting.ShowTooltips;
                        break;
                    }
                case EnumContextMenu_Header.RowHeight:
                    {
                        Console.WriteLine("RowHeight");
                        break;
                    }
            }

            OnContextMenuRowAction(tag);
            // Every header action ends with a rebind, so changes to widths and settings are
            // redrawn.
            Rebind();
        }
    }
}
