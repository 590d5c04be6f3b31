using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// Uploads the selected assets: new ones are added, existing ones are set on the server, and
	/// already uploaded ones are skipped.
	/// </summary>
	public class Macro_UploadAssets : Macro
	{
		// VARIABLES

		static int ReleaseUploadLock;
		protected int Errors;
		protected bool IsVideo;

		protected HashSet<Task<bool>> Tasks;
		protected const int MaxParallel = 10;
		protected int Parallel;

		// CONSTRUCTORS

		public Macro_UploadAssets() :
			base("UploadAssets") { }

		// EXECUTION

		protected async Task DoExecute(CancellationToken cancellationToken)
		{
			Errors=0;
			IsVideo=false;
			int TotalCount=Assets.Count;

			var NewAssets=new Assets();
			var UploadedAssets=new Assets();
			var ExistingAssets=new Assets();

			NewAssets.Copy(Assets.Select(x=>x.MediaInfo.IsNew));

			UploadedAssets.Copy(Assets.Select(x=>x.MediaInfo.IsUpload));
			// Uploaded and existing assets leave Assets; new assets stay in it.
			Assets.RemoveMatching(x=>x.MediaInfo.IsUpload);

			ExistingAssets.Copy(Assets.Select(x=>x.MediaInfo.IsSha1File));
			Assets.RemoveMatching(x=>x.MediaInfo.IsSha1File);

			// Debug check that the three group counts add up to the starting total.
			Debug.Assert(NewAssets.Count+UploadedAssets.Count+ExistingAssets.Count==TotalCount);

			// Already uploaded assets do not count, so a batch made only of them makes no server
			// call.
			int NetCount=NewAssets.Count+ExistingAssets.Count;

			if(NetCount!=0)
			{
				var progress = new Progress<int>(p => {
					// Percentage is taken over all assets, skipped ones included: 30 of 120 gives
					// 25.
					Progress=100.0f*(float)p/TotalCount;
					OnProgress();
				});

				Ratings.Persist();
				Tags.Persist();
				Terms.Persist();
				Releases.Persist();

				if(NewAssets.Count!=0)
					await Server.AddAssets(NewAssets,cancellationToken,progress);

				if(ExistingAssets.Count!=0)
					await Server.SetExistingAssets(ExistingAssets,cancellationToken,progress);

				Tasks=new HashSet<Task<bool>>();
				Parallel=0;

				while(Tasks.Count!=0)
				{
					Task<bool> FinishedTask=await Task.WhenAny(Tasks);

					Tasks.Remove(FinishedTask);

					// Each task that finishes with false counts as one error.
					if(!await FinishedTask)
						++Errors;
				}
			}

			// Any error fails the whole run so that the task can be retried.
			if(Errors!=0)
				throw new Exception($"There are {Errors} errors, failing so that the task can be retried.");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected async Task<bool> UploadAsset(Asset asset,CancellationToken cancellationToken,IProgress<int> progress)
		{
			HttpTask<AssetStatus> UploadHttpTask=asset.MediaType==MediaType.Image?
				await Server.UploadImage(asset,cancellationToken):
				await Server.UploadVideo(asset,cancellationToken);

			// Asset data is saved whether or not the upload failed.
			asset.PersistData();

			if(UploadHttpTask.Status==HttpTaskStatus.Error)
			{
				HttpErrorReporter.ReportError(Index,UploadHttpTask);
				return false;
			}

			return true;
		}
	}
}
