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
			get => "";
		}

		public virtual string KeySuffix
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => "";
		}

		public virtual string FilenameWithoutSuffix
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => Filename;
		}

		/// <summary>
		/// The item's key in the runtime index: its name and suffix.
		/// </summary>
		public string Key => FilenameWithoutSuffix + KeySuffix;

		public bool IsActive
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => ActiveVersion > 0 && System.IO.File.Exists(FullActivePath);
		}

		/// <summary>
		/// The file of the active version in the runtime folder: key, version and extension.
		/// </summary>
		public string FullActiveFilename
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => Key + "." + ActiveVersion + Extension;
		}

		public string FullActivePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => System.IO.Path.Combine(RuntimeItems.Folder, FullActiveFilename);
		}

		/// <summary>
		/// Unpacks a downloaded archive of the version into the runtime folder and makes it active.
		/// </summary>
		public void Unzip(string zipPath, int version)
		{
			new FastZip().ExtractZip(zipPath, RuntimeItems.Folder, FastZip.Overwrite.Always, null, null, null, true);
			ActiveVersion = version;
			OnUnzipped(version);
		}

		/// <summary>
		/// Hook called after a version has been unzipped; by default it does nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnUnzipped(int version)
		{

		}

		/// <summary>
		/// An item whose file name its subclass or caller sets.
		/// </summary>
		protected RuntimeItem()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RuntimeItem(string filename)
		{
			Filename = filename;

		}
	}
}
