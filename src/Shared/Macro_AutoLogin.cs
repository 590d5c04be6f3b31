using System;
using System.Threading;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
	{
	public class Macro_AutoLogin : Macro
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void Request()
			{
			// Waits for data only when the lock is obtained; if it is already held, the checks
			// below run without waiting.
			if (this.Lock())
				{
				await Session.WaitOnDataAsync();
				this.Unlock();
				}


			if ( Session.Account.AutoLoginComplete )
				return;


			if (Session.Account.IsLoggedIn || Session.AppState == SessionState.CreatingAccount)
				{
				return;
				}

			// Set before the attempt so a concurrent or repeated request does not log in twice,
			// even if the attempt fails.
			Session.Account.AutoLoginComplete = true;
			await Session.Account.AttemptLogin();





			return;
			}
		}
	}
