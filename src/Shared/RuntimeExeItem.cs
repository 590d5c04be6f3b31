using System;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// Runtime item for an executable file, with a bit-depth suffix and wanted-check.
    /// </summary>
    public class RuntimeExeItem : RuntimeItem
    {
        /// <summary>
        /// Suffix distinguishing builds by bit depth.
        /// </summary>
        public String BitDepthSuffix
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
        }

        public override String FilenameWithoutSuffix
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
        }

        public override String Extension
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
        }

        public override String KeySuffix
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
        }

        public override bool IsWanted
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
        }

        /// <summary>
        /// Runs after the archive is unpacked; receives the unpacked version number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnUnzipped(int version)
        {
        }
    }
}
