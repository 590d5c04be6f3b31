// Stand-in for CoreGraphics (geometry, colours, images and bitmap contexts over SkiaSharp), for running the program headless on Linux.
using System;
using System.Globalization;
using Foundation;
using SkiaSharp;

namespace CoreGraphics
{
    public struct CGPoint
    {
        public nfloat X, Y;
        public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }
        public CGPoint(double x, double y) { X = (nfloat)x; Y = (nfloat)y; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{X={0}, Y={1}}}", X, Y);
    }

    public struct CGSize
    {
        public nfloat Width, Height;
        public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }
        public CGSize(double width, double height) { Width = (nfloat)width; Height = (nfloat)height; }
        public bool IsEmpty => Width == 0 && Height == 0;
        public static bool operator ==(CGSize a, CGSize b) => a.Width == b.Width && a.Height == b.Height;
        public static bool operator !=(CGSize a, CGSize b) => !(a == b);
        public override bool Equals(object obj) => obj is CGSize s && s == this;
        public override int GetHashCode() => HashCode.Combine(Width, Height);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{Width={0}, Height={1}}}", Width, Height);
    }

    public struct CGRect
    {
        public CGPoint Location;
        public CGSize Size;

        public CGRect(nfloat x, nfloat y, nfloat width, nfloat height) { Location = new CGPoint(x, y); Size = new CGSize(width, height); }
        public CGRect(double x, double y, double width, double height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
        public CGRect(CGPoint location, CGSize size) { Location = location; Size = size; }

        public static readonly CGRect Empty;

        public nfloat X { get => Location.X; set => Location.X = value; }
        public nfloat Y { get => Location.Y; set => Location.Y = value; }
        public nfloat Width { get => Size.Width; set => Size.Width = value; }
        public nfloat Height { get => Size.Height; set => Size.Height = value; }
        public bool IsEmpty => Width <= 0 || Height <= 0;

        public bool Contains(CGPoint p) => p.X >= X && p.X < X + Width && p.Y >= Y && p.Y < Y + Height;

        /// <summary>Grows the rectangle by x on the left and right and by y on top and bottom.</summary>
        public void Inflate(nfloat x, nfloat y) { X -= x; Y -= y; Width += x * 2; Height += y * 2; }

        public static bool operator ==(CGRect a, CGRect b) => a.Location.X == b.Location.X && a.Location.Y == b.Location.Y && a.Size == b.Size;
        public static bool operator !=(CGRect a, CGRect b) => !(a == b);
        public override bool Equals(object obj) => obj is CGRect r && r == this;
        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{X={0},Y={1},Width={2},Height={3}}}", X, Y, Width, Height);
    }

    public class CGColor : NSObject
    {
        /// <summary>
        /// The components are dropped in this stub, whereas a CoreGraphics colour keeps them.
        /// </summary>
        public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) { }
        public CGColor(double red, double green, double blue, double alpha = 1) : this((nfloat)red, (nfloat)green, (nfloat)blue, (nfloat)alpha) { }
    }

    public class CGColorSpace : NSObject
    {
        CGColorSpace() { }
        public static CGColorSpace CreateDeviceRGB() => new CGColorSpace();
    }

    [Flags]
    public enum CGBitmapFlags : uint
    {
        None = 0, PremultipliedLast = 1, PremultipliedFirst = 2, Last = 3, First = 4, NoneSkipLast = 5, NoneSkipFirst = 6, Only = 7,
        AlphaInfoMask = 0x1F, FloatComponents = 1 << 8,
        ByteOrderDefault = 0, ByteOrder16Little = 1 << 12, ByteOrder32Little = 2 << 12, ByteOrder16Big = 3 << 12, ByteOrder32Big = 4 << 12,
    }

    /// <summary>An image: 8 bits per component RGBA pixels in a SkiaSharp bitmap.</summary>
    public class CGImage : NSObject
    {
        internal readonly SKBitmap Bitmap;
        internal CGImage(SKBitmap bitmap) { Bitmap = bitmap; }

        public nint Width => Bitmap.Width;
        public nint Height => Bitmap.Height;
        public nint BitsPerComponent => 8;
        public nint BytesPerRow => Bitmap.RowBytes;
        public CGColorSpace ColorSpace => CGColorSpace.CreateDeviceRGB();
        public CGBitmapFlags BitmapInfo => Flags(Bitmap.Info);

        internal static CGBitmapFlags Flags(SKImageInfo info)
        {
            var alpha = info.AlphaType == SKAlphaType.Opaque ? CGBitmapFlags.NoneSkipLast : info.AlphaType == SKAlphaType.Premul ? CGBitmapFlags.PremultipliedLast : CGBitmapFlags.Last;
            if (info.ColorType == SKColorType.Bgra8888)
                return (alpha == CGBitmapFlags.NoneSkipLast ? CGBitmapFlags.NoneSkipFirst : alpha == CGBitmapFlags.PremultipliedLast ? CGBitmapFlags.PremultipliedFirst : CGBitmapFlags.First) | CGBitmapFlags.ByteOrder32Little;
            return alpha | CGBitmapFlags.ByteOrder32Big;
        }
    }

    public class CGContext : NSObject
    {
        protected SKCanvas canvas;
        protected nint height;

        /// <summary>Draws image into rect, in CoreGraphics coordinates (origin bottom left).</summary>
        public void DrawImage(CGRect rect, CGImage image)
        {
            if (canvas == null || image == null) return;
            SkiaDrawing.Blit(canvas, image.Bitmap, null, SkiaDrawing.ToSkia(rect, (float)height), null);
        }

        public void EndPage() => canvas?.Flush();

        protected override void Dispose(bool disposing)
        {
            if (disposing) { canvas?.Dispose(); canvas = null; }
            base.Dispose(disposing);
        }
    }

    /// <summary>A bitmap context backed by its own SkiaSharp bitmap (RGBA, 8 bits per component).</summary>
    public class CGBitmapContext : CGContext
    {
        readonly SKBitmap bitmap;

        /// <summary>
        /// CoreGraphics draws straight into the caller's buffer, but this context copies data in
        /// once, and only when it is large enough, so later drawing never reaches the array.
        /// bitsPerComponent, bytesPerRow and colorSpace are ignored, and alpha is always
        /// premultiplied.
        /// </summary>
        public CGBitmapContext(byte[] data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGBitmapFlags bitmapInfo)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("width and height must be positive");
            var first = (bitmapInfo & CGBitmapFlags.AlphaInfoMask) is CGBitmapFlags.PremultipliedFirst or CGBitmapFlags.First or CGBitmapFlags.NoneSkipFirst;
            var info = new SKImageInfo((int)width, (int)height, first ? SKColorType.Bgra8888 : SKColorType.Rgba8888, SKAlphaType.Premul);
            bitmap = new SKBitmap(info);
            bitmap.Erase(SKColors.Transparent);
            if (data != null && data.Length >= info.BytesSize)
                System.Runtime.InteropServices.Marshal.Copy(data, 0, bitmap.GetPixels(), info.BytesSize);
            canvas = new SKCanvas(bitmap);
            this.height = height;
        }

        public nint Width => bitmap.Width;
        public nint Height => bitmap.Height;
        public nint BytesPerRow => bitmap.RowBytes;
        /// <summary>The pixel buffer (Height rows of BytesPerRow bytes).</summary>
        public IntPtr Data => bitmap.GetPixels();
    }

    internal static class SkiaDrawing
    {
        /// <summary>Draws src of bitmap (all of it when null) into dst.</summary>
        public static void Blit(SKCanvas canvas, SKBitmap bitmap, SKRect? src, SKRect dst, SKPaint paint)
        {
            using (var image = SKImage.FromBitmap(bitmap))
                canvas.DrawImage(image, src ?? new SKRect(0, 0, bitmap.Width, bitmap.Height), dst, new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None), paint);
        }

        /// <summary>A CoreGraphics rectangle (y up) in a Skia canvas (y down) of that height.</summary>
        public static SKRect ToSkia(CGRect r, float canvasHeight)
        {
            float top = canvasHeight - (float)(r.Y + r.Height);
            return new SKRect((float)r.X, top, (float)(r.X + r.Width), top + (float)r.Height);
        }
    }
}
