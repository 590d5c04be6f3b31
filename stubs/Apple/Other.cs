// Stand-in for CoreFoundation, CoreAnimation, ImageKit and PdfKit, plus the only-imported ImageIO, QuickLook, Vision, CoreMedia, CoreVideo, Accelerate and Xamarin.Mac, for running the program headless on Linux.
global using nfloat = System.Runtime.InteropServices.NFloat;

using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace CoreFoundation
{
    public class DispatchQueue : NSObject
    {
        DispatchQueue() { }
        public static DispatchQueue MainQueue { get; } = new DispatchQueue();

        /// <summary>Queues the action for the main-thread loop.</summary>
        public void DispatchAsync(Action action) => MainLoop.Enqueue(action);
    }
}

namespace CoreAnimation
{
    public class CALayer : NSObject
    {
        public CGColor BackgroundColor { get; set; }
        public CGColor BorderColor { get; set; }
        public nfloat BorderWidth { get; set; }
        public nfloat CornerRadius { get; set; }
        public bool MasksToBounds { get; set; }
        public CGRect Frame { get; set; }
    }

    public static class CATransaction
    {
        public static bool DisableActions { get; set; }
        public static void Begin() { }
        public static void Commit() { }
    }
}

namespace ImageKit
{
    public class IKImageBrowserView : NSView
    {
        public void ReloadData() { }
    }
}

namespace PdfKit
{
    public enum PdfDisplayBox : long { Media = 0, Crop = 1, Bleed = 2, Trim = 3, Art = 4 }

    /// <summary>Headless: no PDF engine, so every document has no pages.</summary>
    public class PdfDocument : NSObject
    {
        public PdfDocument(NSUrl url) { DocumentUrl = url; }
        public NSUrl DocumentUrl { get; }
        public nint PageCount => 0;
        public PdfPage GetPage(nint index) => null;
    }

    public class PdfPage : NSObject
    {
        public CGRect Bounds { get; set; }
        public CGRect GetBoundsForBox(PdfDisplayBox box) => Bounds;
        public NSImage GetThumbnail(CGSize size, PdfDisplayBox box) => new NSImage(size);
    }
}

namespace ImageIO { internal static class ImageIOPlaceholder { } }
namespace QuickLook { internal static class QuickLookPlaceholder { } }
namespace Vision { internal static class VisionPlaceholder { } }
namespace CoreMedia { internal static class CoreMediaPlaceholder { } }
namespace CoreVideo { internal static class CoreVideoPlaceholder { } }
namespace Accelerate { internal static class AcceleratePlaceholder { } }
namespace Xamarin.Mac { internal static class XamarinMacPlaceholder { } }
