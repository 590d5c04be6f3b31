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
    /// Holds controlled-vocabulary values; its constructor has an empty body in the code shown.
    /// </summary>
    public class ControlledValues
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ControlledValues() { }
    }
}
