using System;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// Runs a web request again when it fails with a status that is worth retrying
	/// (APIHttpException.WorthRetrying, see API.StatusCodesWorthRetrying). Any other failure, or the
	/// last attempt's failure, goes to the caller.
	/// </summary>
	public static class Retry
	{
		public const int Attempts = 3;
		public static readonly TimeSpan Delay = TimeSpan.FromSeconds(1);

		public static async Task<T> Async<T>(Func<Task<T>> action)
		{
			for (int attempt = 1; ; ++attempt)
			{
				try
				{
					return await action().ConfigureAwait(false);
				}
				catch (APIHttpException e) when (e.WorthRetrying && attempt < Attempts)
				{
					await Task.Delay(Delay).ConfigureAwait(false);
				}
			}
		}
	}
}
