/*
 * Adapts an AppKit NSButton to the shared button, label, image and panel interfaces. The
 * constructor hooks the native Activated event so that each click passes through Button_Activated
 * and raises Clicked. Text and Name both write the same title. SetImage swaps the title for an
 * image.
 */
using System;
using System.Runtime.CompilerServices;

using AppKit;
using CoreGraphics;

using EldaTro.Shared;

namespace EldaTro
{
    public class ButtonVM : VM, IButtonVM, IControlVM, ILabelVM, IImageVM, IPanelVM
    {
        /// <summary>
        /// The wrapped button, which must not be null because the constructor subscribes to it at
        /// once.
        /// </summary>
        protected NSButton Button;

        public event EventHandler Clicked, LostFocus;

        [MethodImpl(MethodImplOptions.NoInlining)]

        public ButtonVM(NSButton button)
        {
            Button = button;
            // The handler is added once here and is never removed, so the native button stays tied
            // to this object.
            Button.Activated += Button_Activated;
        }

        public bool Visible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Button.Hidden = !value;
            }
        }

        public bool Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Button.Enabled = value;
            }
        }

        public string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

                Button.Title = value;
            }
        }

        public string ToolTip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

                Button.ToolTip = value;
            }
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

                // Name and Text both write Title, so whichever is set last decides the visible
                // caption.
                Button.Title = value;
            }
        }

        public string Path
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public string BackgroundColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public double Width { [MethodImpl(MethodImplOptions.NoInlining)] get { return Button.Frame.Width; } }

        public double Height { [MethodImpl(MethodImplOptions.NoInlining)] get { return Button.Frame.Height; } }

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

        [MethodImpl(MethodImplOptions.NoInlining)]

        public void SetImage(object image)
        {
            // Callers must pass an NSImage, because the cast throws for any other type.
            Button.Image = (NSImage)image;
            // Resets the title to an empty, left-aligned attributed string in the control text
            // colour, so that only the image shows.
            MacTools.SetButtonTitleAndAppearance(Button, "", NSColor.ControlText, NSTextAlignment.Left);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        private void Button_Activated(object s, EventArgs e)
        {
            // Note runs before Clicked, so the click is recorded even when no handler is attached.
            // The null-conditional call makes the case of no subscribers harmless.
            Note("", Button, NoteType.EVENT, NoteLevel.INFO, "Activated");
            Clicked?.Invoke();
        }
    }
}
