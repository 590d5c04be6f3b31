// Stand-in for Foundation (NSObject, strings, URLs, data, notifications, the main-thread run loop), for running the program headless on Linux.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using AppKit;
using CoreGraphics;
using SkiaSharp;

namespace Foundation
{
    /// <summary>The one main-thread queue: actions posted from anywhere, run by the thread that
    /// NSApplication.Init marked as the main thread (in NSApplication.Main).</summary>
    internal static class MainLoop
    {
        static readonly object gate = new object();
        static Queue<Action> queue = new Queue<Action>();
        static Thread mainThread;
        static bool stopped;

        public static bool HasMainThread => mainThread != null;
        public static bool IsMainThread => mainThread == null || Thread.CurrentThread == mainThread;

        public static void Reset()
        {
            lock (gate) { mainThread = Thread.CurrentThread; queue = new Queue<Action>(); stopped = false; }
        }

        public static void Enqueue(Action action)
        {
            if (action == null) return;
            lock (gate) { queue.Enqueue(action); Monitor.PulseAll(gate); }
        }

        /// <summary>Inline on the main thread; from another thread, queued and waited for.</summary>
        public static void Invoke(Action action)
        {
            if (action == null) return;
            if (IsMainThread) { action(); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Enqueue(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        static Action Next(bool wait)
        {
            lock (gate)
            {
                while (queue.Count == 0)
                {
                    if (!wait || stopped) return null;
                    Monitor.Wait(gate);
                }
                return stopped && wait ? null : queue.Dequeue();
            }
        }

        public static void RunUntilStopped()
        {
            for (var a = Next(true); a != null; a = Next(true)) a();
        }

        public static void Stop()
        {
            lock (gate) { stopped = true; Monitor.PulseAll(gate); }
        }
    }

    public class NSObjectFlag
    {
        public static readonly NSObjectFlag Empty = new NSObjectFlag();
    }

    public class NSCoder : NSObject { }

    public class NSThread : NSObject
    {
        /// <summary>True on the thread NSApplication.Init marked as the main thread (or when none is marked yet).</summary>
        public static bool IsMain => MainLoop.IsMainThread;
    }

    public class NSObject : IDisposable
    {
        static long lastHandle;

        /// <summary>
        /// Handle is a number taken from one shared counter, not the pointer to a native object
        /// that the real binding holds, so it only tells instances apart.
        /// </summary>
        public NSObject() { Handle = (IntPtr)Interlocked.Increment(ref lastHandle); }
        public NSObject(IntPtr handle) { Handle = handle != IntPtr.Zero ? handle : (IntPtr)Interlocked.Increment(ref lastHandle); }
        /// <summary>
        /// The coder is ignored and a blank object is made, whereas the real constructor restores
        /// the object from the coder's archive.
        /// </summary>
        public NSObject(NSCoder coder) : this() { }
        public NSObject(NSObjectFlag x) : this() { }

        public IntPtr Handle { get; private set; }
        /// <summary>
        /// Gives only the type name, while Foundation's description also shows the object's
        /// address.
        /// </summary>
        public virtual string Description => GetType().Name;

        public virtual void AwakeFromNib() { }

        public void InvokeOnMainThread(Action action) => MainLoop.Invoke(action);
        public void BeginInvokeOnMainThread(Action action) => MainLoop.Enqueue(action);

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        /// <summary>
        /// Does nothing here, unlike the real binding, which releases the native object when
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class OutletAttribute : Attribute
    {
        public OutletAttribute() { }
        public OutletAttribute(string name) { Name = name; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string selector) { Selector = selector; }
        public string Selector { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ActionAttribute : ExportAttribute
    {
        public ActionAttribute() { }
        public ActionAttribute(string selector) : base(selector) { }
    }

    public class NSString : NSObject, INSPasteboardWriting
    {
        readonly string value;
        /// <summary>
        /// A null string becomes an empty one in this stub, whereas the real NSString constructor
        /// throws ArgumentNullException.
        /// </summary>
        public NSString(string str) { value = str ?? ""; }

        public static implicit operator string(NSString s) => s?.value;
        public static explicit operator NSString(string s) => s == null ? null : new NSString(s);
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is NSString s && s.value == value;
        public override int GetHashCode() => value.GetHashCode();

        /// <summary>
        /// Only the font's point size is used: the text is always measured in Skia's default
        /// typeface, so the width and the line-spacing height can differ from what the named font
        /// would give in AppKit.
        /// </summary>
        public CGSize StringSize(NSStringAttributes attributes) => TextMetrics.Measure(value, attributes?.Font);

        /// <summary>A native copy of the string for P/Invoke callers.</summary>
        public static IntPtr CreateNative(string str) => str == null ? IntPtr.Zero : Marshal.StringToHGlobalAuto(str);
    }

    internal static class TextMetrics
    {
        public static CGSize Measure(string text, NSFont font)
        {
            using (var f = new SKFont(SKTypeface.Default, (float)(font?.PointSize ?? NSFont.DefaultSize)))
            {
                float w = string.IsNullOrEmpty(text) ? 0 : f.MeasureText(text);
                return new CGSize(w, f.Spacing);
            }
        }
    }

    public struct NSRange
    {
        public nint Location, Length;
        public NSRange(nint start, nint len) { Location = start; Length = len; }
    }

    public class NSAttributedString : NSObject
    {
        public NSAttributedString(string str) { Value = str ?? ""; }
        public NSAttributedString(string str, NSStringAttributes attributes) : this(str) { Attributes = attributes; }
        public string Value { get; protected set; }
        public NSStringAttributes Attributes { get; }
        public nint Length => Value.Length;
        public CGSize Size => TextMetrics.Measure(Value, Attributes?.Font);
        public override string ToString() => Value;
    }

    public class NSMutableAttributedString : NSAttributedString
    {
        public NSMutableAttributedString(string str) : base(str) { }
        public NSMutableAttributedString(string str, NSStringAttributes attributes) : base(str, attributes) { }
        public List<(NSString Name, NSObject Value, NSRange Range)> AddedAttributes { get; } = new List<(NSString, NSObject, NSRange)>();
        /// <summary>
        /// Only records the attribute in AddedAttributes; Value and Attributes stay as they were,
        /// whereas Foundation applies the attribute to the characters in the range.
        /// </summary>
        public void AddAttribute(NSString attributeName, NSObject value, NSRange range) => AddedAttributes.Add((attributeName, value, range));
    }

    public class NSNumber : NSObject
    {
        readonly double value;
        /// <summary>
        /// A float is widened and kept as a double, so unlike Foundation the number does not
        /// remember its original type, and Equals compares the stored doubles.
        /// </summary>
        public NSNumber(double value) { this.value = value; }
        public NSNumber(float value) { this.value = value; }
        public static NSNumber FromNFloat(nfloat value) => new NSNumber((double)value);
        public double DoubleValue => value;
        public override string ToString() => value.ToString(CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is NSNumber n && n.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public class NSData : NSObject
    {
        readonly byte[] bytes;
        NSData(byte[] bytes) { this.bytes = bytes ?? new byte[0]; }
        public static NSData FromArray(byte[] buffer) => new NSData((byte[])buffer?.Clone());
        public nuint Length => (nuint)bytes.Length;
        public byte[] ToArray() => (byte[])bytes.Clone();

        /// <summary>Writes the bytes to path; atomically through a temporary file.</summary>
        public bool Save(string file, bool auxiliaryFile)
        {
            try
            {
                if (!auxiliaryFile) { File.WriteAllBytes(file, bytes); return true; }
                var tmp = file + ".tmp" + Guid.NewGuid().ToString("N");
                File.WriteAllBytes(tmp, bytes);
                File.Move(tmp, file, true);
                return true;
            }
            catch (IOException) { return false; }
            catch (UnauthorizedAccessException) { return false; }
        }
    }

    public class NSDate : NSObject
    {
        static readonly DateTime reference = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public NSDate() : this(DateTime.UtcNow) { }
        NSDate(DateTime utc) { SecondsSinceReferenceDate = (utc - reference).TotalSeconds; }
        public double SecondsSinceReferenceDate { get; }
        public static NSDate Now => new NSDate();

        public static explicit operator NSDate(DateTime dt)
        {
            if (dt.Kind == DateTimeKind.Unspecified) throw new ArgumentException("DateTime.Kind must be Utc or Local", nameof(dt));
            return new NSDate(dt.ToUniversalTime());
        }
        public static explicit operator DateTime(NSDate d) => reference.AddSeconds(d.SecondsSinceReferenceDate);
        public override string ToString() => ((DateTime)this).ToString("yyyy-MM-dd HH:mm:ss +0000", CultureInfo.InvariantCulture);
    }

    public class NSUrl : NSObject
    {
        readonly Uri uri;
        readonly string text;

        public NSUrl(string urlString)
        {
            text = urlString ?? throw new ArgumentNullException(nameof(urlString));
            Uri.TryCreate(urlString, UriKind.Absolute, out uri);
        }

        public static NSUrl FromFilename(string path) => new NSUrl(new Uri(System.IO.Path.GetFullPath(path)).AbsoluteUri);

        public string AbsoluteString => uri?.AbsoluteUri ?? text;
        public string Host => uri == null || string.IsNullOrEmpty(uri.Host) ? null : uri.Host;
        public string Path => uri != null ? Uri.UnescapeDataString(uri.AbsolutePath) : text;
        public bool IsFileUrl => uri?.IsFile ?? false;

        /// <summary>As Foundation: "/" first, then each path segment.</summary>
        public string[] PathComponents
        {
            get
            {
                if (uri == null) return null;
                var parts = uri.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString);
                return new[] { "/" }.Concat(parts).ToArray();
            }
        }

        public override string ToString() => AbsoluteString;
        public override bool Equals(object obj) => obj is NSUrl u && u.AbsoluteString == AbsoluteString;
        public override int GetHashCode() => AbsoluteString.GetHashCode();
    }

    public class NSUrlRequest : NSObject
    {
        public NSUrlRequest(NSUrl url) { Url = url; }
        public NSUrl Url { get; }
    }

    /// <summary>An AppleScript. Headless: running it writes "apple script: source" and does nothing else.</summary>
    public class NSAppleScript : NSObject
    {
        readonly string source;
        public NSAppleScript(string source) { this.source = source; }
        public NSAppleEventDescriptor ExecuteAndReturnError(out NSDictionary errorInfo)
        {
            errorInfo = null;
            Console.Out.WriteLine($"apple script: {source}");
            Console.Out.Flush();
            return new NSAppleEventDescriptor();
        }
    }

    public class NSAppleEventDescriptor : NSObject { }

    public class NSDictionary : NSObject
    {
        protected readonly Dictionary<NSObject, NSObject> items = new Dictionary<NSObject, NSObject>();
        public NSDictionary() { }

        public static NSDictionary FromObjectsAndKeys(NSObject[] objects, NSObject[] keys)
        {
            if (objects == null || keys == null || objects.Length != keys.Length) throw new ArgumentException("objects and keys must have the same length");
            var d = new NSDictionary();
            for (int i = 0; i < keys.Length; i++) d.items[keys[i]] = objects[i];
            return d;
        }

        public nuint Count => (nuint)items.Count;
        public NSObject this[NSObject key] => key != null && items.TryGetValue(key, out var v) ? v : null;
    }

    public class NSIndexSet : NSObject
    {
        protected readonly SortedSet<nuint> indexes = new SortedSet<nuint>();
        public NSIndexSet() { }
        public NSIndexSet(uint index) { indexes.Add(index); }
        public NSIndexSet(nint index) { indexes.Add((nuint)index); }
        public nuint Count => (nuint)indexes.Count;
        public nuint[] ToArray() => indexes.ToArray();
    }

    public class NSMutableIndexSet : NSIndexSet
    {
        public NSMutableIndexSet() { }
        public void Add(nuint index) => indexes.Add(index);
    }

    public class NSSortDescriptor : NSObject
    {
        public NSSortDescriptor(string key, bool ascending) { Key = key; Ascending = ascending; }
        public string Key { get; }
        public bool Ascending { get; }
    }

    public class NSNotification : NSObject
    {
        public NSNotification(string name, NSObject obj = null) { Name = name; Object = obj; }
        public string Name { get; }
        public NSObject Object { get; }
    }

    public class NSNotificationEventArgs : EventArgs
    {
        public NSNotificationEventArgs(NSNotification notification) { Notification = notification; }
        public NSNotification Notification { get; }
    }

    public class NSNotificationCenter : NSObject
    {
        class Observer : NSObject { public string Name; public Action<NSNotification> Handler; public NSObject Sender; }
        readonly List<Observer> observers = new List<Observer>();

        public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter();

        public NSObject AddObserver(NSString aName, Action<NSNotification> notify, NSObject fromObject = null)
        {
            var o = new Observer { Name = aName, Handler = notify, Sender = fromObject };
            lock (observers) observers.Add(o);
            return o;
        }

        public void RemoveObserver(NSObject observer) { lock (observers) observers.RemoveAll(o => o == observer); }

        /// <summary>Calls, on the posting thread, each observer of that name (or of all names)
        /// whose sender filter is null or this sender.</summary>
        public void PostNotificationName(string name, NSObject sender)
        {
            var n = new NSNotification(name, sender);
            Observer[] matching;
            lock (observers) matching = observers.Where(o => (o.Name == null || o.Name == name) && (o.Sender == null || o.Sender == sender)).ToArray();
            foreach (var o in matching) o.Handler?.Invoke(n);
        }
    }

    public class NSRunLoop : NSObject
    {
        public static NSRunLoop Main { get; } = new NSRunLoop();
    }

    public class NSBundle : NSObject
    {
        public static NSBundle MainBundle { get; } = new NSBundle();

        /// <summary>The Info.plist keys, answered from the entry assembly's name and version.</summary>
        public NSObject ObjectForInfoDictionary(string key)
        {
            var asm = Assembly.GetEntryAssembly();
            if (asm == null) return null;
            var name = asm.GetName();
            var info = asm.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
            switch (key)
            {
                case "CFBundleName":
                case "CFBundleExecutable":
                    return new NSString(name.Name);
                case "CFBundleShortVersionString":
                    return new NSString(info != null ? info.Split('+')[0] : name.Version?.ToString(3));
                case "CFBundleVersion":
                    return name.Version == null ? null : new NSString(name.Version.ToString());
                default:
                    return null;
            }
        }
    }

    public struct NSOperatingSystemVersion
    {
        public nint Major, Minor, PatchVersion;
        public NSOperatingSystemVersion(nint major, nint minor, nint patchVersion) { Major = major; Minor = minor; PatchVersion = patchVersion; }
    }

    public class NSProcessInfo : NSObject
    {
        public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo();
        /// <summary>The macOS version the program believes it runs on.</summary>
        public NSOperatingSystemVersion OperatingSystemVersion { get; } = new NSOperatingSystemVersion(10, 15, 7);
    }
}
