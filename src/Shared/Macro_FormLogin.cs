using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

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

			// The remote login: the service's login window takes the user name and password, and
			// this job asks once a tick whether the session was signed in.
			if (!this.Lock())
				{
				RequestIsBusy = false;
				return;
				}
			LoginError = null;
			try
				{
				var token = this.Cancellation.Token;
				string url = await ESPAuth.Default.StartLoginAsync(token);
				this.BeginDo(() => Env.Platform?.ShowInBrowser(url.Replace("{", "{{").Replace("}", "}}")));
				while (this.TimerTicks < MAX_TICKS && !this.IsCancelled)
					{
					this.TimerTicks++;
					this.ReportProgress(this.TimerTicks * 99 / MAX_TICKS);
					if (await ESPAuth.Default.PollLoginAsync(token))
						{
						await Macros.AfterLogin.RefreshUserAsync(token);
						this.ReportProgress(100);
						break;
						}
					// Past the threshold the service is asked less often.
					await Task.Delay(TimeSpan.FromSeconds(this.TimerTicks > THROTTLE_THRESHOLD ? THROTTLE_TICKS : 1), token);
					}
				}
			catch (OperationCanceledException)
				{
				}
			catch (Exception e)
				{
				// A refused login keeps the service's error for the windows to show.
				LoginError = e.Message;
				Global.ReportError(e.Message);
				}
			finally
				{
				this.Unlock();
				RequestIsBusy = false;
				}
			}

		/// <summary>
		/// The service's error of the last refused login, or null.
		/// </summary>
		public string LoginError { get; protected set; }
		}
	}
