// Stand-in for AppKit (application, windows, controllers, nib loading, target-action, typed keys, alerts, workspace, pasteboard, images), for running the program headless on Linux.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using SkiaSharp;

namespace AppKit
{
    public class NSApplication : NSResponder
    {
        static NSApplication shared;
        readonly List<NSWindow> windows = new List<NSWindow>();
        bool terminated;

        public static NSApplication SharedApplication => shared ??= new NSApplication();

        public NSApplicationDelegate Delegate { get; set; }
        public NSWindow KeyWindow { get; internal set; }
        public NSWindow MainWindow { get; internal set; }
        /// <summary>
        /// Nothing ever assigns this, so it is always null. In AppKit it holds the event the
        /// application is dispatching at the moment.
        /// </summary>
        public NSEvent CurrentEvent { get; }
        public NSWindow[] Windows => windows.ToArray();

        /// <summary>Marks the calling thread as the main thread and starts afresh: a new shared
        /// application and an empty main-thread queue.</summary>
        public static void Init()
        {
            MainLoop.Reset();
            shared = new NSApplication();
        }

        /// <summary>Creates the class registered as "AppDelegate" as the delegate, fills its
        /// outlets, sends WillFinishLaunching and DidFinishLaunching, then runs the main-thread
        /// queue until Terminate.</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Main(string[] args)
        {
            Runtime.RegisterAssembly(Assembly.GetCallingAssembly());
            if (!MainLoop.HasMainThread) Init();
            var app = SharedApplication;
            if (app.Delegate == null)
            {
                var type = Runtime.GetRegisteredType("AppDelegate");
                if (type != null) Nib.Load(app.Delegate = (NSApplicationDelegate)Activator.CreateInstance(type, true), null, null);
            }
            app.Delegate?.WillFinishLaunching(new NSNotification("NSApplicationWillFinishLaunchingNotification", app));
            if (app.terminated) return;
            app.Delegate?.DidFinishLaunching(new NSNotification("NSApplicationDidFinishLaunchingNotification", app));
            if (app.terminated) return;
            MainLoop.RunUntilStopped();
        }

        public void Terminate(NSObject sender)
        {
            if (terminated) return;
            // AppKit first asks the delegate whether to terminate, then ends the process, and its
            // terminate: never returns. Here nothing is asked: WillTerminate is sent,
            // MainLoop.Stop is called, and control comes back to the caller.
            terminated = true;
            Delegate?.WillTerminate(new NSNotification("NSApplicationWillTerminateNotification", this));
            MainLoop.Stop();
        }

        /// <summary>Headless: no modal session ever runs, so there is none to stop.</summary>
        public void StopModal() { }

        public bool SendAction(string action, NSObject target, NSObject sender) => SendAction(new Selector(action), target, sender);

        /// <summary>Invokes the method exported as action on target; with no target, as AppKit
        /// does: along the key window's chain (its first responder, the window, its controller),
        /// then the main window's, then the application and its delegate.</summary>
        public bool SendAction(Selector action, NSObject target, NSObject sender)
        {
            if (action == null) return false;
            var args = new object[] { sender };
            if (target != null) return Runtime.TrySend(target, action.Name, args, out _);
            // AppKit walks each window's whole responder chain, including the first responder's
            // superviews and the window's delegate. This chain takes only the first responder
            // itself, the window and its controller.
            var chain = new List<NSObject>();
            foreach (var window in new[] { KeyWindow, MainWindow }.Where(w => w != null))
                chain.AddRange(new NSObject[] { window.FirstResponder, window, window.WindowController });
            chain.Add(this);
            chain.Add(Delegate);
            foreach (var responder in chain.Where(r => r != null).Distinct())
                if (Runtime.TrySend(responder, action.Name, args, out _)) return true;
            if (action.Name == "terminate:") { Terminate(sender); return true; }
            return false;
        }

        /// <summary>What typing a key does (test hook): an event carrying the typed characters and
        /// the key's code goes as keyDown: to the key window's first responder (the window when it
        /// has none), then up the responder chain to the first responder that takes it.</summary>
        public void TypeKey(string characters, ushort keyCode)
        {
            var key = new NSEvent(characters, keyCode);
            for (var responder = KeyWindow?.FirstResponder ?? KeyWindow; responder != null; responder = responder.NextResponder)
                if (Runtime.TrySend(responder, "keyDown:", new object[] { key }, out _)) return;
        }

        static void Print(string line) { Console.Out.WriteLine(line); Console.Out.Flush(); }

        // The standard actions of the application menu and the Window menu.
        [Export("hide:")]
        public void Hide(NSObject sender) => Print("application hidden");

        /// <summary>
        /// Like hide: above, these actions only print a line. AppKit would hide the other
        /// applications, show the hidden ones or bring the windows to the front; here no window
        /// changes.
        /// </summary>
        [Export("hideOtherApplications:")]
        public void HideOtherApplications(NSObject sender) => Print("other applications hidden");

        [Export("unhideAllApplications:")]
        public void UnhideAllApplications(NSObject sender) => Print("all applications shown");

        [Export("arrangeInFront:")]
        public void ArrangeInFront(NSObject sender)
        {
            Print("windows brought to front: " + windows.Count(x => x.IsVisible));
        }

        internal void WindowShown(NSWindow w) { if (!windows.Contains(w)) windows.Add(w); }

        internal void WindowClosed(NSWindow w)
        {
            windows.Remove(w);
            var last = windows.LastOrDefault(x => x.IsVisible);
            if (KeyWindow == w) KeyWindow = last;
            if (MainWindow == w) MainWindow = last;
            if (!windows.Any(x => x.IsVisible) && Delegate != null && Delegate.ApplicationShouldTerminateAfterLastWindowClosed(this))
                Terminate(this);
        }
    }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void WillFinishLaunching(NSNotification notification) { }
        public virtual void DidFinishLaunching(NSNotification notification) { }
        public virtual void WillTerminate(NSNotification notification) { }
        public virtual bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) => false;
    }

    /// <summary>What loading a nib does, without nib files: creates the root object registered
    /// under the controller's name less "Controller", one object of each [Outlet]'s declared
    /// type, and sends AwakeFromNib.</summary>
    internal static class Nib
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static string RootName(object controller)
        {
            var name = Runtime.GetRegisteredName(controller.GetType());
            return name.EndsWith("Controller", StringComparison.Ordinal) ? name.Substring(0, name.Length - "Controller".Length) : name;
        }

        public static T CreateRoot<T>(object controller) where T : NSObject, new()
        {
            var type = Runtime.GetRegisteredType(RootName(controller));
            if (type != null && typeof(T).IsAssignableFrom(type) && Create(type, out var obj, out _)) return (T)obj;
            return new T();
        }

        /// <summary>Creates type as the nib runtime would: initWithCoder: first, then the
        /// parameterless, frame and handle constructors.</summary>
        public static bool Create(Type type, out object obj, out Exception error)
        {
            obj = null; error = null;
            if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters || type == typeof(string)) return false;
            var tries = new (Type Arg, object Value)[] { (typeof(NSCoder), null), (null, null), (typeof(CGRect), CGRect.Empty), (typeof(IntPtr), IntPtr.Zero) };
            foreach (var (arg, value) in tries)
            {
                var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, arg == null ? Type.EmptyTypes : new[] { arg }, null);
                if (ctor == null) continue;
                try { obj = ctor.Invoke(arg == null ? null : new[] { arg == typeof(NSCoder) ? new NSCoder() : value }); return true; }
                catch (TargetInvocationException e) { error = e.InnerException ?? e; return false; }
            }
            return false;
        }

        /// <summary>Fills the outlets of owner and root (views go under rootView), then sends
        /// AwakeFromNib to the objects created, the root and the owner.</summary>
        public static void Load(NSObject owner, NSObject root, NSView rootView)
        {
            var created = new List<NSObject>();
            var visited = new HashSet<object>();
            FillOutlets(owner, rootView, created, visited);
            if (root != null) FillOutlets(root, rootView, created, visited);
            foreach (var o in created) o.AwakeFromNib();
            root?.AwakeFromNib();
            owner.AwakeFromNib();
        }

        static void FillOutlets(object owner, NSView root, List<NSObject> created, HashSet<object> visited)
        {
            if (!visited.Add(owner)) return;
            for (var t = owner.GetType(); t != null && t.Assembly != typeof(Nib).Assembly; t = t.BaseType)
                foreach (var p in t.GetProperties(All))
                {
                    if (!p.IsDefined(typeof(OutletAttribute), true) || p.GetIndexParameters().Length > 0) continue;
                    var set = p.GetSetMethod(true);
                    if (set == null) continue;
                    var get = p.GetGetMethod(true);
                    if (get != null && get.Invoke(owner, null) != null) continue;
                    if (!Create(p.PropertyType, out var obj, out var error))
                    {
                        if (error != null) Console.Error.WriteLine($"outlet {t.Name}.{p.Name} not filled: {error.Message}");
                        continue;
                    }
                    set.Invoke(owner, new[] { obj });
                    if (obj is NSView v && root != null && v.Superview == null && v != root) root.AddSubview(v);
                    if (obj is NSObject nso) created.Add(nso);
                    FillOutlets(obj, obj as NSView ?? root, created, visited);
                }
        }
    }

    public class NSWindowController : NSResponder
    {
        NSWindow window;
        bool loading;

        public NSWindowController() { }
        /// <summary>
        /// The nib name is ignored. AppKit loads the window from the named nib, while this stub
        /// builds it later from the window class registered under the controller's name.
        /// </summary>
        public NSWindowController(string windowNibName) { }
        public NSWindowController(NSWindow window) { Window = window; }

        public bool IsWindowLoaded => window != null;

        /// <summary>On first read, "loads the nib": see LoadWindow.</summary>
        public virtual NSWindow Window
        {
            get { if (window == null && !loading) LoadWindowFromNib(); return window; }
            set { window = value; if (value != null) value.WindowController = this; }
        }

        void LoadWindowFromNib()
        {
            loading = true;
            try
            {
                WindowWillLoad();
                LoadWindow();
                if (window == null) return;
                Nib.Load(this, window, window.ContentView);
                WindowDidLoad();
            }
            finally { loading = false; }
        }

        /// <summary>Creates the window class registered under this controller's name less
        /// "Controller" (a plain NSWindow if there is none).</summary>
        public virtual void LoadWindow()
        {
            if (window != null) return;
            Window = Nib.CreateRoot<NSWindow>(this);
        }

        public virtual void WindowWillLoad() { }
        public virtual void WindowDidLoad() { }

        public virtual void ShowWindow(NSObject sender) => Window?.MakeKeyAndOrderFront(sender);

        public virtual void Close() => window?.Close();
    }

    public class NSViewController : NSResponder
    {
        NSView view;
        bool loading;

        public NSViewController() { }
        /// <summary>
        /// Both arguments are ignored. AppKit loads the view from the named nib in that bundle,
        /// while this stub builds it from the view class registered under the controller's name.
        /// </summary>
        public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull) { }

        /// <summary>On first read, "loads the nib": the view class registered under this
        /// controller's name less "Controller", its outlets, AwakeFromNib, ViewDidLoad.</summary>
        public virtual NSView View
        {
            get
            {
                if (view == null && !loading)
                {
                    loading = true;
                    try
                    {
                        LoadView();
                        Nib.Load(this, view, view);
                        ViewDidLoad();
                    }
                    finally { loading = false; }
                }
                return view;
            }
            set { view = value; if (value != null) value.viewController = this; }
        }

        /// <summary>What follows the view's controller: the view's superview (or its window).</summary>
        public override NSResponder NextResponder => view == null ? null : (NSResponder)view.Superview ?? view.ownerWindow;

        public virtual void LoadView()
        {
            if (view == null) View = Nib.CreateRoot<NSView>(this);
        }

        public virtual void ViewDidLoad() { }
    }

    public enum NSAlertStyle : ulong { Warning = 0, Informational = 1, Critical = 2 }
    public enum NSAlertButtonReturn : long { First = 1000, Second = 1001, Third = 1002 }

    public class NSAlert : NSObject
    {
        readonly List<NSButton> buttons = new List<NSButton>();

        /// <summary>Answers RunModal gives next (test hook); when empty it answers the first button.</summary>
        public static Queue<nint> Answers { get; } = new Queue<nint>();

        public string MessageText { get; set; } = "";
        public string InformativeText { get; set; } = "";
        public NSAlertStyle AlertStyle { get; set; }

        public NSButton AddButton(string title)
        {
            var b = new NSButton { Title = title, Tag = (nint)((long)NSAlertButtonReturn.First + buttons.Count) };
            buttons.Add(b);
            return b;
        }

        /// <summary>Headless: writes "alert: message | informative" and answers without blocking.</summary>
        public nint RunModal()
        {
            Console.Out.WriteLine($"alert: {MessageText} | {InformativeText}");
            Console.Out.Flush();
            lock (Answers) return Answers.Count > 0 ? Answers.Dequeue() : (nint)(long)NSAlertButtonReturn.First;
        }
    }

    public enum NSModalResponse : long { Cancel = 0, OK = 1 }

    /// <summary>The save panel: the user names the file to write.</summary>
    public class NSSavePanel : NSObject
    {
        /// <summary>Answers RunModal gives next (test hook): a path to save to, or null for Cancel;
        /// when empty it answers Cancel.</summary>
        public static Queue<string> Answers { get; } = new Queue<string>();

        public string NameFieldStringValue { get; set; } = "";
        public NSUrl DirectoryUrl { get; set; }
        public string[] AllowedFileTypes { get; set; }
        public bool CanCreateDirectories { get; set; }
        /// <summary>The chosen file, once RunModal answered OK.</summary>
        public NSUrl Url { get; private set; }

        /// <summary>Headless: writes "save panel: path" (or "save panel: cancelled") and answers
        /// without blocking.</summary>
        public nint RunModal()
        {
            string path;
            lock (Answers)
                path = Answers.Count > 0 ? Answers.Dequeue() : null;
            Url = path == null ? null : NSUrl.FromFilename(path);
            Console.Out.WriteLine("save panel: " + (path ?? "cancelled"));
            Console.Out.Flush();
            return (nint)(long)(path == null ? NSModalResponse.Cancel : NSModalResponse.OK);
        }
    }

    public class NSWorkspace : NSObject
    {
        public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();
        /// <summary>Every URL asked to open, in order.</summary>
        public static List<string> OpenedUrls { get; } = new List<string>();
        /// <summary>Every file asked to be revealed in the file viewer, in order.</summary>
        public static List<string> RevealedFiles { get; } = new List<string>();

        /// <summary>Headless: records and writes "open url: url"; opens nothing.</summary>
        public bool OpenUrl(NSUrl url)
        {
            if (url == null) return false;
            lock (OpenedUrls) OpenedUrls.Add(url.AbsoluteString);
            Console.Out.WriteLine($"open url: {url.AbsoluteString}");
            Console.Out.Flush();
            return true;
        }

        /// <summary>Headless: records and writes "reveal: path" for each file.</summary>
        public void ActivateFileViewer(NSUrl[] fileUrls)
        {
            foreach (var u in fileUrls ?? new NSUrl[0])
            {
                if (u == null) continue;
                string path = u.IsFileUrl ? u.Path : u.AbsoluteString;
                lock (RevealedFiles) RevealedFiles.Add(path);
                Console.Out.WriteLine($"reveal: {path}");
            }
            Console.Out.Flush();
        }
    }

    public interface INSPasteboardWriting { }

    /// <summary>An in-memory pasteboard: pasteboard type to string.</summary>
    public class NSPasteboard : NSObject
    {
        readonly Dictionary<string, string> contents = new Dictionary<string, string>();
        nint changeCount;

        public static NSPasteboard GeneralPasteboard { get; } = new NSPasteboard();
        public static NSString NSPasteboardTypeString { get; } = new NSString("public.utf8-plain-text");
        public static NSString NSFilenamesType { get; } = new NSString("NSFilenamesPboardType");


        public nint ClearContents() { lock (contents) { contents.Clear(); return ++changeCount; } }

        public bool SetStringForType(string str, string dataType)
        {
            lock (contents) { contents[dataType] = str; changeCount++; }
            return true;
        }

        public string GetStringForType(string dataType) { lock (contents) return contents.TryGetValue(dataType, out var s) ? s : null; }

        readonly Dictionary<string, NSObject> propertyLists = new Dictionary<string, NSObject>();

        /// <summary>Keeps a property list (such as the array of file names of a drag) for the type.</summary>
        public bool SetPropertyListForType(NSObject propertyList, string dataType) { lock (contents) { propertyLists[dataType] = propertyList; changeCount++; } return true; }

        public NSObject GetPropertyListForType(string dataType) { lock (contents) return propertyLists.TryGetValue(dataType, out var p) ? p : null; }

        public bool WriteObjects(INSPasteboardWriting[] objects)
        {
            // Only NSString objects are written, as plain text. AppKit also writes other
            // pasteboard-writing objects, such as URLs and images, which are dropped here.
            foreach (var o in objects ?? new INSPasteboardWriting[0])
                if (o is NSString s) SetStringForType(s, NSPasteboardTypeString);
            return true;
        }
    }

    public class NSPrinter : NSObject
    {
        /// <summary>Headless: no printers.</summary>
        public static string[] PrinterNames { get; } = new string[0];
    }

    public class NSScreen : NSObject
    {
        public static NSScreen MainScreen { get; } = new NSScreen();
        /// <summary>
        /// The scale is fixed at 2 for the only screen there is. AppKit reports each display's own
        /// factor, which is 1 on a screen that is not Retina.
        /// </summary>
        public nfloat BackingScaleFactor { get; } = 2;
    }

    public class NSAppearance : NSObject
    {
        NSAppearance(string name) { Name = name; }
        public string Name { get; }
        public static NSString NameVibrantDark { get; } = new NSString("NSAppearanceNameVibrantDark");
        public static NSString NameVibrantLight { get; } = new NSString("NSAppearanceNameVibrantLight");
        /// <summary>
        /// Any non-null name gives an appearance here. AppKit's appearanceNamed: gives null for a
        /// name it does not know.
        /// </summary>
        public static NSAppearance GetAppearance(NSString name) => name == null ? null : new NSAppearance(name);
    }

    [Flags]
    public enum NSEventModifierMask : ulong
    {
        AlphaShiftKeyMask = 1 << 16, ShiftKeyMask = 1 << 17, ControlKeyMask = 1 << 18, AlternateKeyMask = 1 << 19,
        CommandKeyMask = 1 << 20, NumericPadKeyMask = 1 << 21, HelpKeyMask = 1 << 22, FunctionKeyMask = 1 << 23,
        DeviceIndependentModifierFlagsMask = 0xffff0000,
    }

    /// <summary>Headless: no clicks arrive, so an event carries none; a key typed through
    /// NSApplication.TypeKey carries its characters and code.</summary>
    public class NSEvent : NSObject
    {
        internal NSEvent(string characters, ushort keyCode) { Characters = characters; KeyCode = keyCode; }

        /// <summary>The modifier keys held now; none.</summary>
        public static NSEventModifierMask CurrentModifierFlags { get; }
        public string Characters { get; } = "";
        public ushort KeyCode { get; }
        public nint ClickCount { get; }
        public NSEventModifierMask ModifierFlags { get; }
    }

    public enum NSBitmapImageFileType : ulong { Tiff = 0, Bmp = 1, Gif = 2, Jpeg = 3, Png = 4, Jpeg2000 = 5 }
    public enum NSImageCacheMode : ulong { Default = 0, Always = 1, BySize = 2, Never = 3 }
    public enum NSCompositingOperation : ulong { Clear = 0, Copy = 1, SourceOver = 2 }

    public static class NSColorSpace
    {
        public static readonly string DeviceRGB = "NSDeviceRGBColorSpace";
    }

    public class NSImageRep : NSObject
    {
        public CGSize Size { get; set; }
    }

    /// <summary>A bitmap image representation over a SkiaSharp bitmap.</summary>
    public class NSBitmapImageRep : NSImageRep
    {
        internal SKBitmap Bitmap { get; private set; }

        internal NSBitmapImageRep(SKBitmap bitmap) { SetBitmap(bitmap); }

        public NSBitmapImageRep(NSData data)
        {
            var bmp = data == null ? null : SKBitmap.Decode(data.ToArray());
            if (bmp == null) throw new ArgumentException("NSBitmapImageRep: the data is not an image it can read");
            SetBitmap(bmp);
        }

        /// <summary>Copies the pixels in rect from the context that has the focus.</summary>
        public NSBitmapImageRep(CGRect rect)
        {
            int w = Math.Max(1, (int)rect.Width), h = Math.Max(1, (int)rect.Height);
            var bmp = new SKBitmap(w, h, SKColorType.Rgba8888, SKAlphaType.Premul);
            bmp.Erase(SKColors.Transparent);
            var src = NSGraphicsContext.CurrentContext?.Bitmap;
            if (src != null)
                using (var c = new SKCanvas(bmp))
                    SkiaDrawing.Blit(c, src, SkiaDrawing.ToSkia(rect, src.Height), new SKRect(0, 0, w, h), null);
            SetBitmap(bmp);
        }

        public NSBitmapImageRep(IntPtr planes, nint width, nint height, nint bps, nint spp, bool alpha, bool isPlanar, string colorSpaceName, nint rBytes, nint pBits)
        {
            // Only width, height and alpha are used, and the buffer is always 8-bit RGBA. AppKit
            // lays the representation out from the sample, plane, colour-space and row arguments,
            // and uses the given planes' memory when that is not null.
            var bmp = new SKBitmap((int)width, (int)height, SKColorType.Rgba8888, alpha ? SKAlphaType.Premul : SKAlphaType.Opaque);
            bmp.Erase(alpha ? SKColors.Transparent : SKColors.Black);
            SetBitmap(bmp);
        }

        void SetBitmap(SKBitmap bmp) { Bitmap = bmp; Size = new CGSize(bmp.Width, bmp.Height); }

        public static NSString CompressionFactor { get; } = new NSString("NSImageCompressionFactor");

        public bool DrawInRect(CGRect rect) => NSGraphicsContext.CurrentContext?.Draw(Bitmap, rect, CGRect.Empty, NSCompositingOperation.SourceOver, 1) ?? false;

        /// <summary>Encodes the bitmap: JPEG (quality from CompressionFactor) or PNG.</summary>
        public NSData RepresentationUsingTypeProperties(NSBitmapImageFileType storageType, NSDictionary properties)
        {
            SKEncodedImageFormat format;
            switch (storageType)
            {
                case NSBitmapImageFileType.Jpeg: format = SKEncodedImageFormat.Jpeg; break;
                case NSBitmapImageFileType.Png: format = SKEncodedImageFormat.Png; break;
                // TIFF, BMP, GIF and JPEG 2000 give null here, though AppKit encodes each of them.
                default: return null;
            }
            var factor = (properties?[CompressionFactor] as NSNumber)?.DoubleValue ?? 1.0;
            int quality = (int)Math.Round(Math.Clamp(factor, 0, 1) * 100);
            using (var data = Bitmap.Encode(format, quality))
                return data == null ? null : NSData.FromArray(data.ToArray());
        }
    }

    /// <summary>A drawing destination: a SkiaSharp canvas over a bitmap.</summary>
    public class NSGraphicsContext : NSObject
    {
        [ThreadStatic] static NSGraphicsContext current;
        [ThreadStatic] static Stack<NSGraphicsContext> saved;

        internal readonly SKBitmap Bitmap;
        readonly SKCanvas canvas;

        internal NSGraphicsContext(SKBitmap bitmap) { Bitmap = bitmap; canvas = new SKCanvas(bitmap); }

        public static NSGraphicsContext CurrentContext { get => current; set { current?.canvas.Flush(); current = value; } }
        public static NSGraphicsContext FromBitmap(NSBitmapImageRep bitmapRep) => new NSGraphicsContext(bitmapRep.Bitmap);

        public static void GlobalSaveGraphicsState() => (saved ??= new Stack<NSGraphicsContext>()).Push(current);
        public static void GlobalRestoreGraphicsState() => CurrentContext = saved != null && saved.Count > 0 ? saved.Pop() : null;

        internal bool Draw(SKBitmap image, CGRect dst, CGRect src, NSCompositingOperation op, nfloat alpha)
        {
            if (image == null) return false;
            var srcRect = src.IsEmpty ? new SKRect(0, 0, image.Width, image.Height) : SkiaDrawing.ToSkia(src, image.Height);
            // Every operation but Copy draws as SourceOver. Clear therefore paints the image over
            // the destination instead of clearing it as AppKit does.
            using (var paint = new SKPaint { BlendMode = op == NSCompositingOperation.Copy ? SKBlendMode.Src : SKBlendMode.SrcOver, Color = SKColors.White.WithAlpha((byte)Math.Round(Math.Clamp((double)alpha, 0, 1) * 255)) })
                SkiaDrawing.Blit(canvas, image, srcRect, SkiaDrawing.ToSkia(dst, Bitmap.Height), paint);
            canvas.Flush();
            return true;
        }
    }

    /// <summary>An image: its own bitmap (after LockFocus) or its representations.</summary>
    public class NSImage : NSObject
    {
        readonly List<NSImageRep> reps = new List<NSImageRep>();
        SKBitmap own;

        public NSImage() { }
        public NSImage(CGSize size) { Size = size; }
        public NSImage(NSData data) { var bmp = data == null ? null : SKBitmap.Decode(data.ToArray()); if (bmp != null) Adopt(bmp); }
        public NSImage(string fileName) { var bmp = File.Exists(fileName) ? SKBitmap.Decode(fileName) : null; if (bmp != null) Adopt(bmp); }

        void Adopt(SKBitmap bmp) { own = bmp; Size = new CGSize(bmp.Width, bmp.Height); }

        public CGSize Size { get; set; }
        public string Name { get; private set; }
        public NSImageCacheMode CacheMode { get; set; }

        internal SKBitmap Bitmap => own ?? reps.OfType<NSBitmapImageRep>().FirstOrDefault()?.Bitmap;

        public CGImage CGImage => Bitmap == null ? null : new CGImage(Bitmap);

        public void AddRepresentation(NSImageRep imageRep)
        {
            if (imageRep == null) return;
            reps.Add(imageRep);
            if (Size.IsEmpty) Size = imageRep.Size;
        }

        /// <summary>A bundled Resources/name(.png) if there is one, else a 1x1 blank placeholder.</summary>
        public static NSImage ImageNamed(string name)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (var file in new[] { name, name + ".png" })
            {
                var path = Path.Combine(dir, file ?? "");
                if (name != null && File.Exists(path) && SKBitmap.Decode(path) is SKBitmap bmp) { var i = new NSImage(); i.Adopt(bmp); i.Name = name; return i; }
            }
            // AppKit gives null when no image has the name. Here a transparent 1x1 image carrying
            // the name comes back instead.
            var blank = new SKBitmap(1, 1, SKColorType.Rgba8888, SKAlphaType.Premul);
            blank.Erase(SKColors.Transparent);
            var img = new NSImage(); img.Adopt(blank); img.Name = name;
            return img;
        }

        /// <summary>Makes this image's bitmap the current drawing context.</summary>
        public void LockFocus()
        {
            if (own == null)
            {
                own = new SKBitmap(Math.Max(1, (int)Size.Width), Math.Max(1, (int)Size.Height), SKColorType.Rgba8888, SKAlphaType.Premul);
                own.Erase(SKColors.Transparent);
                var old = reps.OfType<NSBitmapImageRep>().FirstOrDefault()?.Bitmap;
                if (old != null) using (var c = new SKCanvas(own)) SkiaDrawing.Blit(c, old, null, new SKRect(0, 0, own.Width, own.Height), null);
            }
            NSGraphicsContext.GlobalSaveGraphicsState();
            NSGraphicsContext.CurrentContext = new NSGraphicsContext(own);
        }

        public void UnlockFocus() => NSGraphicsContext.GlobalRestoreGraphicsState();

        public void Draw(CGRect dstSpacePortionRect, CGRect srcSpacePortionRect, NSCompositingOperation operation, nfloat delta)
            => NSGraphicsContext.CurrentContext?.Draw(Bitmap, dstSpacePortionRect, srcSpacePortionRect, operation, delta);
    }
}
