namespace EldaTro.Shared
{
	/// <summary>
	/// Account status vm
	/// </summary>
	public class AccountStatusVM : VM
	{
		enum States { Unconfigured, LoggingIn, LoginOK, LoginFailed }

		private States State = States.Unconfigured;

		public IButtonVM login;

		/// <summary>
		/// True while the signed-in state holds.
		/// </summary>
		public bool LoggedIn => State == States.LoginOK;
		
		protected override void OnLoad()
		{
			ESP.Credentials.OnCredentialsChanged += Admin_CredentialsChanged;

			ESP.Progress.OnStatusChanged += Login_StatusChanged;

			Admin_CredentialsChanged();
		}

		protected override void OnUnload()
		{
			ESP.Credentials.OnCredentialsChanged -= Admin_CredentialsChanged;

			ESP.Progress.OnStatusChanged -= Login_StatusChanged;
		}

		/// <summary>
		/// Login clicked
		/// </summary>
		private void Login_Clicked()
		{
			if (ESP.Progress.IsRunning)
				return;

			ESP.PerformLogin();
		}

		/// <summary>
		/// Check that credentials exist
		/// </summary>
		private void Admin_CredentialsChanged()
		{
			// Starts from Unconfigured each time; it stays there when no credentials exist.
			State = default;

			if (ESP.Credentials.Exists)
			{
				// The button text is set only when credentials exist; without them it keeps its
				// previous text.
				login.Text = Loc.Localize("LogInToAdobeStock", "Log In to Adobe Stock");

				if (ESP.Progress.IsRunning)
				{
					State = States.LoggingIn;
				}
				else if (ESP.SoftAuthToken != null)
				{
					State = States.LoginOK;
				}
				else
				{
					State = States.LoginFailed;
				}
			}
		}

		/// <summary>
		/// Running status has changed
		/// </summary>
		/// <param name="running">Thread running if true</param>
		private void Login_StatusChanged(bool running)
		{
			if (running)
			{
				State = States.LoggingIn;
			}
			else if (ESP.SoftAuthToken != null)
			{
				State = States.LoginOK;
			}
			else
			{
				State = States.LoginFailed;
			}

			// The button shows the login status message from ESP after every change of running
			// state.
			login.Text = ESP.StatusMessage;
		}

		/// <summary>
		/// Localize all texts on the VM
		/// </summary>
		public void Localize()
		{
		}

		public AccountStatusVM()
		{
			login = new GenericButtonVM(Login_Clicked);
		}
	}
}
