using System;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Net.Http;

namespace EldaTro.Shared
{
	/// <summary>
	/// Database backup; backup directories are named by minute, so two backups in the same minute
	/// share one name.
	/// </summary>
	public class Backup
	{
		private const string BackupDirFormat = "yyyyMMdd-HHmm";
		private const int MaxBackupCount = 7;
		private const int MaxBackupAgeInDays = 30;
		/// <summary>
		/// After an attempt, the next one waits this long.
		/// </summary>
		private static readonly TimeSpan AttemptInterval = TimeSpan.FromHours(1);

		/// <summary>
		/// Next attempt to make a backup.
		/// </summary>
		private DateTime NextAttemptAt;

		/// <summary>
		/// Record of the last dbs file md5 hashes (combined).
		/// </summary>
		private decimal LastDbsFilesHash;

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public Backup ()
	    {
	    }

	    /// <summary>
	    /// The active account's backups folder, beside its dbs folder.
	    /// </summary>
	    private string BackupPath
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get => Path.Combine(App.AccountPath(Env.AccountDirName), "backups");
	    }

	    private string DbsPath
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get => App.CUR.DbsPath;
	    }

	    /// <summary>
	    /// Run a check to detect whether changes in dbs-data have been made, then make a backup, or nag the user, respectively.
	    /// An admin has to exist already, because it will be used by the write to do its job.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void BackupIfNeeded()
	    {
		    var now = App.CUR.NowUTC;

		    // Throttles backups: nothing runs until NextAttemptAt has passed, compared against the
		    // UTC clock.
		    if (NextAttemptAt < now)
		    {
				NextAttemptAt = now + AttemptInterval;
				App.CUR.Save();
				// Unchanged dbs files need no new backup.
				decimal hash = DbsFilesHash();
				if (hash != LastDbsFilesHash)
					Store(now, hash);
			}
	    }

	    /// <summary>
	    /// Copies the dbs folder into a backup folder named after the time, then keeps at most
	    /// MaxBackupCount backups, none older than MaxBackupAgeInDays.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void ExecBackup (DateTime now)
	    {
			App.CUR.Save();
			Store(now, DbsFilesHash());
	    }

	    /// <summary>
	    /// Copies the saved dbs files, whose hash is given, and prunes the old backups.
	    /// </summary>
	    private void Store (DateTime now, decimal hash)
	    {
			string target = Path.Combine(BackupPath, now.ToString(BackupDirFormat, CultureInfo.InvariantCulture));
			CopyFolder(DbsPath, target);
			LastDbsFilesHash = hash;

			var backups = Directory.GetDirectories(BackupPath)
				.Select(dir => (dir, at: DateTime.TryParseExact(Path.GetFileName(dir), BackupDirFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime at) ? at : (DateTime?)null))
				.Where(b => b.at.HasValue)
				.OrderByDescending(b => b.at.Value)
				.ToList();
			for (int i = 0; i < backups.Count; i++)
			{
				if (i >= MaxBackupCount || backups[i].at.Value < now.AddDays(-MaxBackupAgeInDays))
					Directory.Delete(backups[i].dir, true);
			}
	    }

	    private static void CopyFolder (string source, string target)
	    {
			Directory.CreateDirectory(target);
			foreach (string file in Directory.GetFiles(source))
				File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
			foreach (string dir in Directory.GetDirectories(source))
				CopyFolder(dir, Path.Combine(target, Path.GetFileName(dir)));
	    }

	    /// <summary>
	    /// The md5 hashes of the dbs files, with their names, folded into one number.
	    /// </summary>
	    private decimal DbsFilesHash ()
	    {
			var combined = new byte[16];
			using (var md5 = MD5.Create())
			{
				foreach (string file in Directory.GetFiles(DbsPath, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
				{
					byte[] name = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Path.GetRelativePath(DbsPath, file)));
					byte[] content = md5.ComputeHash(File.ReadAllBytes(file));
					for (int i = 0; i < 16; i++)
						combined[i] = (byte)((combined[i] * 31) ^ name[i] ^ content[i]);
				}
			}
			return new decimal(BitConverter.ToInt32(combined, 0), BitConverter.ToInt32(combined, 4), BitConverter.ToInt32(combined, 8), false, 0);
	    }
	}
}
