using System;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
	{
	public class Macro_FormLogin : Macro
		{
		protected int TimerTicks;
		/// <summary>
		/// At one tick per second or so, the ceiling and throttle values set how long the login
		/// window stays open.
		/// </summary>
		protected const int MAX_TICKS = 120; //Three minutes (unless we can't write)
		protected const int THROTTLE_THRESHOLD = 30;
		protected const int THROTTLE_TICKS = 5;
		/// <summary>
		/// Volatile because it is read from other threads while the remote login is still awaited.
		/// </summary>
		protected volatile bool RequestIsBusy = false;


		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void Request()
			{
			this.TimerTicks = 0;

			// The busy flag covers the whole remote login, including time spent waiting for the
			// user.
			RequestIsBusy = true;

			this.ReportAction("Enter credentials in Login Window");

			// The remote login itself needs the portal's authentication service, which is not
			// wired yet.

			RequestIsBusy = false;
			}
		}
	}
