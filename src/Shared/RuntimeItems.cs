namespace EldaTro.Shared
{
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using AzureRequests;
	using UtilityPack;

	/// <summary>
	/// Index of runtime resources by key, checked against the AZU index and the runtime folder.
	/// </summary>
	public class RuntimeItems
	{
		public Dictionary<string, RuntimeItem> ItemIndex;
		protected Dictionary<string, string> RscKeys;

		protected AZU_RuntimeItems AzuIndex;

		/// <summary>
		/// The runtime folder, under the program's data folder.
		/// </summary>
		public static string Folder => Path.Combine(Env.RootPath ?? "", "Runtime");

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ScanFolder()
		{
			Directory.CreateDirectory(Folder);
			FileInfo[] files = new DirectoryInfo(Folder).GetFiles();
			var pathsToBeDeleted = new List<string>();
			foreach (RuntimeItem item in ItemIndex.Values)
				FindInRuntimeFolder(item, files, pathsToBeDeleted);
			// Older versions of an item are not needed once a newer one is there.
			foreach (string path in pathsToBeDeleted)
				File.Delete(path);
		}

		/// <summary>
		/// The item of the given runtime executable, null where it has none.
		/// </summary>
		public RuntimeItem this[RuntimeExe exe] => ItemIndex.Values.FirstOrDefault(i => i is RuntimeExeItem && i.Filename == exe.ToString());

		/// <summary>
		/// Looks for an item's files among those given; paths to drop are collected in the list
		/// rather than deleted here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void FindInRuntimeFolder(RuntimeItem item, FileInfo[] files, List<string> pathsToBeDeleted)
		{
			// An item's files are named key.version and extension; the highest version is active.
			var versions = new List<(int version, string path)>();
			foreach (FileInfo file in files)
			{
				string name = file.Name;
				if (!name.StartsWith(item.Key + ".") || !name.EndsWith(item.Extension))
					continue;
				string number = name.Substring(item.Key.Length + 1, name.Length - item.Key.Length - 1 - item.Extension.Length);
				if (int.TryParse(number, out int version) && version > 0)
					versions.Add((version, file.FullName));
			}
			versions.Sort((a, b) => b.version.CompareTo(a.version));
			item.ActiveVersion = versions.Count > 0 ? versions[0].version : 0;
			pathsToBeDeleted.AddRange(versions.Skip(1).Select(v => v.path));
		}

		/// <summary>
		/// Downloads and unpacks the items of which the maker's runtime index lists a newer version.
		/// </summary>
		public async System.Threading.Tasks.Task UpdateFromIndexAsync()
		{
			if (string.IsNullOrEmpty(AZU.Default.BaseUrl))
				return;
			AzuIndex = await AZU.Default.Get<AZU_RuntimeItems>("runtime/index.json").ConfigureAwait(false);
			foreach (RuntimeItem item in ItemIndex.Values)
			{
				if (!item.IsWanted || AzuIndex?.items == null || !AzuIndex.items.TryGetValue(item.Key, out AZU_RuntimeItem latest) || latest.version <= item.ActiveVersion)
					continue;
				string zip = Path.Combine(Path.GetTempPath(), item.Key + "." + latest.version + ".zip");
				using (var response = await AZU.Default.SendRequestAsync(System.Net.Http.HttpMethod.Get, "runtime/" + item.Key + "." + latest.version + ".zip", null).ConfigureAwait(false))
				{
					if (!response.IsSuccessStatusCode)
						continue;
					await File.WriteAllBytesAsync(zip, await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false)).ConfigureAwait(false);
				}
				item.Unzip(zip, latest.version);
				File.Delete(zip);
			}
			ScanFolder();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RuntimeItems()
		{
			ItemIndex = new Dictionary<string, RuntimeItem>();
			RscKeys = new Dictionary<string, string>();
			foreach (RuntimeItem item in new RuntimeItem[] {
				new RuntimeExeItem(RuntimeExe.ffmpeg), new RuntimeExeItem(RuntimeExe.ffprobe),
				new RuntimeTdataItem { Filename = "terms" }, new RuntimeRscItem { Filename = "strings" } })
				ItemIndex[item.Key] = item;
		}

	}
}
