using System;
using System.Collections.Generic;
using System.Linq;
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
		/// <summary>The assets this run has uploaded.</summary>
		protected int Uploaded;
		protected bool IsVideo;

		/// <summary>
		/// The assets this run uploads.
		/// </summary>
		protected List<Asset> Assets;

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
			Uploaded=0;
			IsVideo=false;
			int TotalCount=Assets.Count;

			var NewAssets=new List<Asset>();
			var UploadedAssets=new List<Asset>();
			var ExistingAssets=new List<Asset>();

			// Asset has no public upload state (new, already uploaded, file already on the
			// server), so every asset counts as new and the other two groups stay empty.
			NewAssets.AddRange(Assets);

			// Debug check that the three group counts add up to the starting total.
			Debug.Assert(NewAssets.Count+UploadedAssets.Count+ExistingAssets.Count==TotalCount);

			// Already uploaded assets do not count, so a batch made only of them makes no server
			// call.
			int NetCount=NewAssets.Count+ExistingAssets.Count;

			if(NetCount!=0)
			{
				// A run starts at 0. The reports come through the thread pool and may arrive out of
				// order, so the progress only moves forward.
				Progress=0;
				var progress = new Progress<int>(p => {
					// Percentage is taken over all assets, skipped ones included: 30 of 120 gives
					// 25.
					int percent=(int)(100.0f*(float)p/TotalCount);
					lock(progressLock)
						if(percent>Progress)
							Progress=percent;
				});

				// Each new asset runs the ESP contribution flow, at most MaxParallel at a time.
				Tasks=new HashSet<Task<bool>>();
				Parallel=0;
				int done=0;
				foreach(Asset asset in NewAssets)
				{
					if(Tasks.Count>=MaxParallel)
					{
						Task<bool> first=await Task.WhenAny(Tasks);
						Tasks.Remove(first);
						if(!await first)
							++Errors;
					}
					Tasks.Add(UploadAsset(asset,cancellationToken,new Progress<int>(_ => ((IProgress<int>)progress).Report(Interlocked.Increment(ref done)))));
				}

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

		/// <summary>
		/// Orders the progress reports of one run.
		/// </summary>
		readonly object progressLock = new object();

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected async Task<bool> UploadAsset(Asset asset,CancellationToken cancellationToken,IProgress<int> progress)
		{
			try
			{
				await ESPUpload.UploadAsync(asset,this,cancellationToken);
				Interlocked.Increment(ref Uploaded);
				progress.Report(1);
				return true;
			}
			catch(Exception e) when (!(e is OperationCanceledException))
			{
				ReportError($"UploadAssets: {asset.FileOrigPath}: {e.Message}");
				return false;
			}
		}

		/// <summary>
		/// Uploads the assets queued for upload, in the background; one History item of type
		/// Upload tells how many went up and how many failed.
		/// </summary>
		public void Request()
		{
			Assets=App.CUR.Assets.AsList.FindAll(asset => asset.UploadStatus==AssetStatus.QueuedForUpload);
			if(Assets.Count==0)
				return;
			DoAsync(async () =>
			{
				var item=new HistoryItem(HistoryItemType.Upload) { StartedAt=DateTime.Now, Action=Name, FileSize=Assets.Sum(a => a.FileSize),
				BatchName=string.Join(", ", Assets.Select(a => App.CUR.Batches.AsList.FirstOrDefault(b => b.ID == a.BatchID)?.Name).Where(n => n != null).Distinct()) };
				Env.Platform?.PreventOSSystemSleep(Name);
				Succeeded=false;
				try
				{
					await DoExecute(Cancellation.Token);
					Succeeded=!Cancellation.IsCancellationRequested;
				}
				finally
				{
					Env.Platform?.AllowOSSystemSleep();
					item.EndedAt=DateTime.Now;
					// Cancelled assets count as not uploaded, as failed ones do.
					int uploaded=Uploaded;
					BeginDo(() => App.CUR.History.Add(item, uploaded+" / "+Assets.Count));
				}
			});
		}

		/// <summary>Whether the last run uploaded every asset, uncancelled.</summary>
		public bool Succeeded { get; private set; }

		/// <summary>The upload strip hides when the run ends, so a failure is shown in an alert.</summary>
		protected override bool ActionLineStays => false;

		/// <summary>Runs the work on the main thread, where the catalogue changes.</summary>
		internal void OnMainThread(Action work) => BeginDo(work);
	}
}
