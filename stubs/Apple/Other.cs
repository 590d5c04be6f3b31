// Stand-in for CoreFoundation, CoreAnimation, ImageKit and PdfKit, plus the only-imported ImageIO, QuickLook, Vision, CoreMedia, CoreVideo, Accelerate and Xamarin.Mac, for running the program headless on Linux. PdfKit hands its reading and rendering of PDF pages on to pdfinfo and pdftoppm (Debian's poppler-utils).
global using nfloat = System.Runtime.InteropServices.NFloat;

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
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

    /// <summary>A PDF file, read with poppler's pdfinfo (Debian's poppler-utils); a file it cannot read
    /// is refused, as the platform's initializer fails on it.</summary>
    public class PdfDocument : NSObject
    {
        public PdfDocument(NSUrl url)
        {
            DocumentUrl = url;
            string info = Poppler.Run("pdfinfo", url.Path) ?? throw new Exception("pdfinfo cannot read " + url.Path);
            PageCount = Regex.Match(info, @"^Pages:\s+(\d+)", RegexOptions.Multiline) is Match m && m.Success ? int.Parse(m.Groups[1].Value) : 0;
        }
        public NSUrl DocumentUrl { get; }
        public nint PageCount { get; }

        /// <summary>The page at index, with its media box in points, as pdfinfo gives it.</summary>
        public PdfPage GetPage(nint index)
        {
            if (index < 0 || index >= PageCount) return null;
            string n = (index + 1).ToString();
            var size = Regex.Match(Poppler.Run("pdfinfo", "-f", n, "-l", n, DocumentUrl.Path) ?? "", @"size:\s+([\d.]+) x ([\d.]+) pts");
            double Points(int group) => double.Parse(size.Groups[group].Value, CultureInfo.InvariantCulture);
            return new PdfPage { Document = this, Index = index, Bounds = size.Success ? new CGRect(0, 0, Points(1), Points(2)) : CGRect.Empty };
        }
    }

    public class PdfPage : NSObject
    {
        internal PdfDocument Document;
        internal nint Index;
        internal CGRect Bounds;
        public CGRect GetBoundsForBox(PdfDisplayBox box) => Bounds;

        /// <summary>The page rendered by poppler's pdftoppm at the size, in pixels; null when nothing was rendered.</summary>
        public NSImage GetThumbnail(CGSize size, PdfDisplayBox box)
        {
            string prefix = Path.Combine(Path.GetTempPath(), "pdfpage-" + Guid.NewGuid().ToString("N")), n = (Index + 1).ToString();
            Poppler.Run("pdftoppm", "-f", n, "-l", n, "-singlefile", "-png", "-scale-to-x", ((int)size.Width).ToString(), "-scale-to-y", ((int)size.Height).ToString(), Document.DocumentUrl.Path, prefix);
            try { return File.Exists(prefix + ".png") ? new NSImage(prefix + ".png") : null; }
            finally { File.Delete(prefix + ".png"); }
        }
    }

    /// <summary>Runs a poppler-utils program and returns its standard output, or null when it failed.</summary>
    static class Poppler
    {
        internal static string Run(string program, params string[] arguments)
        {
            var info = new ProcessStartInfo(program) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            foreach (string argument in arguments) info.ArgumentList.Add(argument);
            using (var process = Process.Start(info))
            {
                _ = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode == 0 ? output : null;
            }
        }
    }
}

namespace ImageIO { internal static class ImageIOPlaceholder { } }
namespace QuickLook { internal static class QuickLookPlaceholder { } }
namespace Vision { internal static class VisionPlaceholder { } }
namespace CoreMedia { internal static class CoreMediaPlaceholder { } }
namespace CoreVideo { internal static class CoreVideoPlaceholder { } }
namespace Accelerate { internal static class AcceleratePlaceholder { } }
namespace Xamarin.Mac { internal static class XamarinMacPlaceholder { } }
