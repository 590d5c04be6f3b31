/*
 * Adapts an NSImageView to the image view-model interface. Each setter hands its change to
 * InvokeInMainThread instead of touching the view directly.
 */
using AppKit;
using EldaTro.Shared;
using System;

namespace EldaTro
{
    public class ImageViewVM : VM, IImageVM
    {
        protected NSImageView ImageView;

        private VM.EventHandler LostFocusEventHandler;

        public event VM.EventHandler LostFocus
        {
            add { LostFocusEventHandler += value; }
            remove { LostFocusEventHandler -= value; }
        }

        public ImageViewVM(NSImageView imageView)
        {
            ImageView = imageView;
        }

        public bool Visible { set { InvokeInMainThread(delegate { ImageView.Hidden = !value; }); } }
        public string Name { set { InvokeInMainThread(delegate { ImageView.Identifier = value; }); } }
        public bool Enabled { set { InvokeInMainThread(delegate { }); } }
        public string BackgroundColor { set { InvokeInMainThread(delegate { }); } }
        public string Placeholder { set { InvokeInMainThread(delegate { }); } }
        /// <summary>
        /// The string is used as a file path to load the image. BitmapFile forwards to this setter.
        /// </summary>
        public string Path { set { InvokeInMainThread(delegate { ImageView.Image = new NSImage(value); }); } }

        /// <summary>
        /// Shows the image file at this path; the image's encoded bytes.
        /// </summary>
        public string BitmapFile { set => Path = value; }
        /// <summary>
        /// The bytes must be in an image format that NSImage can decode from data.
        /// </summary>
        public byte[] BitmapBytes { set { InvokeInMainThread(delegate { ImageView.Image = new NSImage(Foundation.NSData.FromArray(value)); }); } }

        public void SetImage(object image)
        {
            // The argument must be an NSImage, or the cast throws.
            InvokeInMainThread(delegate { ImageView.Image = (NSImage)image; });
        }
    }
}
