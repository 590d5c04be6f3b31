using EldaTro;
using EldaTro.Shared;
using CoreGraphics;
using Foundation;
using SkiaSharp;
using ImageIO;
using System.Net.Http;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Holds controlled-vocabulary values: for each field name, the values allowed in it. Kept
    /// with the reference data (Refs).
    /// </summary>
    public class ControlledValues : PersistableObject
    {
        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> Values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ControlledValues() { }

        /// <summary>
        /// The table as one simple field: an int count, then each field name and its values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PersistData(System.IO.BinaryWriter writer)
        {
            PersistSimpleField(writer, ref Values);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool UnpersistData(System.IO.BinaryReader reader, int persistID)
        {
            UnpersistSimpleField(reader, ref Values, persistID);
            if (Values == null)
                Values = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
            return true;
        }
    }
}
