using System.Diagnostics;

namespace EldaTro.Shared
{
	/// <summary>
	/// Program-wide reporting of errors that are caught rather than thrown.
	/// </summary>
	public static class Global
	{
		public static void ReportError(string message)
		{
			Trace.WriteLine("Error: " + message);
		}
	}
}
