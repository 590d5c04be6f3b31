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
        /// The runtime item of one of the video tools.
        /// </summary>
        public RuntimeExeItem(RuntimeExe exe) : base(exe.ToString())
        {
        }

        /// <summary>
        /// The ffmpeg and ffprobe the video jobs run.
        /// </summary>
        public static readonly RuntimeExeItem FFMpeg = new RuntimeExeItem(RuntimeExe.ffmpeg);
        public static readonly RuntimeExeItem FFProbe = new RuntimeExeItem(RuntimeExe.ffprobe);

        /// <summary>
        /// The folder of the program to run: the runtime folder when it holds the active version
        /// the runtime index brought, else the one of the system's program on the PATH (empty:
        /// found by name).
        /// </summary>
        public string ToolFolder
        {
            get
            {
                if (Active?.IsActive == true)
                    return RuntimeItems.Folder;
                foreach (string dir in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(System.IO.Path.PathSeparator))
                    if (dir.Length > 0 && System.IO.File.Exists(System.IO.Path.Combine(dir, ExeName)))
                        return dir;
                return "";
            }
        }

        /// <summary>
        /// The program's file name: the active version's in the runtime folder (key.version), else
        /// the plain name.
        /// </summary>
        public string ExeName => Active?.IsActive == true ? Active.FullActiveFilename : FilenameWithoutSuffix + Extension;

        /// <summary>
        /// This program's item among the settings' runtime items, which knows the active version.
        /// </summary>
        RuntimeItem Active => App.CUR?.Options?.RuntimeItems?[Enum.Parse<RuntimeExe>(Filename)];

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
        /// Programs on the Mac have no extension.
        /// </summary>
        public override String Extension
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => OperatingSystem.IsWindows() ? ".exe" : "";
        }

        public override String KeySuffix
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => BitDepthSuffix;
        }

        /// <summary>
        /// The video tools are always wanted: video assets need them.
        /// </summary>
        public override bool IsWanted
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => true;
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
