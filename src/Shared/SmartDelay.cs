/*
 * Debounces an action: each Start re-arms a one-shot timer for TimeToWait milliseconds, and the
 * action runs on a timer thread once that time passes with no further Start. Stop and Cancel
 * disarm the timer. The Running flag, guarded by a lock on the instance, decides whether a firing
 * timer may act.
 */
namespace EldaTro.Shared
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Threading;

	public class SmartDelay
	{
		private Timer Timer;
		private bool Running;

		private readonly long TimeToWait; // in milliseconds
		private readonly Action Action;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SmartDelay(long timeToWait, Action action)
		{
			TimeToWait = timeToWait;
			Action = action;
		}

		/// <summary>
		/// The same delay with the action first.
		/// </summary>
		public SmartDelay(Action action, int timeToWait) : this(timeToWait, action)
		{
		}

		/// <summary>
		/// Starts the wait again: the action runs once the wait passes without another call.
		/// </summary>
		public void Invoke() => Start();

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DelayHasPassed(object state = null)
		{
			lock (this)
			{
				// A callback already under way when Stop ran finds Running false and skips the
				// action.
				if (!Running)
					return;
				Running = false;
			}
			// Runs outside the lock, so a Start made while the action runs is not blocked and arms
			// a new wait.
			Action?.Invoke();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Start()
		{
			lock (this)
			{
				Running = true;
				// The first Start creates the timer, and later calls only reset its due time; the
				// infinite period keeps it one-shot.
				if (Timer == null)
					Timer = new Timer(DelayHasPassed, null, TimeToWait, Timeout.Infinite);
				else
					Timer.Change(TimeToWait, Timeout.Infinite);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Cancel() 
		{ 
			Stop();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop() 
		{ 
			lock (this)
			{
				Running = false;
				Timer?.Change(Timeout.Infinite, Timeout.Infinite);
			}
		}
	}
}
