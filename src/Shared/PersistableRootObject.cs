using System;
using System.Collections.Concurrent;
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
	set { } 
}

        protected string NewPath
        { [MethodImpl (MethodImplOptions.NoInlining)] 
	get; }
        protected string CurPath
        { [MethodImpl (MethodImplOptions.NoInlining)] 
	get; }
        protected string OldPath
        { [MethodImpl (MethodImplOptions.NoInlining)] 
	get; }
        /// <summary>
        /// The Legacy paths name older file locations that may still hold this root's data.
        /// </summary>
        protected string LegacyCurPath
        { [MethodImpl (MethodImplOptions.NoInlining)] 
	get; }
        protected string LegacyOldPath
        { [MethodImpl (MethodImplOptions.NoInlining)] 
	get; }

        [MethodImpl (MethodImplOptions.NoInlining)] 
	protected virtual void UnpersistFromFileDone() { }

        /// <summary>
        /// Volatile because loading and readers of this flag may run on different threads.
        /// </summary>
        public volatile bool IsLoaded;        // Whether we've finished loading this root object from file

        [MethodImpl (MethodImplOptions.NoInlining)] 
	public void NotifyChanged () { }

        [MethodImpl (MethodImplOptions.NoInlining)] 
	private void ReportDbsFolderContents () { }

        [MethodImpl (MethodImplOptions.NoInlining)] 
	private void ReportDbsFolderContentsForPath (StringBuilder sb, string path, bool fileDetails, bool recursive) { }

        [MethodImpl (MethodImplOptions.NoInlining)] 
	protected PersistableRootObject () { }
    }
}
