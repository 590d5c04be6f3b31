using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AppKit;
using ObjCRuntime;

namespace EldaTro.Tests
{
	/// <summary>
	/// Starts the program as its Main does, on a thread of its own, with the stand-in host, and
	/// collects what it prints.
	/// </summary>
	public sealed class ProgramRunner
	{
		public Thread Thread;
		public readonly StringWriter Output = new StringWriter();

		public static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// A fresh user data folder, as on a machine where the program never ran.
		/// </summary>
		public static string NewDataFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "eldatro-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
			return folder;
		}

		public static bool WaitFor(Func<bool> condition, int seconds = 20)
		{
			var until = DateTime.UtcNow.AddSeconds(seconds);
			// A page the program is writing at that moment can't be read yet: not yet.
			bool Holds() { try { return condition(); } catch (IOException) { return false; } }
			while (!Holds())
			{
				if (DateTime.UtcNow > until)
					return false;
				Thread.Sleep(20);
			}
			return true;
		}

		/// <summary>
		/// Runs Main with the startup service at the given address; by default nothing listens
		/// there, so the startup check fails and the program goes on.
		/// </summary>
		public static ProgramRunner Start(string dmAddress = null)
		{
			Environment.SetEnvironmentVariable("ELDATRO_DM_URL", dmAddress ?? "http://127.0.0.1:" + FreePort() + "/");
			var runner = new ProgramRunner();
			Console.SetOut(TextWriter.Synchronized(runner.Output));
			runner.Thread = new Thread(() => typeof(AppDelegate).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
			runner.Thread.Start();
			return runner;
		}

		/// <summary>
		/// The outlet (a property the "nib" fills) of the given name on a controller or delegate.
		/// </summary>
		public static T Outlet<T>(object owner, string name) =>
			(T)owner.GetType().GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(owner);

		public bool Printed(string line) => WaitFor(() => Output.ToString().Contains(line));

		/// <summary>
		/// Runs the action on the program's main thread and waits for it.
		/// </summary>
		public void OnMainThread(Action action)
		{
			var done = new ManualResetEventSlim();
			Exception error = null;
			NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
			{
				try { action(); }
				catch (Exception e) { error = e; }
				finally { done.Set(); }
			});
			if (!done.Wait(TimeSpan.FromSeconds(20)))
				throw new TimeoutException("the main thread did not run the action");
			if (error != null)
				throw new Exception("on the main thread", error);
		}

		/// <summary>
		/// Sends terminate: as the Quit menu item does and waits for Main to return.
		/// </summary>
		public bool Quit()
		{
			NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
				NSApplication.SharedApplication.SendAction(new Selector("terminate:"), null, NSApplication.SharedApplication));
			return Thread.Join(TimeSpan.FromSeconds(20));
		}
	}
}
