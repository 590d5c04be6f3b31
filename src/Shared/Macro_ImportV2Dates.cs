namespace EldaTro.Shared
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Net.Http.Json;
	using System.Runtime.CompilerServices;
	using System.Text.Json;
	using System.Threading;

	using UtilityPack;

	public class Macro_ImportV2Dates : Macro
	{
		/// <summary>
		/// What the last Import found: for each current asset matched to legacy records, the
		/// latest sale date among its records that did not fail (its last download in 2.x).
		/// </summary>
		public Dictionary<Guid, DateTime> LastDownloadDates = new Dictionary<Guid, DateTime>();

		/// <summary>
		/// Entry point that reads the 2.x sale dates of the assets into the tool.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Import()
		{
			// A server-side switch can skip the import.
			if (App.CUR?.Options?.SkipImportV2Dates == true)
				return;

			if (!Lock())
				return;
			try
			{
				// The legacy dates are read through V2AssetDates: one V2AssetDate record per file in
				// the legacy Assets folder (V2PersistableRootObject.DataFilesPath).
				var v2AssetDates = new V2AssetDates();
				v2AssetDates.UnpersistFromFiles(Cancellation.Token);

				// The latest sale date of each legacy file, by file name and by MD5.
				var byName = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
				var byMD5 = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
				foreach (var record in v2AssetDates.OfType<V2AssetDate>().Where(record => !record.failed))
				{
					Latest(byName, record.FileName, record.salesDate);
					Latest(byMD5, record.MD5, record.salesDate);
				}

				// Each current asset is matched by the name of its original file, else by its file
				// hash (as hex).
				var found = new Dictionary<Guid, DateTime>();
				foreach (var asset in App.CUR?.Assets ?? Enumerable.Empty<Asset>())
				{
					Cancellation.Token.ThrowIfCancellationRequested();
					string name = string.IsNullOrEmpty(asset.FileOrigPath) ? null : Path.GetFileName(asset.FileOrigPath);
					string hash = asset.FileHash == null ? null : Convert.ToHexString(asset.FileHash);
					if ((name != null && byName.TryGetValue(name, out DateTime date)) || (hash != null && byMD5.TryGetValue(hash, out date)))
						found[asset.ID] = date;
				}
				LastDownloadDates = found;

				// The import is recorded in Admin.
				var admin = App.CUR?.Admin;
				if (admin != null)
				{
					admin.LastV2Import = DateTime.UtcNow;
					if (admin.Flags != null)
						admin.Flags.V2DatesImported = true;
					admin.NotifyChanged();
				}
			}
			catch (OperationCanceledException)
			{
			}
			finally
			{
				Unlock();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Latest(Dictionary<string, DateTime> dates, string key, DateTime date)
		{
			if (string.IsNullOrEmpty(key))
				return;
			if (!dates.TryGetValue(key, out DateTime known) || date > known)
				dates[key] = date;
		}
	}
}
