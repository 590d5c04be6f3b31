/*
 * Item type for runtime resource files with the ".rsc" extension. Every such item reports itself
 * as wanted, whatever its state or contents.
 */
using System.Runtime.CompilerServices;
using Foundation;
using System.Net.Http;
using System.Net.Http.Headers;

using ObjCRuntime;
using CoreGraphics;
using SkiaSharp;
using ICSharpCode.SharpZipLib.Zip;
using EldaTro.Shared;

namespace EldaTro.Shared
{
    public class RuntimeRscItem : RuntimeItem
    {
        public override string Extension { [MethodImpl(MethodImplOptions.NoInlining)] get => ".rsc"; }
        public override bool IsWanted { [MethodImpl(MethodImplOptions.NoInlining)] get => true; }
    }
}
