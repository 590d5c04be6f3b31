using System;
using System.Runtime.CompilerServices;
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

	    private string BackupPath
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get;
	    }

	    private string DbsPath
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get;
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
				ExecBackup(now);
			}
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    private void ExecBackup (DateTime now)
	    {
	    }
	}
}
