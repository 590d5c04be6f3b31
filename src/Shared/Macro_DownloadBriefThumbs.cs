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
					// Drains the queue first, then waits; one worker runs at a time because of the
					// lock, and it exits on a failed wait or download.
					bool success = this.Queue.Count > 0 || await this.Wait();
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

			// Example: "12|r|34" becomes "1234", which forms both the local and remote file name.
			string remoteFilename = brief.ReleaseRef.Replace("|r", "");  //First, remove the Release designation
			remoteFilename = remoteFilename.Replace("|", "");  //Now, remove other |'s, to make the local hash
			string localFilename = "B_Thumb_" + remoteFilename;

			string localPath = Session.UserInfo.ThumbFolder+Path.DirectorySeparatorChar+localFilename;

			// An existing local file counts as a success, so it is never downloaded again.
			if ( File.Exists(localPath) )
				return true;


			string remoteURL = Session.FileSettings.GCSReleaseThumbsURL+localFilename;

			WebClient client = new WebClient();

			byte[] data;
			try
				{
				ConfiguredTaskAwaitable<byte[]> awaiter = client.DownloadDataTaskAsync(remoteURL).ConfigureAwait(false);

				// Publishes the cached thumbnail before the download finishes so the UI can show
				// something early.
				brief.ThumbImage = Session.Assets.BriefThumbCache.AddOrGet(remoteFilename);
				this.OnThumbsChanged();

				data = await awaiter;
				}

			catch (Exception ex)
				{
				new UserReportException("Failed to download " + remoteURL + ".  Error #81184alpha", ex);
				// Returning false stops the worker loop, and the rest of the queue waits for the
				// next Request.
				return false;
				}

			using (FileStream stream = new FileStream(localPath, FileMode.Create))
				stream.Write(data, 0, data.Length);

			brief.ThumbImage = Session.Assets.BriefThumbCache.AddOrGet(remoteFilename);
			this.OnThumbsChanged();

			return true;
			}

			#endregion
		}
	}
