using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AppKit;
using DMServer;
using EldaTro;
using EldaTro.Shared;
using ObjCRuntime;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EldaTro.Tests
{
	/// <summary>
	/// Starts the program as its Main does, on a thread of its own, with the stand-in host.
	/// </summary>
	public class StartTests
	{
		static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		static bool WaitFor(Func<bool> condition, int seconds = 20)
		{
			var until = DateTime.UtcNow.AddSeconds(seconds);
			while (!condition())
			{
				if (DateTime.UtcNow > until)
					return false;
				Thread.Sleep(20);
			}
			return true;
		}

		/// <summary>
		/// Runs Main with the startup service at the given address; returns the program's thread
		/// and what it printed.
		/// </summary>
		static (Thread thread, StringWriter output) Start(string dmAddress)
		{
			Environment.SetEnvironmentVariable("ELDATRO_DM_URL", dmAddress);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "eldatro-tests-" + Guid.NewGuid().ToString("N")));
			var output = new StringWriter();
			Console.SetOut(TextWriter.Synchronized(output));
			var thread = new Thread(() => typeof(AppDelegate).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
			thread.Start();
			return (thread, output);
		}

		[Fact]
		public void StartShowsMainWindowWithSectionsAndTerminateEndsIt()
		{
			// Nothing listens at this address, so the startup check fails and the program goes on.
			var (thread, output) = Start("http://127.0.0.1:" + FreePort() + "/");
			Assert.True(WaitFor(() => output.ToString().Contains("window shown: MainWindow")), output.ToString());
			Assert.True(WaitFor(() => App.CUR?.Admin?.DmErrorStartup == 1), "the failed startup call is counted");

			var window = MacPlatform.Default.MainWindowController.Window;
			var sourceList = window.ContentView.Subviews.OfType<SourceListView>().Single();
			var expected = Enum.GetValues(typeof(UISection)).Cast<UISection>().Where(s => s != UISection.None);
			Assert.Equal(expected, sourceList.Items.Select(item => item.Section));

			NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
				NSApplication.SharedApplication.SendAction(new Selector("terminate:"), null, NSApplication.SharedApplication));
			Assert.True(thread.Join(TimeSpan.FromSeconds(20)), "terminate: ends Main");
			Assert.DoesNotContain("alert:", output.ToString());
		}

		[Fact]
		public void MustQuitShowsTheMessageAndQuits()
		{
			string address = "http://127.0.0.1:" + FreePort() + "/";
			using (var server = new DMStandIn(address))
			{
				var (thread, output) = Start(address);
				Assert.True(thread.Join(TimeSpan.FromSeconds(30)), "MustQuit ends Main: " + output);
				string text = output.ToString();
				int shown = text.IndexOf("window shown: MainWindow");
				int alert = text.IndexOf("alert: EldaTro | " + DMStandIn.RefusalMessage);
				Assert.True(shown >= 0 && alert > shown, text);
				Assert.Contains(server.Requests, r => r.StartsWith("POST /startup "));
			}
		}
	}
}
