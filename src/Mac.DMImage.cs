using System.IO;
using AppKit;
using CoreGraphics;
using Foundation;

using SkiaSharp;
using EldaTro.Shared;

namespace EldaTro
{
    /// <summary>
    /// DMImage loaded through AppKit and CoreGraphics, then mirrored into its SkiaSharp bitmap.
    /// </summary>
    public class MacDMImage : DMImage
    {
        /// <summary>
        /// The decoded pixels, drawn by CoreGraphics; RefreshSKBitmap copies them into Instance as an
        /// SKBitmap.
        /// </summary>
        protected CGBitmapContext Bitmap;

        protected void RefreshSKBitmap()
        {
            var info = new SKImageInfo((int)Bitmap.Width, (int)Bitmap.Height, SKColorType.Rgba8888, SKAlphaType.Premul);
            var bitmap = new SKBitmap();
            bitmap.InstallPixels(info, Bitmap.Data, (int)Bitmap.BytesPerRow);
            Instance = bitmap.Copy();
        }

        public override void LoadFromStream(Stream stream)
        {
            // W20250208: 'MacDataProvider' cuts out very important data so have to trick it into giving us the whole
            //  Stream (or else save the Stream as a byte array/File - which we don't like to do)
            long prev = stream.Position;

            // leaveOpen is true so that disposing the reader does not close the caller's stream.
            using (BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.UTF8, true))
            {
                reader.BaseStream.Position = 0;
                // The stream must be seekable and no longer than int.MaxValue bytes.
                NSData dataObj = NSData.FromArray(reader.ReadBytes((int) stream.Length));

                CGImage img = new NSImage(dataObj).CGImage;
                // On an unreadable image or failed context this returns early and the stream
                // position is not restored.
                if (img == null) return;
                Bitmap = new CGBitmapContext(null, (int)img.Width, (int)img.Height, img.BitsPerComponent,
                    img.BytesPerRow, img.ColorSpace, img.BitmapInfo);
                if (Bitmap == null) return;
                Bitmap.DrawImage(new CGRect(0, 0, img.Width, img.Height), img);
                // Closes the drawing before RefreshSKBitmap reads from the context.
                Bitmap.EndPage();
                RefreshSKBitmap();
            }

            // Restore the Stream's original position
            stream.Position = prev;
        }
    }
}
