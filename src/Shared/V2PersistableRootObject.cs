using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace EldaTro.Shared
{
	/// <summary>
	/// Base for the 2.x records that each have a file of their own in the legacy data folder. The
	/// file starts with the record's PersistID (an int, one of the Defs.ObjID_ values), then holds
	/// the record as V2PersistableObject reads it. Only reading is supported.
	/// </summary>
	public abstract class V2PersistableRootObject : V2PersistableObject
	{
		private static string _DataFilesPath;

		/// <summary>
		/// The folder the 2.x program kept its data files in. Unless set, the program's data folder
		/// (Env.RootPath), which the earlier versions shared.
		/// </summary>
		public static string DataFilesPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _DataFilesPath ?? Env.RootPath ?? string.Empty;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _DataFilesPath = value;
		}

		/// <summary>
		/// The ID the file must start with.
		/// </summary>
		protected abstract int PersistID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// The file name without its suffix.
		/// </summary>
		protected abstract string NameForFile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Folder of the file: absolute, or relative to Env.RootPath; when null, DataFilesPath.
		/// </summary>
		public virtual string PathForFile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => null;
		}

		protected string FolderForFile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				string pathForFile = PathForFile;
				if (string.IsNullOrEmpty(pathForFile))
					return DataFilesPath;
				if (Path.IsPathRooted(pathForFile))
					return pathForFile;
				return Path.Combine(Env.RootPath ?? string.Empty, pathForFile);
			}
		}

		/// <summary>
		/// The record's file: NameForFile plus ".dat" in FolderForFile, unless a subclass names
		/// another.
		/// </summary>
		public virtual string FilePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => Path.Combine(FolderForFile, NameForFile + ".dat");
		}

		public bool FileExists
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => File.Exists(FilePath);
		}

		/// <summary>
		/// Set once the file has been read.
		/// </summary>
		public volatile bool IsLoaded;

		/// <summary>
		/// Reads the record from FilePath: false when there is no such file. A file that starts with
		/// another PersistID throws PersistIdException; a truncated one, EndOfStreamException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool UnpersistFromFile()
		{
			string path = FilePath;
			if (!File.Exists(path))
				return false;

			using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			using (var reader = new BinaryReader(stream, Encoding.UTF8))
			{
				int persistID = reader.ReadInt32();
				if (persistID != PersistID)
					throw new PersistIdException(persistID, PersistID);
				Unpersist(reader, persistID);
			}
			IsLoaded = true;
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected V2PersistableRootObject() { }
	}
}
