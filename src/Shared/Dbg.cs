using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	/// <summary>
	/// Debugging aids.
	/// </summary>
	public static class Dbg
	{
		/// <summary>
		/// Format for a traced method that takes no arguments.
		/// </summary>
		public const string FmtNone = "";

		/// <summary>
		/// Does nothing; a place to set a breakpoint.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Nop() { }

		/// <summary>
		/// Marks a case that should not happen: stops in the debugger when one is attached, else
		/// only traces it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Break()
		{
			Trace.WriteLine("Dbg.Break: " + new StackTrace(1, false));
			if (Debugger.IsAttached)
				Debugger.Break();
		}
	}
}
