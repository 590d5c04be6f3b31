/*
 * Adapts an AppKit NSBox to the shared label, control and panel interfaces. Text sets the box
 * title, Visible drives the Hidden flag, and Width and Height read the box's current frame.
 */
using System.Runtime.CompilerServices;

using AppKit;
using CoreGraphics;

using EldaTro.Shared;

namespace EldaTro
{
    public class BoxVM : VM, ILabelVM, IControlVM, IPanelVM
    {
        /// <summary>
        /// The wrapped box, stored without a null check, so it must not be null because every
        /// member dereferences it.
        /// </summary>
        protected NSBox Box;

        public event EventHandler LostFocus;

        [MethodImpl(MethodImplOptions.NoInlining)]

        public BoxVM(NSBox box)
        {
            Box = box;
        }

        public string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Box.Title = value;
            }
        }

        public bool Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public bool Visible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Visible is the inverse of AppKit's Hidden flag, so setting true clears Hidden.
                Box.Hidden = !value;
            }
        }

        public string BackgroundColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Read from the frame on every call, so the value follows any resizing done since the last
        /// read.
        /// </summary>
        public double Width { [MethodImpl(MethodImplOptions.NoInlining)] get { return Box.Frame.Width; } }

        public double Height { [MethodImpl(MethodImplOptions.NoInlining)] get { return Box.Frame.Height; } }

        public string Placeholder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public string Color
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
    }
}
