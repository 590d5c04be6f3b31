using System;
using System.Threading;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
	{
	public class Macro_AutoLogin : Macro
		{
		/// <summary>
		/// Set once the automatic login was attempted, so it is attempted only once.
		/// </summary>
		protected bool AutoLoginComplete;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void Request()
			{
			// The login state lives in the data, so nothing is done before App.Start created it.
			if (App.CUR?.Admin == null)
				return;


			if ( this.AutoLoginComplete )
				return;


			if (ESPAuth.Default.IsLoggedIn)
				{
				return;
				}

			// Set before the attempt so a concurrent or repeated request does not log in twice,
			// even if the attempt fails.
			this.AutoLoginComplete = true;
			// A switch to another account cancels the attempt (App.SwitchAccount).
			this.Cancellation = new CancellationTokenSource();
			CancellationToken token = this.Cancellation.Token;

			// A kept sign-in is refreshed with its stored refresh token, and the user read again.
			try
				{
				if (await ESPAuth.Default.GetTokenAsync(token) != null)
					{
					await Macros.AfterLogin.RefreshUserAsync(token);
					return;
					}
				}
			catch (OperationCanceledException)
				{
				return;
				}
			catch (Exception e)
				{
				// The login window below asks the user instead.
				Global.ReportError(e.Message);
				}

			// A login was stored but no longer holds: the login window asks for it again.
			if (!token.IsCancellationRequested && ESP.Credentials.Exists)
				Macros.FormLogin?.Request();

			return;
			}
		}
	}
