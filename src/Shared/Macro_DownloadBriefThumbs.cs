using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
	{
	public class Macro_DownloadBriefThumbs : Macro
		{
		public delegate void ThumbsChangedHandler();
		public event ThumbsChangedHandler ThumbsChanged;
		protected Queue<Brief> Queue;





		#region Main

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Request( Brief brief )
			{
			if (this.Queue == null)
				this.Queue = new Queue<Brief>();

			// The same brief is never queued twice while it is still pending.
			if (!this.Queue.Contains(brief))
				this.Queue.Enqueue(brief);
			
			this.Complete();
			}



		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnThumbsChanged()
			{
			this.ThumbsChanged?.Invoke();
			}



		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void Complete()
			{
			if (this.Lock())
				{
				while (true)
					{
					// Drains the queue; one worker runs at a time because of the lock, and it exits
					// once the queue is empty or a download failed.
					bool success = this.Queue.Count > 0;
					if (!success)
						break;


					bool success2 = await this.DownloadNext();
					if (!success2)
						break;
					}

				this.Unlock();
				}
			}



		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task<bool> DownloadNext()
			{
			Brief brief = this.Queue.Dequeue();

			// The brief's own thumb file, named after its ESP id.
			string localPath = brief.LargeThumbFilePath;

			// An existing local file counts as a success, so it is never downloaded again.
			if ( File.Exists(localPath) )
				return true;


			// A brief without a thumbnail address has nothing to download.
			string remoteURL = brief.ThumbUrl;
			if ( String.IsNullOrEmpty(remoteURL) )
				return true;

			WebClient client = new WebClient();

			byte[] data;
			try
				{
				ConfiguredTaskAwaitable<byte[]> awaiter = client.DownloadDataTaskAsync(remoteURL).ConfigureAwait(false);

				// Until the file is written, the brief's thumb is its remote address.
				data = await awaiter;
				}

			catch (Exception ex)
				{
				Global.ReportError("Failed to download " + remoteURL + ".  Error #81184alpha: " + ex.Message);
				// Returning false stops the worker loop, and the rest of the queue waits for the
				// next Request.
				return false;
				}

			Directory.CreateDirectory(Path.GetDirectoryName(localPath));
			using (FileStream stream = new FileStream(localPath, FileMode.Create))
				stream.Write(data, 0, data.Length);

			// The brief's thumb is now the local file.
			this.OnThumbsChanged();

			return true;
			}

			#endregion
		}
	}
