/*
 * Stores a window's position and size as a persistable record, written and read as X, Y, Width and
 * Height between two labels.
 */
using System.IO;

namespace EldaTro.Shared
{
    public class WindowMetrics : PersistableObject
    {
        public enum WindowState { Normal, Minimized, Maximized }
        public int X, Y, Width, Height;
        public WindowState State;

        public WindowMetrics(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            // Each new metrics object starts in the Normal state.
            State = WindowState.Normal;
        }

        protected override void PersistData(BinaryWriter writer)
        {
            // Reading must find label 5, then the four numbers in this order, then label 4; a
            // wrong first label returns false.
            PersistSimpleLabel(writer, 5);

            PersistSimpleField(writer, ref X);
            PersistSimpleField(writer, ref Y);
            PersistSimpleField(writer, ref Width);
            PersistSimpleField(writer, ref Height);

            PersistSimpleLabel(writer, 4);
        }

        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            if (!UnpersistSimpleLabel(reader, 5))
                return false;

            UnpersistSimpleField(reader, ref X, persistID);
            UnpersistSimpleField(reader, ref Y, persistID);
            UnpersistSimpleField(reader, ref Width, persistID);
            UnpersistSimpleField(reader, ref Height, persistID);

            return UnpersistSimpleLabel(reader, 4);
        }
    }
}
