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
            [MethodImpl(MethodImplOptions.NoInlining)] get => Environment.Is64BitProcess ? "64" : "32";
        }

        public override String FilenameWithoutSuffix
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => Filename;
        }

        /// <summary>
        /// Executables here have no extension.
        /// </summary>
        public override String Extension
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => "";
        }

        public override String KeySuffix
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => BitDepthSuffix;
        }

        public override bool IsWanted
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => true;
        }

        /// <summary>
        /// An item for one of the runtime executables.
        /// </summary>
        public RuntimeExeItem(RuntimeExe exe) : base(exe.ToString())
        {
        }

        /// <summary>
        /// Runs after the archive is unpacked; receives the unpacked version number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnUnzipped(int version)
        {
            // An unpacked executable may run.
            if (!OperatingSystem.IsWindows() && System.IO.File.Exists(FullActivePath))
                System.IO.File.SetUnixFileMode(FullActivePath, System.IO.File.GetUnixFileMode(FullActivePath) | System.IO.UnixFileMode.UserExecute);
        }
    }
}
