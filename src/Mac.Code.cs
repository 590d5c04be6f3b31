/*
 * Static AppKit helpers used by the view-model wrappers. They cover autoresizing mask presets,
 * opening a path with the system open command, reading modifier keys from the current event, a
 * cached screen scale, writing to the clipboard, and adjusting view frames. The layout helpers
 * work together: UpdateControlXAndWidth sizes a control and advances a running x coordinate for
 * the next one, and ShiftControlsTogether slides rows of controls left so that the first visible
 * control takes the row's starting position. The only shared state is the lazily filled
 * scale-factor cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using ColorMine.ColorSpaces;
using ColorMine.ColorSpaces.Comparisons;
using EldaTro.Shared;

namespace EldaTro
{
    public class MacTools
    {
        // The AnchorX and AnchorY values defines the resizing behaviour of each side of an IU element (top, bottom, left, and right)
        public static NSViewResizingMask AnchorX_100 = NSViewResizingMask.MinXMargin;
        /// <summary>
        /// MaxXMargin lets the right margin stretch. The presets below are built by OR-ing these
        /// basic masks with WidthSizable.
        /// </summary>
        public static NSViewResizingMask AnchorX_001 = NSViewResizingMask.MaxXMargin;  // W20210803
        /// <summary>
        /// With both side margins flexible, the view keeps its width and floats horizontally as the
        /// superview resizes.
        /// </summary>
        public static NSViewResizingMask AnchorX_110 = AnchorX_100 | AnchorX_001;
        public static NSViewResizingMask AnchorX_011 = NSViewResizingMask.WidthSizable | AnchorX_001;
        public static NSViewResizingMask AnchorX_111 = NSViewResizingMask.WidthSizable | AnchorX_110;
        /// <summary>
        /// The Y presets mirror the X ones, using MinYMargin, MaxYMargin and HeightSizable.
        /// </summary>
        public static NSViewResizingMask AnchorY_100 = NSViewResizingMask.MinYMargin;
        public static NSViewResizingMask AnchorY_001 = NSViewResizingMask.MaxYMargin;
        public static NSViewResizingMask AnchorY_110 = AnchorY_100 | AnchorY_001;
        public static NSViewResizingMask AnchorY_011 = NSViewResizingMask.HeightSizable | AnchorY_001;
        public static NSViewResizingMask AnchorY_111 = NSViewResizingMask.HeightSizable | AnchorY_110;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenFileInOS(string path)
        {
            try
            {
                // Embedded double quotes are backslash-escaped and the whole path is quoted, so it
                // reaches open as a single argument. For example, a"b becomes "a\"b". A null path
                // throws inside the try and is reported like any other failure.
                Process.Start("open", "\"" + path.Replace("\"", "\\\"") + "\"");
            }
            catch (Exception ex)
            {
                Global.ReportError("Error trying to open " + path + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Cache for ImgScaleFactor, which stays null until the first read.
        /// </summary>
        protected static float? _ImgScaleFactor;

        /// <summary>
        /// Reads the flags stored on the event being dispatched, not live keyboard state. With no
        /// current event it returns false. The Cmd and Alt properties below follow the same pattern
        /// with other masks.
        /// </summary>
        public static bool ShiftKeyPressed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Store the active modifier keys
                NSEvent evt = NSApplication.SharedApplication.CurrentEvent;
                if (evt == null) return false;
                NSEventModifierMask modifiers = evt.ModifierFlags;

                // 'Return' if the Shift key is pressed
                return ((modifiers & NSEventModifierMask.ShiftKeyMask) > 0);
            }
        }

        public static bool CmdKeyPressed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Store the active modifier keys
                NSEvent evt = NSApplication.SharedApplication.CurrentEvent;
                if (evt == null) return false;
                NSEventModifierMask modifiers = evt.ModifierFlags;

                // 'Return' if the Cmd key is pressed
                return ((modifiers & NSEventModifierMask.CommandKeyMask) > 0);
            }
        }

        public static bool AltKeyPressed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Store the active modifier keys
                NSEvent evt = NSApplication.SharedApplication.CurrentEvent;
                if (evt == null) return false;
                NSEventModifierMask modifiers = evt.ModifierFlags;

                // 'Return' if the Option key is pressed
                return ((modifiers & NSEventModifierMask.AlternateKeyMask) > 0);
            }
        }

        public static float ImgScaleFactor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The main screen's backing scale is read once and stored. Every later read
                // returns the cached value.
                return _ImgScaleFactor.HasValue
                    ? _ImgScaleFactor.Value
                    : (_ImgScaleFactor = (float) NSScreen.MainScreen.BackingScaleFactor).Value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void CopyToPasteboard(string str)
        {
            try
            {
                NSPasteboard clipboard = NSPasteboard.GeneralPasteboard;

                // The pasteboard is cleared before writing, so afterwards it holds only this
                // string.
                clipboard.ClearContents();
                clipboard.WriteObjects(new INSPasteboardWriting[] { new NSString(str) });
            }
            catch (Exception ex)
            {
                // Failures are reported rather than thrown, so callers continue whether or not the
                // copy succeeded.
                Global.ReportError("Error trying to copy '" + str + "' to the clipboard: " + ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void SetViewXAndWidth(NSView view, float x, float width)
        {
            // CGRect is a struct, so the frame is copied, edited and assigned back. Editing a
            // member of view.Frame directly would not change the view.
            CGRect viewFrame = view.Frame;
            viewFrame.X = x;
            viewFrame.Width = width;
            view.Frame = viewFrame;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void SetViewYAndHeight(NSView view, float y, float height)
        {
            CGRect viewFrame = view.Frame;
            viewFrame.Y = y;
            viewFrame.Height = height;
            view.Frame = viewFrame;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void SetButtonTitleAndAppearance(NSButton button, string title, NSColor textColor,
            NSTextAlignment alignment, NSColor background = null)
        {
            // An attributed title is used so that colour, alignment and the optional background
            // apply together.
            button.AttributedTitle = new NSAttributedString(title, new NSStringAttributes { BackgroundColor = background,
                ForegroundColor = textColor, ParagraphStyle = new NSMutableParagraphStyle { Alignment = alignment } });
            // Tail truncation shows an ellipsis when the title is wider than the button.
            button.Cell.LineBreakMode = NSLineBreakMode.ByTruncatingTail;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void UpdateControlXAndWidth(NSControl control, ref float x, float chromeWidth, float margin = 3.0f)
        {
            // W20241223: Ensure the width is at least '0.0f'
            SetViewXAndWidth(control, x, Math.Max((float) (((control as NSButton)?.Title ?? control.StringValue).WidthWithImage(control.Font) + 
                (chromeWidth + margin)), 0.0f));
            // The width is WidthWithImage of the button title, or of StringValue for other
            // controls, plus chrome and margin. x then moves one point left of the right edge.
            // Example: with x 10, a measured width of 40, chrome 8 and margin 3, the width is 51,
            // so the frame spans 10 to 61 and x becomes 60.
            x = (float) (control.Frame.X + control.Frame.Width - 1.0f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void MoveControlX(NSControl control, nfloat x)
        {
            // The frame is copied and reassigned because CGRect is a value type.
            CGRect controlFrame = control.Frame;
            controlFrame.X = x;
            control.Frame = controlFrame;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void ShiftControlsTogether(NSControl[][] rows)
        {
            // Tracks which rows have any visible control. Rows with none are left where they are.
            bool[] foundVisibleButtons = new bool[rows.Length];

            float[] xOffsets = new float[rows.Length];
            // Every row needs at least one control, because element 0 gives the row's anchor X.
            for (int i = 0; i < rows.Length; i++) xOffsets[i] = (float) rows[i][0].Frame.X;

            List<float> xPoints = new List<float>();
            for (int j = 0; j < rows.Length; j++)
            {
                xPoints.Clear();
                for (int i = 0; i < rows[j].Length; i++)
                    if (!rows[j][i].Hidden) xPoints.Add((float) rows[j][i].Frame.X);

                float[] results = EldaTro.Shared.Tools.MinMax(xPoints);
                // A negative second MinMax value is treated as meaning that the row has no visible
                // controls.
                if (results[1] < 0.0f) xOffsets[j] = float.NaN;
                else
                {
                    foundVisibleButtons[j] = true;
                    // The offset moves the leftmost visible control onto element 0's X. Example:
                    // element 0 is hidden at 10, and visible controls sit at 40 and 70. The
                    // minimum is 40, so the offset is -30, and they move to 10 and 40.
                    xOffsets[j] = (float) rows[j][0].Frame.X - results[0];
                }
            }

            for (int i1 = 0; i1 < rows.Length; i1++)
                for (int i2 = 0; i2 < rows[i1].Length; i2++)
                    MoveControlX(rows[i1][i2], (float) rows[i1][i2].Frame.X + (foundVisibleButtons[i1] ? xOffsets[i1] : 0.0f));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void MatchColorTest()
        {
            // The colour-match test drew tags around matched areas of a model that this program
            // does not have; there is nothing to draw.
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void SetGridItemCount<T>(NSTextField field, ITableVM<T> grid, int singularRscIndex,
            int pluralRscIndex) where T : class
        {
            // The singular resource is used only when the count is exactly 1. For example, counts
            // 0 and 2 both use pluralRscIndex.
            int count = grid.ItemCount;
            field.StringValue = "" + count + " " + App.Language.GetString(((count == 1) ? singularRscIndex : pluralRscIndex));
        }
    }
}
