using System;
using System.Threading;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	/// <summary>
	/// Base for cancellable background jobs that report their status, progress and current action
	/// through events.
	/// </summary>
	public abstract class Macro : IMacro
	{
		public delegate void StatusEventHandler (bool running);
		public event StatusEventHandler StatusChanged;
		public delegate void ProgressHandler (int value);
		public event ProgressHandler Progressed;
		public delegate void ActionHandler (string action);
		public event ActionHandler ActionChanged;
		/// <summary>
		/// Cancel signals this token source; the running work must check it itself.
		/// </summary>
		protected CancellationTokenSource Cancellation;
		protected bool _Running;
		/// <summary>
		/// Public field, so writing it directly skips the Progress setter and the Progressed event.
		/// </summary>
		public int _Progress;

		/// <summary>
		/// Takes a format string with args in the String.Format style, so braces in action text
		/// must be escaped.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
	public void ReportAction (string format, params object[] args) { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public void Cancel () { }

		public bool Running { [MethodImpl (MethodImplOptions.NoInlining)] 
	set { } }
		public int Progress
		{ [MethodImpl (MethodImplOptions.NoInlining)] 
	set { } }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	protected Macro () { }
	}
}
