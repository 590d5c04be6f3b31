namespace EldaTro.Shared
{
	using System.Runtime.CompilerServices;
	using ICSharpCode.SharpZipLib.Zip;
	using UtilityPack;

	/// <summary>
	/// A runtime resource file that is downloaded and unpacked; subclasses decide whether it is
	/// wanted.
	/// </summary>
	public abstract class RuntimeItem
	{
		public string Filename;
		/// <summary>
		/// Version currently in use; it feeds the active file name and path.
		/// </summary>
		public int ActiveVersion;

		public abstract bool IsWanted { get; }

		public virtual string Extension
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public virtual string KeySuffix
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public virtual string FilenameWithoutSuffix
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsActive
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get;
		}

		public string FullActiveFilename
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get;
		}

		public string FullActivePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get;
		}

		/// <summary>
		/// Hook called after a version has been unzipped; by default it does nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnUnzipped(int version)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RuntimeItem(string filename)
		{
			Filename = filename;
		}
	}
}
