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


			if (App.CUR.Admin.ESPLoginData?.LoginIsOk == true)
				{
				return;
				}

			// Set before the attempt so a concurrent or repeated request does not log in twice,
			// even if the attempt fails. The login itself needs the portal's authentication
			// service, which is not wired yet.
			this.AutoLoginComplete = true;

			// A login was stored but no longer holds: the login window asks for it again.
			if (ESP.Credentials.Exists)
				Macros.FormLogin?.Request();

			return;
			}
		}
	}
