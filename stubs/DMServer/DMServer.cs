// Stand-in for the maker's startup/licence service (DM). It runs on this machine and always
// refuses: every startup request is answered with MustQuit and a startup message. It records the
// requests it got so a caller can look at them. Given a folder, it also stands in for the maker's
// download service: a GET of Redir?To=NAME answers the folder's NAME.zip, any other GET the file
// at that path under the folder (the runtime index and item archives).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DMServer
{
	public sealed class DMStandIn : IDisposable
	{
		public const string DefaultPrefix = "http://127.0.0.1:5080/";
		public const string RefusalMessage = "This copy may not run: the licence service refused it.";

		readonly HttpListener listener = new HttpListener();

		/// <summary>Method, path and body of each request, in arrival order.</summary>
		public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

		/// <summary>
		/// The folder downloads are served from; null serves none.
		/// </summary>
		public string FilesFolder;

		public DMStandIn(string prefix, string filesFolder = null)
		{
			FilesFolder = filesFolder;
			listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
			listener.Start();
			Task.Run(Serve);
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }

				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				Requests.Enqueue(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body);

				if (context.Request.HttpMethod == "GET" && FilesFolder != null)
				{
					ServeFile(context);
					continue;
				}

				string json = "{\"mustQuit\":true,\"messages\":{\"startup\":\"" + RefusalMessage + "\"}}";
				byte[] bytes = Encoding.UTF8.GetBytes(json);
				context.Response.StatusCode = 200;
				context.Response.ContentType = "application/json";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		void ServeFile(HttpListenerContext context)
		{
			string to = context.Request.QueryString["To"];
			string relative = to != null ? to + ".zip" : Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'));
			string path = Path.GetFullPath(Path.Combine(FilesFolder, relative));
			bool inside = path.StartsWith(Path.GetFullPath(FilesFolder) + Path.DirectorySeparatorChar);
			if (inside && File.Exists(path))
			{
				byte[] bytes = File.ReadAllBytes(path);
				context.Response.StatusCode = 200;
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			else
				context.Response.StatusCode = 404;
			context.Response.Close();
		}

		public void Dispose()
		{
			listener.Stop();
			listener.Close();
		}

		public static void Main(string[] args)
		{
			string prefix = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("ELDATRO_DM_URL") ?? DefaultPrefix;
			using (new DMStandIn(prefix, args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("ELDATRO_DOWNLOADS_FOLDER")))
			{
				Console.WriteLine("DM stand-in listening on " + prefix);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
