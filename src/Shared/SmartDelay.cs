namespace EldaTro.Shared
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Threading;

	/// <summary>
	/// Runs an action once a wait has passed.
	/// </summary>
	public class SmartDelay
	{
		private Timer Timer;
		private bool Running;

		/// <summary>
		/// Milliseconds, given as a long, before the action runs.
		/// </summary>
		private readonly long TimeToWait; // in milliseconds
		private readonly Action Action;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SmartDelay(long timeToWait, Action action)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DelayHasPassed(object state = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Start()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Cancel() 
		{ 
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop() 
		{ 
		}
	}
}
