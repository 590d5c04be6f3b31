using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using AppKit;
using EldaTro.Shared;
using ServicesServer;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The contributor service's jobs, run through the program against the services' stand-in.
	/// </summary>
	public class ContributorServiceTests
	{
		static readonly HttpClient Http = new HttpClient();

		/// <summary>
		/// A fresh data folder, the services' stand-in on a free port and the program pointed at it.
		/// </summary>
		internal static (ProgramRunner program, ServicesStandIn services) Start()
		{
			ProgramRunner.NewDataFolder();
			var services = new ServicesStandIn("http://127.0.0.1:" + ProgramRunner.FreePort() + "/");
			Environment.SetEnvironmentVariable("ELDATRO_SERVICES_URL", services.Root);
			var program = ProgramRunner.Start();
			Assert.True(program.Printed("window shown: MainWindow"));
			return (program, services);
		}

		/// <summary>
		/// Closes the windows the test opened, quits the program and stops the stand-in.
		/// </summary>
		internal static void Stop(ProgramRunner program, ServicesStandIn services)
		{
			program.OnMainThread(() => MacPlatform.Default.PreferencesController?.Close());
			Assert.True(program.Quit());
			services.Dispose();
		}

		/// <summary>A stand-in call or a form post, as a test or the user's browser makes it.</summary>
		internal static string Post(string url, string body, string type = "application/json")
		{
			var reply = Http.PostAsync(url, new StringContent(body, Encoding.UTF8, type)).Result;
			return reply.Content.ReadAsStringAsync().Result;
		}

		/// <summary>
		/// Clicks Log In in Preferences and answers the login window the program opened with the
		/// user name and password, as the user does in the browser.
		/// </summary>
		internal static void SignIn(ProgramRunner program, string user, string password)
		{
			var menuPreferences = ProgramRunner.Outlet<NSMenuItem>(NSApplication.SharedApplication.Delegate, "menuPreferences");
			program.OnMainThread(() => menuPreferences.PerformClick());
			Assert.True(program.Printed("window shown: Preferences"));
			int before = Regex.Matches(program.Output.ToString(), "open url: ").Count;
			program.OnMainThread(() => ProgramRunner.Outlet<NSButton>(MacPlatform.Default.PreferencesController, "loginButtonESP").PerformClick(null));
			Assert.True(ProgramRunner.WaitFor(() => Regex.Matches(program.Output.ToString(), "open url: (\\S*esp/auth/login\\S*)").Count > 0
				&& Regex.Matches(program.Output.ToString(), "open url: ").Count > before) || Dump(program));
			string url = Regex.Matches(program.Output.ToString(), "open url: (\\S*esp/auth/login\\S*)").Last().Groups[1].Value;
			string session = new Uri(url).Query.Split('=')[1];
			Post(url.Split('?')[0], "session=" + session + "&username=" + Uri.EscapeDataString(user) + "&password=" + Uri.EscapeDataString(password), "application/x-www-form-urlencoded");
		}

		static bool Dump(ProgramRunner program) { System.IO.File.WriteAllText("/tmp/dump9.txt", program.Output.ToString()); return false; }

		static string LoginResult() => ProgramRunner.Outlet<NSBox>(MacPlatform.Default.PreferencesController, "loginResultESP").Title;

		[Fact]
		public void SignInFromPreferencesKeepsTheTokenAndTheAccountButtonShowsTheUser()
		{
			var (program, services) = Start();
			try
			{
				SignIn(program, "alice", "secret");
				Assert.True(ProgramRunner.WaitFor(() => LoginResult() == "OK_User=alice"), LoginResult());
				Assert.True(App.CUR.Admin.ESPLoginData.LoginIsOk);
				Assert.True(ESPAuth.Default.IsLoggedIn);
				var accountStatus = ProgramRunner.Outlet<NSButton>(MacPlatform.Default.MainWindowController, "accountStatus");
				Assert.True(ProgramRunner.WaitFor(() => accountStatus.Title == "alice"), accountStatus.Title);
			}
			finally
			{
				Stop(program, services);
			}
		}

		[Fact]
		public void ARefusedSignInShowsTheServicesError()
		{
			var (program, services) = Start();
			try
			{
				SignIn(program, "bob", "");
				Assert.True(ProgramRunner.WaitFor(() => LoginResult() == "A user name and a password are needed."), LoginResult());
				Assert.False(App.CUR.Admin.ESPLoginData.LoginIsOk);
				Assert.False(ESPAuth.Default.IsLoggedIn);
			}
			finally
			{
				Stop(program, services);
			}
		}
	}
}
