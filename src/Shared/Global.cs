using System.Diagnostics;

namespace EldaTro.Shared
{
	/// <summary>
	/// Program-wide reporting of errors that are caught rather than thrown.
	/// </summary>
	public static class Global
	{
		/// <summary>
		/// When set, deleting sales skips none for their statement (SaleGrid.ExecDelete); nothing in
		/// this program sets it.
		/// </summary>
		public static object Explorium;

		public static void ReportError(string message)
		{
			Trace.WriteLine("Error: " + message);
		}
	}
}
