using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace EldaTro.Shared
{
    /// <summary>
    /// Carries the PersistID read from a file next to the one the reader expected, so a mismatch
    /// can be reported with both values.
    /// </summary>
    public class PersistIdException : Exception
    {
        public int ReadPersistId;
        public int ExpectedPersistId;

        [MethodImpl (MethodImplOptions.NoInlining)] 
	public PersistIdException () { }

        [MethodImpl (MethodImplOptions.NoInlining)] 
	public PersistIdException (int readPersistId, int expectedPersistId)
            : base($"PersistID mismatch: read 0x{readPersistId:X8}, expected 0x{expectedPersistId:X8}")
        {
            ReadPersistId = readPersistId;
            ExpectedPersistId = expectedPersistId;
        }
    }

    /// <summary>
    /// Base for top-level records that each persist to their own file and carry a version-stamped
    /// PersistID.
    /// </summary>
    public abstract class PersistableRootObject : PersistableObject
    {
        protected const int PersistID_MAJOR = 1;			// 1 = Initial (1.0.0)
															// 2 = Added DM_LatestSoftVersion (1.38)
        protected const int PersistID_MINOR = 38;			// Adding new version of Version policy (Major, Minor, Predecessor)
        /// <summary>
        /// Low 16 bits hold the minor version and the next 8 bits the major: 0x10000 + 0x26 is
        /// major 1, minor 38 (0x26 = 38), which equals 65574. Changing PersistID_MINOR without
        /// updating this leaves the stamp out of step.
        /// </summary>
        protected const int PersistID_MASK 	= 0x10000 + 0x26;	// Note: Should match PersistMinor!

        /// <summary>
        /// The top byte names the kind of root record and the lower 24 bits are the version stamp:
        /// (1 &lt;&lt; 24) + 65574 = 16842790. Kind numbers must stay unique and below 128 so the
        /// value stays a positive int.
        /// </summary>
        public const int PersistID_Options  	= ((1 << 24) + PersistID_MASK);
        public const int PersistID_Admin    	= ((2 << 24) + PersistID_MASK);
        public const int PersistID_Refs     	= ((3 << 24) + PersistID_MASK);
        public const int PersistID_Terms    	= ((4 << 24) + PersistID_MASK);
        public const int PersistID_Tags     	= ((5 << 24) + PersistID_MASK);
        public const int PersistID_Assets   	= ((6 << 24) + PersistID_MASK);
        public const int PersistID_Releases 	= ((7 << 24) + PersistID_MASK);
        public const int PersistID_Batches  	= ((8 << 24) + PersistID_MASK);
        public const int PersistID_Reviews  	= ((9 << 24) + PersistID_MASK);
        public const int PersistID_Reasons  	= ((10 << 24) + PersistID_MASK);
        public const int PersistID_Statements  	= ((11 << 24) + PersistID_MASK);
        public const int PersistID_Sales   		= ((12 << 24) + PersistID_MASK);
        public const int PersistID_Thumbs   	= ((13 << 24) + PersistID_MASK);
        public const int PersistID_Boards   	= ((14 << 24) + PersistID_MASK);
        public const int PersistID_Activity 	= ((15 << 24) + PersistID_MASK);
        public const int PersistID_Briefs   	= ((16 << 24) + PersistID_MASK);
        public const int PersistID_Rewards  	= ((17 << 24) + PersistID_MASK);

		private const int _false = 0;
		private const int _true = 1;

        /// <summary>
        /// Kept as an int flag, using the _false and _true constants, rather than a bool.
        /// </summary>
        private int _DiskDirty;

        /// <summary>
        /// Folder the root files go to when PathForFile gives no absolute folder of its own. The
        /// program sets this (per account) before any root object is loaded or saved.
        /// </summary>
        public static string DatabaseFolder;

        /// <summary>
        /// Header written ahead of the data by PersistCheck: the PersistID and the number of
        /// element records that follow (0 for roots that are not collections).
        /// </summary>
        public class PersistDto
        {
            public int PersistID;
            public int Elements;
        }

        protected PersistDto IDto = new PersistDto();

        /// <summary>
        /// Serialises file writes and reads of one root object.
        /// </summary>
        private readonly object FileLock = new object();

        /// <summary>
        /// Suffixes of the three files in a root's file set: the file being written, the current
        /// file and the previous one.
        /// </summary>
        protected const string NewFileSuffix = ".new";
        protected const string CurFileSuffix = ".dat";
        protected const string OldFileSuffix = ".old";

        /// <summary>
        /// A subclass combines one of the PersistID_ kind constants with the current version mask.
        /// </summary>
        protected abstract int PersistID			// Returns the overall PersistID: Root plus Version
        { [MethodImpl (MethodImplOptions.NoInlining)] 
	get; }
	/// <summary>
	/// Names the file set for this root; NewPath, CurPath and OldPath are derived per root object.
	/// </summary>
	protected abstract string NameForFile { /* Returns the name for the root object, e.g. Settings */
			[MethodImpl (MethodImplOptions.NoInlining)] 
	get; }
	protected virtual string PathForFile { /* Optional */
			[MethodImpl (MethodImplOptions.NoInlining)] 
	get; }
	/// <summary>
	/// When false, a failed load from file is not meant to stop the program.
	/// </summary>
	protected virtual bool FailedFileReadIsFatal { /* Should we crash if our load from file fails? */
			[MethodImpl (MethodImplOptions.NoInlining)] 
	get; }

        protected bool DiskDirty 	// Are we flagged for persistence?
        { 
	[MethodImpl (MethodImplOptions.NoInlining)] 
	get { return System.Threading.Volatile.Read(ref _DiskDirty) == _true; }
	[MethodImpl (MethodImplOptions.NoInlining)] 
	set { System.Threading.Interlocked.Exchange(ref _DiskDirty, value ? _true : _false); } 
}

        /// <summary>
        /// Public view of DiskDirty for collections and owners that flag or test pending saves.
        /// </summary>
        public bool IsDiskDirty
        {
            [MethodImpl (MethodImplOptions.NoInlining)] 
            get { return DiskDirty; }
            [MethodImpl (MethodImplOptions.NoInlining)] 
            set { DiskDirty = value; }
        }

        protected bool DiskIsDirty
        {
            [MethodImpl (MethodImplOptions.NoInlining)] 
            get { return DiskDirty; }
            [MethodImpl (MethodImplOptions.NoInlining)] 
            set { DiskDirty = value; }
        }

        /// <summary>
        /// The folder of this root's file set: PathForFile when it is absolute, PathForFile under
        /// the program's data folder (Env.RootPath) when it is relative, so such roots (Options)
        /// are shared by all accounts, else DatabaseFolder itself, the active account's one.
        /// </summary>
        protected string FolderForFile
        {
            [MethodImpl (MethodImplOptions.NoInlining)] 
            get
            {
                string baseFolder = DatabaseFolder ?? string.Empty;
                string pathForFile = PathForFile;
                if (string.IsNullOrEmpty(pathForFile))
                    return baseFolder;
                if (Path.IsPathRooted(pathForFile))
                    return pathForFile;
                return Path.Combine(Env.RootPath ?? baseFolder, pathForFile);
            }
        }

        protected string NewPath
        { [MethodImpl (MethodImplOptions.NoInlining)] 
	get => Path.Combine(FolderForFile, NameForFile + NewFileSuffix); }
        protected string CurPath
        { [MethodImpl (MethodImplOptions.NoInlining)] 
	get => Path.Combine(FolderForFile, NameForFile + CurFileSuffix); }
        protected string OldPath
        { [MethodImpl (MethodImplOptions.NoInlining)] 
	get => Path.Combine(FolderForFile, NameForFile + OldFileSuffix); }
        /// <summary>
        /// The Legacy paths name older file locations that may still hold this root's data.
        /// </summary>
        protected string LegacyCurPath
        { [MethodImpl (MethodImplOptions.NoInlining)] 
	get => Path.Combine(DatabaseFolder ?? string.Empty, NameForFile + CurFileSuffix); }
        protected string LegacyOldPath
        { [MethodImpl (MethodImplOptions.NoInlining)] 
	get => Path.Combine(DatabaseFolder ?? string.Empty, NameForFile + OldFileSuffix); }

        [MethodImpl (MethodImplOptions.NoInlining)] 
	protected virtual void UnpersistFromFileDone() { }

        /// <summary>
        /// Volatile because loading and readers of this flag may run on different threads.
        /// </summary>
        public volatile bool IsLoaded;        // Whether we've finished loading this root object from file

        [MethodImpl (MethodImplOptions.NoInlining)] 
	public void NotifyChanged ()
        {
            DiskDirty = true;
            TriggerPropertyChanged();
        }

        /// <summary>
        /// Root objects have no fields of their own; a subclass that calls base.PersistData or
        /// base.UnpersistData first gets nothing written or read here.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
	protected override void PersistData (BinaryWriter writer) { }

        [MethodImpl (MethodImplOptions.NoInlining)] 
	protected override bool UnpersistData (BinaryReader reader, int persistID) { return true; }

        /// <summary>
        /// Writes the header (PersistID and element count) ahead of the data.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
	protected void PersistCheck (BinaryWriter writer)
        {
            IDto.PersistID = PersistID;
            writer.Write(IDto.PersistID);
            writer.Write(IDto.Elements);
        }

        /// <summary>
        /// Reads the header PersistCheck wrote and returns the PersistID found. The same ID is
        /// accepted, and so is an older version stamp of the same kind (top byte); anything else
        /// throws PersistIdException.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
	protected int UnpersistCheck (BinaryReader reader)
        {
            int readPersistID = reader.ReadInt32();
            int expectedPersistID = PersistID;
            bool sameKind = (readPersistID >> 24) == (expectedPersistID >> 24);
            bool olderOrSameVersion = (readPersistID & 0xFFFFFF) <= (expectedPersistID & 0xFFFFFF);
            if (readPersistID != expectedPersistID && !(sameKind && olderOrSameVersion))
                throw new PersistIdException(readPersistID, expectedPersistID);
            IDto.PersistID = readPersistID;
            IDto.Elements = reader.ReadInt32();
            if (IDto.Elements < 0)
                throw new InvalidDataException($"{NameForFile}: negative element count {IDto.Elements}");
            return readPersistID;
        }

        /// <summary>
        /// The root record has no length prefix: header, then data. Writing clears DiskDirty.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
	public override void Persist (BinaryWriter writer)
        {
            PersistCheck(writer);
            PersistData(writer);
            DiskDirty = false;
        }

        /// <summary>
        /// Reads what Persist wrote; the persistID argument is replaced by the one in the header.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
	public override bool Unpersist (BinaryReader reader, int persistID)
        {
            int readPersistID = UnpersistCheck(reader);
            return UnpersistData(reader, readPersistID);
        }

        /// <summary>
        /// Saves to the file set: the data goes to NewPath first, then the current file becomes the
        /// old one and the new file becomes current, so a crash mid-write leaves CurPath intact.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
	public void Persist ()
        {
            lock (FileLock)
            {
                string folder = FolderForFile;
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);

                using (var stream = new FileStream(NewPath, FileMode.Create, FileAccess.Write, FileShare.None))
                using (var writer = new BinaryWriter(stream, Encoding.UTF8))
                {
                    Persist(writer);
                    writer.Flush();
                    stream.Flush(true);
                }

                if (File.Exists(CurPath))
                {
                    if (File.Exists(OldPath))
                        File.Delete(OldPath);
                    File.Move(CurPath, OldPath);
                }
                File.Move(NewPath, CurPath);
            }
        }

        /// <summary>
        /// Saves only when there are changes not yet on disk.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
	public void PersistIfDirty ()
        {
            if (DiskDirty)
                Persist();
        }

        /// <summary>
        /// Loads from CurPath, falling back to OldPath and then to the legacy locations. No file
        /// at all is a fresh start and counts as loaded. A failed read throws when
        /// FailedFileReadIsFatal, else the folder contents are reported and false is returned.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
	public bool UnpersistFromFile ()
        {
            lock (FileLock)
            {
                string[] paths = new string[] { CurPath, OldPath, LegacyCurPath, LegacyOldPath };
                bool anyFile = false;
                Exception lastError = null;
                foreach (string path in paths)
                {
                    if (!File.Exists(path))
                        continue;
                    anyFile = true;
                    try
                    {
                        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                        using (var reader = new BinaryReader(stream, Encoding.UTF8))
                        {
                            if (!Unpersist(reader, PersistID))
                                throw new InvalidDataException($"{NameForFile}: could not read {path}");
                        }
                        // Data read from a fallback file is not yet in CurPath.
                        DiskDirty = path != CurPath;
                        IsLoaded = true;
                        UnpersistFromFileDone();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        lastError = ex;
                        System.Diagnostics.Trace.WriteLine($"{NameForFile}: failed to read {path}: {ex}");
                    }
                }

                if (!anyFile)
                {
                    IsLoaded = true;
                    UnpersistFromFileDone();
                    return true;
                }

                ReportDbsFolderContents();
                if (FailedFileReadIsFatal)
                    throw lastError ?? new InvalidDataException($"{NameForFile}: could not be read");
                IsLoaded = true;
                UnpersistFromFileDone();
                return false;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)] 
	private void ReportDbsFolderContents ()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"{NameForFile}: contents of {FolderForFile}");
            ReportDbsFolderContentsForPath(sb, FolderForFile, true, false);
            if (!string.IsNullOrEmpty(DatabaseFolder) && DatabaseFolder != FolderForFile)
            {
                sb.AppendLine($"{NameForFile}: contents of {DatabaseFolder}");
                ReportDbsFolderContentsForPath(sb, DatabaseFolder, false, true);
            }
            System.Diagnostics.Trace.WriteLine(sb.ToString());
        }

        [MethodImpl (MethodImplOptions.NoInlining)] 
	private void ReportDbsFolderContentsForPath (StringBuilder sb, string path, bool fileDetails, bool recursive)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                {
                    sb.AppendLine($"  {path}: (missing)");
                    return;
                }
                foreach (string file in Directory.GetFiles(path))
                {
                    if (fileDetails)
                    {
                        var info = new FileInfo(file);
                        sb.AppendLine($"  {file} {info.Length} bytes {info.LastWriteTime:yyyy-MM-dd HH:mm:ss}");
                    }
                    else
                        sb.AppendLine($"  {file}");
                }
                foreach (string dir in Directory.GetDirectories(path))
                {
                    sb.AppendLine($"  {dir}/");
                    if (recursive)
                        ReportDbsFolderContentsForPath(sb, dir, fileDetails, recursive);
                }
            }
            catch (Exception ex)
            {
                sb.AppendLine($"  {path}: {ex.Message}");
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)] 
	protected PersistableRootObject () { }
    }
}
