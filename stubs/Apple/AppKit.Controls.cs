// Stand-in for AppKit's controls, cells, tables and outlines, split, tab, scroll and text views, for running the program headless on Linux: values are stored, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    /// <summary>
    /// Imitates AppKit controls for a headless run by keeping each control's values in fields and
    /// lists. Click, keystroke and selection methods change that state, then raise a C# event, post
    /// to the default notification centre, or send an Objective-C selector through Runtime.TrySend.
    /// Table and outline views get their row counts and items by sending data-source selectors, and
    /// report selection changes by sending a selector to their delegate.
    /// </summary>
    public enum NSBezelStyle : ulong { Rounded = 1, RegularSquare = 2, Disclosure = 5, ShadowlessSquare = 6, Circular = 7, TexturedSquare = 8, HelpButton = 9, SmallSquare = 10, TexturedRounded = 11, RoundRect = 12, Recessed = 13, RoundedDisclosure = 14, Inline = 15 }
    public enum NSBoxType : ulong { NSBoxPrimary = 0, NSBoxSecondary = 1, NSBoxSeparator = 2, NSBoxOldStyle = 3, NSBoxCustom = 4 }
    public enum NSCellImagePosition : ulong { NoImage = 0, ImageOnly = 1, ImageLeft = 2, ImageRight = 3, ImageBelow = 4, ImageAbove = 5, ImageOverlaps = 6, ImageLeading = 7, ImageTrailing = 8 }
    public enum NSCellStateValue : long { Mixed = -1, Off = 0, On = 1 }
    public enum NSControlSize : ulong { Regular = 0, Small = 1, Mini = 2, Large = 3 }
    public enum NSImageScale : ulong { ProportionallyDown = 0, AxesIndependently = 1, None = 2, ProportionallyUpOrDown = 3 }
    public enum NSProgressIndicatorStyle : ulong { Bar = 0, Spinning = 1 }
    public enum NSScrollerStyle : long { Legacy = 0, Overlay = 1 }
    public enum NSTitlePosition : ulong { NoTitle = 0, AboveTop = 1, AtTop = 2, BelowTop = 3, AboveBottom = 4, AtBottom = 5, BelowBottom = 6 }

    public class NSCell : NSObject
    {
        public NSCell() { } public NSCell(IntPtr handle) : base(handle) { } public NSCell(NSCoder coder) : base(coder) { }
        public NSCell(NSObjectFlag x) : base(x) { }

        public NSFont Font { get; set; } = NSFont.SystemFontOfSize(NSFont.SystemFontSize);
        public NSLineBreakMode LineBreakMode { get; set; }
        public virtual void DrawInteriorWithFrame(CGRect cellFrame, NSView inView) { }
    }

    public class NSActionCell : NSCell
    {
        public NSActionCell() { } public NSActionCell(IntPtr handle) : base(handle) { } public NSActionCell(NSCoder coder) : base(coder) { }
        public NSActionCell(NSObjectFlag x) : base(x) { }
    }

    public class NSButtonCell : NSActionCell
    {
        public NSColor BackgroundColor { get; set; }
    }

    public class NSTextFieldCell : NSActionCell
    {
        public NSTextFieldCell() { } public NSTextFieldCell(IntPtr handle) : base(handle) { } public NSTextFieldCell(NSCoder coder) : base(coder) { }
        public NSTextFieldCell(NSObjectFlag x) : base(x) { }

        public NSColor BackgroundColor { get; set; }
        public NSColor TextColor { get; set; }
        public string PlaceholderString { get; set; }
    }

    public class NSComboBoxCell : NSTextFieldCell { }

    public class NSControl : NSView
    {
        NSCell cell;
        string stringValue = "";
        NSAttributedString attributed;

        public NSControl() { } public NSControl(IntPtr handle) : base(handle) { } public NSControl(NSCoder coder) : base(coder) { }
        public NSControl(NSObjectFlag x) : base(x) { } public NSControl(CGRect frameRect) : base(frameRect) { }

        internal virtual NSCell MakeCell() => new NSActionCell();
        public NSCell Cell { get => cell ??= MakeCell(); set => cell = value; }

        public Selector Action { get; set; }
        public NSObject Target { get; set; }
        public event EventHandler Activated;

        /// <summary>Observers of a control's notifications, through the default notification centre; as in the binding, a handler's sender is null (the control is the notification's Object).</summary>
        public static class Notifications
        {
            internal const string TextDidChange = "NSControlTextDidChangeNotification";
            internal const string TextDidEndEditing = "NSControlTextDidEndEditingNotification";

            public static NSObject ObserveTextDidChange(NSObject objectToObserve, EventHandler<NSNotificationEventArgs> handler) => Observe(TextDidChange, objectToObserve, handler);
            public static NSObject ObserveTextDidEndEditing(NSObject objectToObserve, EventHandler<NSNotificationEventArgs> handler) => Observe(TextDidEndEditing, objectToObserve, handler);

            internal static NSObject Observe(string name, NSObject objectToObserve, EventHandler<NSNotificationEventArgs> handler)
                => NSNotificationCenter.DefaultCenter.AddObserver(new NSString(name), n => handler(null, new NSNotificationEventArgs(n)), objectToObserve);
        }

        public bool Enabled { get; set; } = true;
        public bool Highlighted { get; set; }
        public NSTextAlignment Alignment { get; set; }
        public bool RefusesFirstResponder { get; set; }
        public NSFont Font { get => Cell.Font; set => Cell.Font = value; }
        public NSLineBreakMode LineBreakMode { get => Cell.LineBreakMode; set => Cell.LineBreakMode = value; }

        public virtual string StringValue { get => stringValue; set { stringValue = value ?? ""; attributed = null; } }
        public NSAttributedString AttributedStringValue
        {
            get => attributed ?? new NSAttributedString(StringValue);
            set { StringValue = value?.Value; attributed = value; }
        }
        public double DoubleValue
        {
            get => double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
            set => StringValue = value.ToString(CultureInfo.InvariantCulture);
        }
        public int IntValue { get => (int)DoubleValue; set => StringValue = value.ToString(CultureInfo.InvariantCulture); }
        public nint IntegerValue { get => (nint)(long)DoubleValue; set => StringValue = ((long)value).ToString(CultureInfo.InvariantCulture); }

        /// <summary>
        /// The body is empty in this stub, so the frame never changes; AppKit resizes the control
        /// to fit its content.
        /// </summary>
        public virtual void SizeToFit() { }

        /// <summary>What a click does: raises Activated and sends Action to Target.</summary>
        public virtual void PerformClick(NSObject sender)
        {
            if (!Enabled) return;
            Activated?.Invoke(this, EventArgs.Empty);
            if (Action != null) NSApplication.SharedApplication.SendAction(Action, Target, this);
        }
    }

    public class NSButton : NSControl
    {
        public NSButton() { } public NSButton(IntPtr handle) : base(handle) { } public NSButton(NSCoder coder) : base(coder) { }
        public NSButton(NSObjectFlag x) : base(x) { } public NSButton(CGRect frameRect) : base(frameRect) { }

        internal override NSCell MakeCell() => new NSButtonCell();
        public new NSButtonCell Cell => base.Cell as NSButtonCell;

        public string Title { get; set; } = "Button";
        /// <summary>
        /// The getter builds a new plain attributed string from Title each time, so attributes set
        /// through the setter are lost; AppKit keeps the attributed title as given.
        /// </summary>
        public NSAttributedString AttributedTitle { get => new NSAttributedString(Title); set => Title = value?.Value; }
        public bool AllowsMixedState { get; set; }
        public NSBezelStyle BezelStyle { get; set; } = NSBezelStyle.Rounded;
        public bool Bordered { get; set; } = true;
        public NSImage Image { get; set; }
        public NSImage AlternateImage { get; set; }
        public bool Transparent { get; set; }
        public NSCellImagePosition ImagePosition { get; set; }
        public NSImageScale ImageScaling { get; set; }
        public NSCellStateValue State { get; set; }
    }

    public class NSPopUpButton : NSButton
    {
        readonly List<NSMenuItem> items = new List<NSMenuItem>();

        public nint IndexOfSelectedItem { get; private set; } = -1;
        public nint ItemCount => items.Count;

        /// <summary>Adds an item titled title; the first item added becomes the selected one.</summary>
        public void AddItem(string title)
        {
            // Duplicate titles are kept as separate items here; AppKit's addItemWithTitle: first
            // removes an existing item with the same title.
            items.Add(new NSMenuItem(title));
            if (IndexOfSelectedItem < 0) IndexOfSelectedItem = 0;
        }

        public void RemoveAllItems() { items.Clear(); IndexOfSelectedItem = -1; }
        public void InsertItem(string title, nint index)
        {
            items.Insert((int)Math.Max(0, Math.Min(index, items.Count)), new NSMenuItem(title));
            if (IndexOfSelectedItem >= index) IndexOfSelectedItem++;
            else if (IndexOfSelectedItem < 0) IndexOfSelectedItem = 0;
        }
        public NSMenuItem ItemAt(nint index) => index >= 0 && index < items.Count ? items[(int)index] : null;
        public string ItemTitle(nint index) => ItemAt(index)?.Title;
        public void SelectItem(nint index) => IndexOfSelectedItem = index >= 0 && index < items.Count ? index : -1;
    }

    public class NSTextField : NSControl
    {
        public NSTextField() { } public NSTextField(IntPtr handle) : base(handle) { } public NSTextField(NSCoder coder) : base(coder) { }
        public NSTextField(NSObjectFlag x) : base(x) { } public NSTextField(CGRect frameRect) : base(frameRect) { }

        internal override NSCell MakeCell() => new NSTextFieldCell();

        // The standard Edit actions on a text field being edited; its whole text is the selection.
        [Export("cut:")]
        public void Cut(NSObject sender)
        {
            ToPasteboard("cut");
            StringValue = "";
        }

        [Export("copy:")]
        public void Copy(NSObject sender) => ToPasteboard("copied");

        /// <summary>Puts the field's text on the pasteboard and prints what was done with it.</summary>
        void ToPasteboard(string done)
        {
            NSPasteboard.GeneralPasteboard.ClearContents();
            NSPasteboard.GeneralPasteboard.SetStringForType(StringValue, NSPasteboard.NSPasteboardTypeString);
            Console.Out.WriteLine($"{done}: {StringValue}");
            Console.Out.Flush();
        }

        [Export("paste:")]
        public void Paste(NSObject sender)
        {
            if (NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString) is string text)
                StringValue = text;
            Console.Out.WriteLine($"pasted: {StringValue}");
            Console.Out.Flush();
        }

        [Export("selectAll:")]
        public void SelectAll(NSObject sender)
        {
            Console.Out.WriteLine($"selected all: {StringValue}");
            Console.Out.Flush();
        }

        [Export("delete:")]
        public void Delete(NSObject sender) { if (Editable) TypeText(""); }

        /// <summary>A key typed into the field stays in it, as the field editor takes it: Return
        /// ends editing and sends the action, Tab ends editing, Delete takes off the last character,
        /// other keys that are no text (arrows, function keys) change nothing, characters are typed.</summary>
        [Export("keyDown:")]
        public void KeyDown(NSEvent theEvent)
        {
            string keys = theEvent.Characters ?? "", text = StringValue ?? "";
            if (keys == "\r" || keys == "\t")
            {
                EndEditing();
                if (keys == "\r") PerformClick(this);
            }
            else if (Editable && keys == "\u007f") TypeText(text.Substring(0, Math.Max(0, text.Length - 1)));
            else if (Editable && !keys.Any(c => char.IsControl(c) || c >= '\uf700' && c <= '\uf8ff')) TypeText(text + keys);
        }
        public new NSTextFieldCell Cell => base.Cell as NSTextFieldCell;

        public NSColor BackgroundColor { get; set; }
        public NSColor TextColor { get; set; }
        public bool Bordered { get; set; }
        public bool Editable { get; set; } = true;
        public bool Selectable { get; set; } = true;
        public string PlaceholderString { get => Cell?.PlaceholderString; set { if (Cell != null) Cell.PlaceholderString = value; } }

        public event EventHandler Changed;
        public event EventHandler EditingEnded;

        public void SelectText(NSObject sender) => Window?.MakeFirstResponder(this);

        /// <summary>What typing does: sets the text and raises Changed (test hook).</summary>
        public void TypeText(string text)
        {
            StringValue = text;
            Changed?.Invoke(this, EventArgs.Empty);
            NSNotificationCenter.DefaultCenter.PostNotificationName(Notifications.TextDidChange, this);
        }
        /// <summary>What leaving the field does: raises EditingEnded (test hook).</summary>
        public void EndEditing()
        {
            EditingEnded?.Invoke(this, EventArgs.Empty);
            NSNotificationCenter.DefaultCenter.PostNotificationName(Notifications.TextDidEndEditing, this);
        }
    }

    public class NSSearchField : NSTextField
    {
    }

    public class NSComboBoxDataSource : NSObject
    {
        public virtual nint ItemCount(NSComboBox comboBox) => 0;
        public virtual NSObject ObjectValueForItem(NSComboBox comboBox, nint index) => null;
        public virtual nint IndexOfItem(NSComboBox comboBox, string value) => -1;
        public virtual string CompletedString(NSComboBox comboBox, string uncompletedString) => null;
    }

    public class NSComboBoxDelegate : NSObject
    {
        /// <summary>Asked before the field editor runs a command (Return, Tab, ...); true means handled.</summary>
        public virtual bool DoCommandBySelector(NSControl control, NSTextView textView, Selector commandSelector) => false;
    }

    public class NSComboBox : NSTextField
    {
        readonly List<NSObject> values = new List<NSObject>();

        public NSComboBox() { } public NSComboBox(IntPtr handle) : base(handle) { } public NSComboBox(NSCoder coder) : base(coder) { }
        public NSComboBox(NSObjectFlag x) : base(x) { } public NSComboBox(CGRect frameRect) : base(frameRect) { }

        internal override NSCell MakeCell() => new NSComboBoxCell();
        public new NSComboBoxCell Cell => base.Cell as NSComboBoxCell;

        /// <summary>
        /// This stub never asks DataSource for items; Values and SelectItem use only what Add
        /// stored. In AppKit, a combo box set to use its data source takes its items from it.
        /// </summary>
        public NSComboBoxDataSource DataSource { get; set; }
        public NSComboBoxDelegate Delegate { get; set; }
        public nint SelectedIndex { get; private set; } = -1;
        public NSObject[] Values => values.ToArray();

        public event EventHandler SelectionChanged;

        /// <summary>Observers of a combo box's notifications, through the default notification centre; as in the binding, a handler's sender is null (the combo box is the notification's Object).</summary>
        public static new class Notifications
        {
            internal const string SelectionDidChange = "NSComboBoxSelectionDidChangeNotification";

            public static NSObject ObserveSelectionDidChange(NSObject objectToObserve, EventHandler<NSNotificationEventArgs> handler)
                => NSControl.Notifications.Observe(SelectionDidChange, objectToObserve, handler);
        }

        void RaiseSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            NSNotificationCenter.DefaultCenter.PostNotificationName(Notifications.SelectionDidChange, this);
        }

        public void Add(NSObject obj) { if (obj != null) values.Add(obj); }
        public void RemoveAll() { values.Clear(); SelectedIndex = -1; }

        /// <summary>Selects the item, shows its text and raises SelectionChanged, as AppKit does.</summary>
        public void SelectItem(nint index)
        {
            if (index < 0 || index >= values.Count || index == SelectedIndex) return;
            SelectedIndex = index;
            StringValue = values[(int)index].ToString();
            RaiseSelectionChanged();
        }

        public void DeselectItem(nint index)
        {
            if (index != SelectedIndex || index < 0) return;
            SelectedIndex = -1;
            RaiseSelectionChanged();
        }
    }

    public class NSSegmentedControl : NSControl
    {
        readonly List<(string Label, bool Selected)> segments = new List<(string, bool)>();

        /// <summary>The segments a nib would define are unknown, so the list grows to any index used.</summary>
        void Grow(nint index) { while (segments.Count <= index) segments.Add(("", false)); }

        /// <summary>Setting it adds empty segments or drops the last ones.</summary>
        public nint SegmentCount
        {
            get => segments.Count;
            set { if (value < 0) value = 0; if (value < segments.Count) segments.RemoveRange((int)value, segments.Count - (int)value); else Grow(value - 1); }
        }

        public nint SelectedSegment
        {
            get { if (TrackingMode == NSSegmentSwitchTracking.SelectAny) return lastClicked; var i = segments.FindIndex(s => s.Selected); return i; }
            set
            {
                // With SelectAny it turns that segment on and leaves the others as they are.
                if (TrackingMode == NSSegmentSwitchTracking.SelectAny) { if (value >= 0) { SetSelected(true, value); lastClicked = value; } return; }
                for (int i = 0; i < segments.Count; i++) segments[i] = (segments[i].Label, false);
                if (value >= 0) { Grow(value); segments[(int)value] = (segments[(int)value].Label, true); }
            }
        }

        public void SetLabel(string label, nint segment) { Grow(segment); segments[(int)segment] = (label, segments[(int)segment].Selected); }
        public void SetSelected(bool selected, nint segment) { Grow(segment); segments[(int)segment] = (segments[(int)segment].Label, selected); }
        public bool IsSelectedForSegment(nint segment) => segment >= 0 && segment < segments.Count && segments[(int)segment].Selected;

        public NSSegmentSwitchTracking TrackingMode { get; set; }
        nint lastClicked = -1;

        /// <summary>What a click on a segment does: with SelectAny it turns that segment on or off
        /// and SelectedSegment names it; otherwise it selects only that segment. Then Activated.</summary>
        public void ClickSegment(nint segment)
        {
            Grow(segment);
            if (TrackingMode == NSSegmentSwitchTracking.SelectAny)
            {
                SetSelected(!IsSelectedForSegment(segment), segment);
                lastClicked = segment;
            }
            else
                SelectedSegment = segment;
            PerformClick(this);
        }
    }

    public enum NSSegmentSwitchTracking : ulong { SelectOne = 0, SelectAny = 1, Momentary = 2 }

    public class NSSlider : NSControl
    {
        public double MinValue { get; set; }
        public double MaxValue { get; set; } = 1;
    }

    public class NSDatePicker : NSControl
    {
        public NSDate DateValue { get; set; } = NSDate.Now;
        public NSDate MinDate { get; set; }
        public NSDate MaxDate { get; set; }
    }

    public class NSImageView : NSControl
    {
        public NSImageView() { } public NSImageView(IntPtr handle) : base(handle) { } public NSImageView(NSCoder coder) : base(coder) { }
        public NSImageView(NSObjectFlag x) : base(x) { } public NSImageView(CGRect frameRect) : base(frameRect) { }
        public NSImage Image { get; set; }
    }

    public class NSProgressIndicator : NSView
    {
        public NSProgressIndicator() { }
        public NSProgressIndicator(CGRect frameRect) : base(frameRect) { }
        /// <summary>Keeps the frame: the headless host measures no controls.</summary>
        public void SizeToFit() { }
        public double DoubleValue { get; set; }
        public NSProgressIndicatorStyle Style { get; set; }
        public void StartAnimation(NSObject sender) { }
        public void StopAnimation(NSObject sender) { }
    }

    public class NSBox : NSView
    {
        public NSBox() { Init(); } public NSBox(IntPtr handle) : base(handle) { Init(); } public NSBox(NSCoder coder) : base(coder) { Init(); }
        public NSBox(NSObjectFlag x) : base(x) { Init(); } public NSBox(CGRect frameRect) : base(frameRect) { Init(); }

        void Init() { ContentView = new NSView(); AddSubview(ContentView); }

        public NSView ContentView { get; set; }
        public CGSize ContentViewMargins { get; set; } = new CGSize(5, 5);
        public NSColor BorderColor { get; set; }
        public NSColor FillColor { get; set; }
        public NSBoxType BoxType { get; set; }
        public string Title { get; set; } = "Title";
        public NSFont TitleFont { get; set; } = NSFont.SystemFontOfSize(11);
        public NSTitlePosition TitlePosition { get; set; } = NSTitlePosition.AtTop;
    }

    public class NSClipView : NSView
    {
        public NSView DocumentView { get; set; }
        public void ScrollToPoint(CGPoint newOrigin) => SetBoundsOrigin(newOrigin);
    }

    public class NSScrollView : NSView
    {
        public NSScrollView() { Init(); } public NSScrollView(IntPtr handle) : base(handle) { Init(); }
        public NSScrollView(NSCoder coder) : base(coder) { Init(); } public NSScrollView(NSObjectFlag x) : base(x) { Init(); }
        public NSScrollView(CGRect frameRect) : base(frameRect) { Init(); }

        void Init()
        {
            ContentView = new NSClipView();
            AddSubview(ContentView);
            DocumentView = new NSView();
        }

        public NSClipView ContentView { get; set; }
        /// <summary>The document view a nib gives a scroll view; it sits in the clip view.</summary>
        public NSView DocumentView
        {
            get => ContentView?.DocumentView;
            set { if (ContentView == null) return; ContentView.DocumentView?.RemoveFromSuperview(); ContentView.DocumentView = value; if (value != null) ContentView.AddSubview(value); }
        }
        public NSColor BackgroundColor { get; set; }
        public void FlashScrollers() { }
        public void ReflectScrolledClipView(NSClipView cView) { }
    }

    public class NSScroller : NSControl
    {
        /// <summary>The system setting; overlay scrollers (the default with a trackpad).</summary>
        public static NSScrollerStyle PreferredScrollerStyle { get; } = NSScrollerStyle.Overlay;

        public static nfloat ScrollerWidth(NSControlSize controlSize, NSScrollerStyle scrollerStyle)
        {
            if (scrollerStyle == NSScrollerStyle.Overlay) return 0;
            return controlSize == NSControlSize.Mini ? 9 : controlSize == NSControlSize.Small ? 11 : 15;
        }
    }

    public class NSSplitViewDelegate : NSObject
    {
        public virtual nfloat SetMinCoordinateOfSubview(NSSplitView splitView, nfloat proposedMinimumPosition, nint subviewDividerIndex) => proposedMinimumPosition;
        public virtual nfloat SetMaxCoordinateOfSubview(NSSplitView splitView, nfloat proposedMaximumPosition, nint subviewDividerIndex) => proposedMaximumPosition;
        public virtual bool CanCollapse(NSSplitView splitView, NSView subview) => false;
        public virtual bool ShouldCollapseForDoubleClick(NSSplitView splitView, NSView subview, nint doubleClickAtDividerIndex) => false;
        public virtual bool ShouldHideDivider(NSSplitView splitView, nint dividerIndex) => false;
    }

    public class NSSplitView : NSView
    {
        public NSSplitView() { } public NSSplitView(IntPtr handle) : base(handle) { } public NSSplitView(NSCoder coder) : base(coder) { }
        public NSSplitView(NSObjectFlag x) : base(x) { }

        /// <summary>A collapsed subview is a hidden one.</summary>
        public bool IsSubviewCollapsed(NSView subview) => subview != null && subview.Hidden;
        /// <summary>
        /// The body is empty in this stub, so no divider moves and no subview is resized; AppKit
        /// moves the divider and resizes the subviews.
        /// </summary>
        public void SetPositionOfDivider(nfloat position, nint dividerIndex) { }
    }

    public class NSTabViewItem : NSObject
    {
        public NSTabViewItem() { }
        public string Label { get; set; } = "";
        public NSTabView TabView { get; internal set; }
    }

    public class NSTabViewItemEventArgs : EventArgs
    {
        public NSTabViewItemEventArgs(NSTabViewItem item) { Item = item; }
        public NSTabViewItem Item { get; }
    }

    public class NSTabView : NSView
    {
        readonly List<NSTabViewItem> items = new List<NSTabViewItem>();

        public NSTabViewItem[] TabViewItems => items.ToArray();
        public NSTabViewItem Selected { get; private set; }
        public event EventHandler<NSTabViewItemEventArgs> DidSelect;

        public void Add(NSTabViewItem tabViewItem) { if (tabViewItem == null) return; items.Add(tabViewItem); tabViewItem.TabView = this; }

        /// <summary>Selects the item at index (items a nib would hold are added as needed) and raises DidSelect.</summary>
        public void SelectAt(nint index)
        {
            // AppKit raises a range exception for an index past the end, but this stub adds empty
            // items up to that index instead; a negative index is ignored.
            if (index < 0) return;
            while (items.Count <= index) Add(new NSTabViewItem());
            var item = items[(int)index];
            if (item == Selected) return;
            Selected = item;
            DidSelect?.Invoke(this, new NSTabViewItemEventArgs(item));
        }
    }

    public class NSTextViewDelegate : NSObject
    {
        public virtual void TextDidChange(NSNotification notification) { }
    }

    public class NSTextView : NSView
    {
        string value = "";

        public NSTextViewDelegate Delegate { get; set; }
        public string Value { get => value; set => this.value = value ?? ""; }
        public bool Editable { get; set; } = true;
    }

    public class NSTableColumn : NSObject
    {
        public NSTableColumn() { }
        public NSTableColumn(string identifier) { Identifier = identifier; }
        public string Identifier { get; set; }
        public nfloat Width { get; set; } = 100;
        public bool Hidden { get; set; }
        public NSTableView TableView { get; internal set; }
        public string Title { get; set; } = "";
        public NSSortDescriptor SortDescriptorPrototype { get; set; }
    }

    public class NSTableHeaderView : NSView
    {
        public NSTableHeaderView() { } public NSTableHeaderView(CGRect frameRect) : base(frameRect) { }
    }

    public interface INSTableViewDataSource { }
    public interface INSTableViewDelegate { }

    public class NSTableViewDataSource : NSObject, INSTableViewDataSource
    {
        [Export("numberOfRowsInTableView:")]
        public virtual nint GetRowCount(NSTableView tableView) => 0;
    }

    public class NSTableViewDelegate : NSObject, INSTableViewDelegate
    {
        [Export("tableViewSelectionDidChange:")]
        public virtual void SelectionDidChange(NSNotification notification) { }
        [Export("tableViewColumnDidResize:")]
        public virtual void ColumnDidResize(NSNotification notification) { }
        [Export("tableView:willDisplayCell:forTableColumn:row:")]
        public virtual void WillDisplayCell(NSTableView tableView, NSObject cell, NSTableColumn tableColumn, nint row) { }
    }

    public class NSTableView : NSControl
    {
        readonly List<NSTableColumn> columns = new List<NSTableColumn>();
        readonly SortedSet<nint> selected = new SortedSet<nint>();

        public NSTableView() { } public NSTableView(IntPtr handle) : base(handle) { } public NSTableView(NSCoder coder) : base(coder) { }

        public INSTableViewDataSource DataSource { get; set; }
        public INSTableViewDelegate Delegate { get; set; }
        public NSTableHeaderView HeaderView { get; set; }
        public bool AllowsMultipleSelection { get; set; }
        public bool AutoresizesAllColumnsToFit { get; set; }
        public NSSortDescriptor[] SortDescriptors { get; set; } = new NSSortDescriptor[0];
        public event EventHandler DoubleClick;

        /// <summary>The data source's answer to numberOfRowsInTableView:.</summary>
        public virtual nint RowCount => DataSource != null && Runtime.TrySend(DataSource, "numberOfRowsInTableView:", new object[] { this }, out var n) && n is nint c ? c : 0;

        public nint SelectedRow => selected.Count == 0 ? -1 : selected.Min;
        public nint SelectedRowCount => selected.Count;
        public NSIndexSet SelectedRows
        {
            get { var s = new NSMutableIndexSet(); foreach (var r in selected) s.Add((nuint)r); return s; }
        }

        public NSTableColumn[] TableColumns() => columns.ToArray();
        public void AddColumn(NSTableColumn tableColumn) { if (tableColumn == null) return; columns.Add(tableColumn); tableColumn.TableView = this; }

        public virtual void ReloadData() { }

        public void SelectRows(NSIndexSet indexes, bool byExtendingSelection)
        {
            var rows = (indexes?.ToArray() ?? new nuint[0]).Select(i => (nint)i).Where(i => i < RowCount).ToList();
            SetSelection(byExtendingSelection ? selected.Concat(rows) : rows);
        }

        public void SelectRow(nint row, bool byExtendingSelection)
        {
            if (row < 0 || row >= RowCount) return;
            SetSelection(byExtendingSelection ? selected.Append(row) : new[] { row });
        }

        /// <summary>Changes the selection and, when it changed, tells the delegate.</summary>
        void SetSelection(IEnumerable<nint> rows)
        {
            var next = new SortedSet<nint>(rows);
            if (!AllowsMultipleSelection && next.Count > 1) next = new SortedSet<nint> { next.Max };
            if (next.SetEquals(selected)) return;
            selected.Clear();
            selected.UnionWith(next);
            var note = new NSNotification(SelectionDidChangeName, this);
            // The selection-change notification only goes to SelectionTarget through TrySend and
            // is never posted to the default notification centre; AppKit posts it there as well,
            // so other observers would receive it.
            if (SelectionTarget != null) Runtime.TrySend(SelectionTarget, SelectionDidChangeSelector, new object[] { note }, out _);
        }

        /// <summary>Edit > Select All: every row, when more than one may be selected.</summary>
        [Export("selectAll:")]
        public void SelectAll(NSObject sender)
        {
            if (AllowsMultipleSelection) SetSelection(Enumerable.Range(0, (int)RowCount).Select(r => (nint)r));
            Console.Out.WriteLine($"selected all: {SelectedRowCount} rows");
            Console.Out.Flush();
        }

        internal virtual object SelectionTarget => Delegate;
        internal virtual string SelectionDidChangeName => "NSTableViewSelectionDidChangeNotification";
        internal virtual string SelectionDidChangeSelector => "tableViewSelectionDidChange:";
        /// <summary>Like AppKit, a reload keeps the selected row numbers that still exist.</summary>
        internal void TrimSelection(nint rowCount) => selected.RemoveWhere(r => r >= rowCount);

        /// <summary>What a double click on a row does: raises DoubleClick (test hook).</summary>
        public void PerformDoubleClick() => DoubleClick?.Invoke(this, EventArgs.Empty);
    }

    public class NSOutlineViewDataSource : NSObject { }

    public class NSOutlineViewDelegate : NSObject
    {
        [Export("outlineViewSelectionDidChange:")]
        public virtual void SelectionDidChange(NSNotification notification) { }
    }

    /// <summary>Rows come from the data source's exported outlineView: methods: the top-level
    /// items (nothing expands an item).</summary>
    public class NSOutlineView : NSTableView
    {
        readonly List<NSObject> rows = new List<NSObject>();

        public NSOutlineView() { } public NSOutlineView(IntPtr handle) : base(handle) { }

        public new NSOutlineViewDataSource DataSource { get; set; }
        public new NSOutlineViewDelegate Delegate { get; set; }
        internal override object SelectionTarget => Delegate;

        public override nint RowCount => rows.Count;
        internal override string SelectionDidChangeName => "NSOutlineViewSelectionDidChangeNotification";
        internal override string SelectionDidChangeSelector => "outlineViewSelectionDidChange:";

        public override void ReloadData()
        {
            rows.Clear();
            AddItems();
            TrimSelection(rows.Count);
        }

        void AddItems()
        {
            if (DataSource == null) return;
            if (!Runtime.TrySend(DataSource, "outlineView:numberOfChildrenOfItem:", new object[] { this, null }, out var n) || !(n is nint count)) return;
            for (nint i = 0; i < count; i++)
            {
                Runtime.TrySend(DataSource, "outlineView:child:ofItem:", new object[] { this, i, null }, out var child);
                rows.Add(child as NSObject);
            }
        }

        public NSObject ItemAtRow(nint row) => row >= 0 && row < rows.Count ? rows[(int)row] : null;
    }
}
