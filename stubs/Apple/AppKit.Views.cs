// Stand-in for AppKit's responders, views and windows, fonts, colours and text attributes, for running the program headless on Linux: nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using SkiaSharp;

namespace AppKit
{
    public class NSResponder : NSObject
    {
        public NSResponder() { } public NSResponder(IntPtr handle) : base(handle) { } public NSResponder(NSCoder coder) : base(coder) { }
        public NSResponder(NSObjectFlag x) : base(x) { }

        public NSMenu Menu { get; set; }
        /// <summary>Where a key this responder does not take goes next.</summary>
        public virtual NSResponder NextResponder => null;
        /// <summary>
        /// Empty in this stub, so mouse events stop here, whereas AppKit's NSResponder passes them
        /// on to the next responder by default.
        /// </summary>
        public virtual void MouseUp(NSEvent theEvent) { }
        public virtual void MouseEntered(NSEvent theEvent) { }
        public virtual void MouseExited(NSEvent theEvent) { }
    }

    [Flags]
    public enum NSViewResizingMask : ulong
    {
        NotSizable = 0, MinXMargin = 1, WidthSizable = 2, MaxXMargin = 4, MinYMargin = 8, HeightSizable = 16, MaxYMargin = 32,
    }

    public enum NSLayoutAttribute : long
    {
        NoAttribute = 0, Left = 1, Right, Top, Bottom, Leading, Trailing, Width, Height, CenterX, CenterY, LastBaseline, FirstBaseline = 12,
    }

    [Flags]
    public enum NSTrackingAreaOptions : ulong
    {
        MouseEnteredAndExited = 0x01, MouseMoved = 0x02, CursorUpdate = 0x04, ActiveWhenFirstResponder = 0x10,
        ActiveInKeyWindow = 0x20, ActiveInActiveApp = 0x40, ActiveAlways = 0x80, AssumeInside = 0x100, InVisibleRect = 0x200,
    }

    public class NSTrackingArea : NSObject
    {
        /// <summary>
        /// All four arguments are dropped in this stub, so no mouse-entered or mouse-exited events
        /// ever come from a tracking area, as they would in AppKit.
        /// </summary>
        public NSTrackingArea(CGRect rect, NSTrackingAreaOptions options, NSObject owner, NSDictionary userInfo) { }
    }

    public class NSView : NSResponder
    {
        readonly List<NSView> subviews = new List<NSView>();
        CGRect frame;
        CGPoint boundsOrigin;
        CALayer layer;
        internal NSWindow ownerWindow;
        internal NSViewController viewController;

        public NSView() { } public NSView(IntPtr handle) : base(handle) { } public NSView(NSCoder coder) : base(coder) { }
        public NSView(NSObjectFlag x) : base(x) { }
        public NSView(CGRect frameRect) { frame = frameRect; }

        public virtual CGRect Frame { get => frame; set => frame = value; }
        /// <summary>
        /// Setting Bounds here resizes the frame too; in AppKit, a new bounds size scales the
        /// view's content and leaves the frame as it was.
        /// </summary>
        public virtual CGRect Bounds
        {
            get => new CGRect(boundsOrigin, frame.Size);
            set { boundsOrigin = value.Location; frame.Size = value.Size; }
        }
        public void SetFrameOrigin(CGPoint newOrigin) { var f = Frame; f.Location = newOrigin; Frame = f; }
        public void SetFrameSize(CGSize newSize) { var f = Frame; f.Size = newSize; Frame = f; }
        internal void SetBoundsOrigin(CGPoint p) => boundsOrigin = p;

        public virtual bool IsFlipped => false;
        public bool Hidden { get; set; }
        public nfloat AlphaValue { get; set; } = 1;
        public bool AutoresizesSubviews { get; set; } = true;
        public bool NeedsDisplay { get; set; }
        public bool NeedsLayout { get; set; }
        public virtual nint Tag { get; set; }
        public string ToolTip { get; set; }
        /// <summary>The view's identifier (NSUserInterfaceItemIdentification).</summary>
        public string Identifier { get; set; }
        public bool WantsLayer { get; set; }
        /// <summary>Views are layer-backed (as on macOS 10.14 and later), so a layer is always there.</summary>
        public CALayer Layer { get => layer ??= new CALayer(); set => layer = value; }

        /// <summary>The view's controller, then its superview (the window, for a content view).</summary>
        public override NSResponder NextResponder => viewController ?? (NSResponder)Superview ?? ownerWindow;

        public NSView[] Subviews => subviews.ToArray();
        public NSView Superview { get; private set; }
        public NSWindow Window
        {
            get { for (var v = this; v != null; v = v.Superview) if (v.ownerWindow != null) return v.ownerWindow; return null; }
        }
        public NSScrollView EnclosingScrollView
        {
            get { for (var v = Superview; v != null; v = v.Superview) if (v is NSScrollView s) return s; return null; }
        }

        public void AddSubview(NSView aView)
        {
            if (aView == null || aView == this) return;
            if (aView.Superview != null) aView.Detach();
            subviews.Add(aView);
            aView.Superview = this;
            aView.ViewDidMoveToSuperview();
        }

        void Detach() { Superview.subviews.Remove(this); Superview = null; }

        /// <summary>A first responder taken out of its window leaves the window the first responder.</summary>
        public void RemoveFromSuperview()
        {
            if (Superview == null) return;
            NSWindow window = Window;
            Detach();
            if (window?.FirstResponder is NSView first && first.Window != window) window.MakeFirstResponder(window);
            ViewDidMoveToSuperview();
        }

        /// <summary>The deepest visible view under aPoint (given in the superview's coordinates).</summary>
        public virtual NSView HitTest(CGPoint aPoint)
        {
            if (Hidden || !Frame.Contains(aPoint)) return null;
            // The point is only shifted by the frame and bounds origins, and IsFlipped is ignored,
            // whereas AppKit accounts for flipping when it maps a point into a view.
            var local = new CGPoint(aPoint.X - Frame.X + boundsOrigin.X, aPoint.Y - Frame.Y + boundsOrigin.Y);
            for (int i = subviews.Count - 1; i >= 0; i--)
                if (subviews[i].HitTest(local) is NSView hit) return hit;
            return this;
        }

        /// <summary>
        /// Both are empty here, while AppKit would install the tracking area and register the view
        /// as a drag destination.
        /// </summary>
        public void AddTrackingArea(NSTrackingArea trackingArea) { }
        public void RegisterForDraggedTypes(string[] newTypes) { }

        public virtual void ViewDidMoveToSuperview() { }
        public virtual void ViewDidEndLiveResize() { }
    }

    public enum NSWindowTitleVisibility : long { Visible = 0, Hidden = 1 }

    public class NSWindow : NSResponder
    {
        NSView contentView;
        CGRect frame;

        public NSWindow() { ContentView = new NSView(); }

        public static NSString DidExposeNotification { get; } = new NSString("NSWindowDidExposeNotification");

        public NSAppearance Appearance { get; set; }
        public NSColor BackgroundColor { get; set; }
        public string Title { get; set; } = "";
        public NSWindowTitleVisibility WindowTitleVisibility { get; set; }
        public CGSize MinSize { get; set; }
        public bool IsVisible { get; private set; }
        public NSWindowController WindowController { get; set; }
        public NSResponder FirstResponder { get; private set; }

        public NSView ContentView
        {
            get => contentView;
            set
            {
                if (contentView != null) contentView.ownerWindow = null;
                contentView = value;
                // Nothing in this stub assigns the window's frame field, so a content view set
                // here is sized 0 by 0, unlike AppKit, where it fills the window's content area.
                if (value != null) { value.ownerWindow = this; value.Frame = new CGRect(0, 0, frame.Width, frame.Height); }
            }
        }

        public CGRect Frame => frame;

        /// <summary>
        /// Always accepts and returns true, whereas AppKit first asks the current responder to
        /// resign and the new one to accept, and returns false if either refuses.
        /// </summary>
        public bool MakeFirstResponder(NSResponder responder) { FirstResponder = responder; return true; }
        public override NSResponder NextResponder => WindowController;

        string Name => Runtime.GetRegisteredName(GetType());

        void Show()
        {
            if (IsVisible) return;
            IsVisible = true;
            NSApplication.SharedApplication.WindowShown(this);
            Console.Out.WriteLine($"window shown: {Name}");
            Console.Out.Flush();
            NSNotificationCenter.DefaultCenter.PostNotificationName(DidExposeNotification, this);
        }

        /// <summary>Whether the window becomes main as well when it is made key. Headless no
        /// window's title bar is clicked, so the main window stays main while it is shown; a
        /// window shown in front of it (About, Preferences, a form) is key only.</summary>
        public virtual bool CanBecomeMainWindow => NSApplication.SharedApplication.MainWindow is not { IsVisible: true } main || main == this;

        public void MakeKeyAndOrderFront(NSObject sender)
        {
            Show();
            NSApplication.SharedApplication.KeyWindow = this;
            if (CanBecomeMainWindow) NSApplication.SharedApplication.MainWindow = this;
        }

        public void OrderOut(NSObject sender)
        {
            if (!IsVisible) return;
            IsVisible = false;
            var app = NSApplication.SharedApplication;
            var other = app.Windows.LastOrDefault(w => w.IsVisible);
            if (app.KeyWindow == this) app.KeyWindow = other;
            if (app.MainWindow == this) app.MainWindow = other;
        }

        /// <summary>Raised when the window closes.</summary>
        public event EventHandler WillClose;

        public void Close()
        {
            if (!IsVisible) return;
            WillClose?.Invoke(this, EventArgs.Empty);
            IsVisible = false;
            Console.Out.WriteLine($"window closed: {Name}");
            Console.Out.Flush();
            NSApplication.SharedApplication.WindowClosed(this);
        }

        /// <summary>Whether the window is zoomed to fill the screen.</summary>
        public bool IsZoomed { get; private set; }

        // The standard actions of the Window menu.
        [Export("performMiniaturize:")]
        public void PerformMiniaturize(NSObject sender)
        {
            // Only writes a line to the console: the window is not miniaturized as it would be in
            // AppKit, and IsVisible stays true.
            Console.Out.WriteLine($"window minimized: {Name}");
            Console.Out.Flush();
        }

        [Export("performZoom:")]
        public void PerformZoom(NSObject sender)
        {
            // Only the IsZoomed flag flips here, whereas AppKit's zoom resizes the window frame.
            IsZoomed = !IsZoomed;
            Console.Out.WriteLine($"window zoomed: {Name} {(IsZoomed ? "in" : "out")}");
            Console.Out.Flush();
        }
    }

    public enum NSTextAlignment : ulong { Left = 0, Right = 1, Center = 2, Justified = 3, Natural = 4 }

    public enum NSLineBreakMode : ulong
    {
        ByWordWrapping = 0, CharWrapping = 1, Clipping = 2, TruncatingHead = 3, TruncatingTail = 4, TruncatingMiddle = 5,
        ByTruncatingTail = TruncatingTail,
    }

    public class NSFont : NSObject
    {
        internal const float DefaultSize = 13;
        NSFont(string name, nfloat size, nfloat weight) { PointSize = size; Weight = weight; }

        public nfloat PointSize { get; }
        public nfloat Weight { get; }
        public static nfloat SystemFontSize => DefaultSize;

        /// <summary>
        /// Measured with SkiaSharp's default typeface whatever name or weight was asked for, so it
        /// can differ from AppKit's value for the system font.
        /// </summary>
        public nfloat Ascender { get { using (var f = new SKFont(SKTypeface.Default, (float)PointSize)) return -f.Metrics.Ascent; } }

        public static NSFont SystemFontOfSize(nfloat fontSize) => new NSFont(".AppleSystemUIFont", fontSize, NSFontWeight.Regular);
        public static NSFont SystemFontOfSize(nfloat fontSize, nfloat weight) => new NSFont(".AppleSystemUIFont", fontSize, weight);
        public static NSFont BoldSystemFontOfSize(nfloat fontSize) => new NSFont(".AppleSystemUIFontBold", fontSize, NSFontWeight.Bold);
    }

    public static class NSFontWeight
    {
        public static nfloat UltraLight => (nfloat)(-0.8);
        public static nfloat Light => (nfloat)(-0.4);
        public static nfloat Regular => 0;
        public static nfloat Bold => (nfloat)0.4;
    }

    public class NSColor : NSObject
    {
        NSColor(string name, double r, double g, double b, double a = 1) { Name = name; RedComponent = (nfloat)r; GreenComponent = (nfloat)g; BlueComponent = (nfloat)b; AlphaComponent = (nfloat)a; }

        public string Name { get; }
        public nfloat RedComponent { get; }
        public nfloat GreenComponent { get; }
        public nfloat BlueComponent { get; }
        public nfloat AlphaComponent { get; }
        public CGColor CGColor => new CGColor(RedComponent, GreenComponent, BlueComponent, AlphaComponent);

        public static NSColor FromRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor(null, (double)red, (double)green, (double)blue, (double)alpha);

        public static NSColor Clear => new NSColor("clearColor", 0, 0, 0, 0);
        public static NSColor White => new NSColor("whiteColor", 1, 1, 1);
        public static NSColor LightGray => new NSColor("lightGrayColor", 2 / 3.0, 2 / 3.0, 2 / 3.0);
        public static NSColor Red => new NSColor("redColor", 1, 0, 0);
        public static NSColor Green => new NSColor("greenColor", 0, 1, 0);
        public static NSColor Blue => new NSColor("blueColor", 0, 0, 1);
        public static NSColor Yellow => new NSColor("yellowColor", 1, 1, 0);
        public static NSColor Orange => new NSColor("orangeColor", 1, 0.5, 0);
        public static NSColor Purple => new NSColor("purpleColor", 0.5, 0, 0.5);
        /// <summary>
        /// These system colours are fixed light-appearance values here, while in AppKit they are
        /// dynamic and follow the appearance.
        /// </summary>
        public static NSColor ControlBackground => new NSColor("controlBackgroundColor", 1, 1, 1);
        public static NSColor ControlText => new NSColor("controlTextColor", 0, 0, 0, 0.85);
        public static NSColor ControlLightHighlight => new NSColor("controlLightHighlightColor", 1, 1, 1);
        public static NSColor PlaceholderText => new NSColor("placeholderTextColor", 0, 0, 0, 0.25);
        public static NSColor SelectedTextBackground => new NSColor("selectedTextBackgroundColor", 179 / 255.0, 215 / 255.0, 1);
        public static NSColor AlternateSelectedControl => new NSColor("alternateSelectedControlColor", 0, 99 / 255.0, 225 / 255.0);
        public static NSColor SelectedControl => new NSColor("selectedControlColor", 179 / 255.0, 215 / 255.0, 1);
    }

    public class NSParagraphStyle : NSObject
    {
        public NSTextAlignment Alignment { get; set; }
        public nfloat LineSpacing { get; set; }
    }

    public class NSMutableParagraphStyle : NSParagraphStyle { }

    public static class NSStringAttributeKey
    {
        public static NSString Font { get; } = new NSString("NSFont");
        public static NSString ForegroundColor { get; } = new NSString("NSColor");
        public static NSString BackgroundColor { get; } = new NSString("NSBackgroundColor");
        public static NSString KerningAdjustment { get; } = new NSString("NSKern");
        public static NSString ParagraphStyle { get; } = new NSString("NSParagraphStyle");
    }

    public class NSStringAttributes : NSObject
    {
        /// <summary>The font and colours a styled text was given (its last ones).</summary>
        public static implicit operator NSStringAttributes(Foundation.NSMutableAttributedString text) => text == null ? null : new NSStringAttributes
        {
            Font = text.AddedAttributes.FindLast(a => a.Name == NSStringAttributeKey.Font).Value as NSFont,
            ForegroundColor = text.AddedAttributes.FindLast(a => a.Name == NSStringAttributeKey.ForegroundColor).Value as NSColor,
        };
        public NSFont Font { get; set; }
        public NSColor ForegroundColor { get; set; }
        public NSColor BackgroundColor { get; set; }
        public NSParagraphStyle ParagraphStyle { get; set; }
    }

    public class NSMenu : NSObject
    {
        public NSMenu() { }
        public NSMenu(string aTitle) { Title = aTitle; }
        public string Title { get; set; } = "";
        public List<NSMenuItem> Items { get; } = new List<NSMenuItem>();
        public void AddItem(NSMenuItem newItem) { if (newItem != null) Items.Add(newItem); }
    }

    public class NSMenuItem : NSObject
    {
        public NSMenuItem() { }
        public NSMenuItem(string title) { Title = title; }
        public nint Tag { get; set; }

        public string Title { get; set; } = "";
        public string ToolTip { get; set; }
        public Selector Action { get; set; }
        public NSObject Target { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Hidden { get; set; }
        public event EventHandler Activated;

        /// <summary>What choosing the item does: raises Activated and sends Action to Target.</summary>
        public void PerformClick()
        {
            if (!Enabled) return;
            Activated?.Invoke(this, EventArgs.Empty);
            if (Action != null) NSApplication.SharedApplication.SendAction(Action, Target, this);
        }
    }

    public class NSToolbarItem : NSObject
    {
        public string Label { get; set; } = "";
        public string ToolTip { get; set; }
        public bool Enabled { get; set; } = true;
        public CGSize MaxSize { get; set; }
        public Selector Action { get; set; }
        public NSObject Target { get; set; }
        public event EventHandler Activated;

        /// <summary>What a click on the item does: raises Activated and sends Action to Target.</summary>
        public void PerformClick()
        {
            Activated?.Invoke(this, EventArgs.Empty);
            if (Action != null) NSApplication.SharedApplication.SendAction(Action, Target, this);
        }
    }

    /// <summary>A drag in progress: what it carries is on its own pasteboard.</summary>
    public class NSDraggingInfo : NSObject
    {
        public NSPasteboard DraggingPasteboard { get; } = new NSPasteboard();
    }
}
