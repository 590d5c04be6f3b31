using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// Background job that synchronizes the local data with the portal (portfolio, batches, reviews, briefs, boards, statements).
	/// </summary>
	public partial class Macro_Sync : Macro
	{
		public Macro_Sync() : base("Sync") { }

		/// <summary>
		/// Starts one sync in the background; nothing runs while one is running.
		/// </summary>
		public void Request() => DoAsync(() => RunAsync(Cancellation.Token));

		/// <summary>The Sync pane clears the action line when the sync ends, so a failure is shown in an alert.</summary>
		protected override bool ActionLineStays => false;

		/// <summary>
		/// The sync: the user, the recent activity, the account's submission batches and their
		/// statuses, then each batch's reviews, the briefs, and the agency's parts (AgencySteps). One History item of type Sync tells the numbers of
		/// batches and reviews read.
		/// </summary>
		protected async Task RunAsync(CancellationToken cancellationToken)
		{
			var item = new HistoryItem(HistoryItemType.Sync) { StartedAt = DateTime.Now, Action = Name };
			ReportProgress(0);
			await Macros.AfterLogin.RefreshUserAsync(cancellationToken);
			// The recent activity is gathered on its own, as it may wait for activity to arrive.
			Macros.GetRecentActivity?.Request();
			ReportProgress(10);

			List<ESP_SubmissionBatch> submissions = await GetAllSubmissionBatches(cancellationToken);
			List<Batch> batches = await OnMainThread(() => submissions.Select(ReadBatch).ToList());
			ReportProgress(50);

			int reviewCount = 0;
			for (int i = 0; i < batches.Count && !IsCancelled; i++)
			{
				Batch batch = batches[i];
				ESP_Reviews reviews = await ESPCmd.GetBatchReviews(batch.ESPID, cancellationToken);
				reviewCount += reviews?.Count ?? 0;
				await OnMainThread(() => (reviews ?? new ESP_Reviews()).Select(r => ReadReview(batch, r)).ToList());
				ReportProgress(50 + 50 * (i + 1) / batches.Count);
			}

			// The agency's briefs: the creative ones from the brief feed (FIR when Options say so, else
			// the contributor service's), the custom-content ones from the contributor hub (CONT).
			// New ones are added, known ones take the service's values. Only when the Sync section's briefs option says so.
			if (Registration.SynchronizeToBriefs)
			{
				IEnumerable<FIR_Brief> briefs = App.CUR.Options.UseFIRForBriefs ? await FIRCmd.GetBriefs(cancellationToken) : (await ESPCmd.GetBriefs(cancellationToken))?.asList;
				List<CONT_Brief> hubBriefs = await CONTCmd.GetAllBriefs(cancellationToken);
				BriefChanges = await OnMainThread(() =>
					(briefs ?? Enumerable.Empty<FIR_Brief>()).Select(b => ReadBrief(b.ESPID, brief => brief.ReadFromESP(b)))
					.Concat(hubBriefs.Select(b => ReadBrief(b.Id.ToString(), brief => brief.ReadFromCONT(b))))
					.Where(c => c.WhatHasChanged != "").ToList());
			}

			// The agency's parts: the boards and the portfolio as the Sync section's options say, and the statements when due.
			await AgencySteps(cancellationToken);

			item.EndedAt = DateTime.Now;
			await OnMainThread(() =>
			{
				App.CUR.Admin.LastSync = item.EndedAt;
				App.CUR.History.Add(item, batches.Count + " / " + reviewCount);
				return true;
			});
			ReportProgress(100);
		}

		/// <summary>
		/// Every page of the account's submission batches.
		/// </summary>
		static async Task<List<ESP_SubmissionBatch>> GetAllSubmissionBatches(CancellationToken cancellationToken)
		{
			var all = new List<ESP_SubmissionBatch>();
			for (int page = 1; ; page++)
			{
				ESP_SubmissionBatches reply = await ESPCmd.GetSubmissionBatches(App.CUR.Admin.UserID, page, cancellationToken);
				if (reply?.items == null || reply.items.Count == 0)
					break;
				all.AddRange(reply.items);
				if (all.Count >= (reply.meta?.total_items ?? 0))
					break;
			}
			return all;
		}

		/// <summary>
		/// The catalogue's batch of a submission batch (a new one when the catalogue has none),
		/// with the service's values.
		/// </summary>
		static Batch ReadBatch(ESP_SubmissionBatch submission)
		{
			Batch batch = App.CUR.Batches.FirstOrDefault(b => b.ESPID == submission.id);
			bool added = batch == null;
			batch ??= new Batch();
			batch.ReadFromESP(submission);
			if (added)
				App.CUR.Batches.Add(batch);
			else
				App.CUR.Batches.NotifyItemChanged(batch, true);
			return batch;
		}

		/// <summary>
		/// A review of the batch into the catalogue; one read before is replaced.
		/// </summary>
		static Review ReadReview(Batch batch, ESP_Review reviewData)
		{
			var review = new Review();
			review.ReadFromESP(reviewData);
			review.ESPID = reviewData.id;
			review.BatchID = batch.ID;
			foreach (Review old in App.CUR.Reviews.Where(r => r.ESPID == review.ESPID).ToList())
				App.CUR.Reviews.Remove(old);
			App.CUR.Reviews.Add(review);
			return review;
		}

		/// <summary>
		/// The briefs the last sync added or changed, with what changed.
		/// </summary>
		public List<BriefChanges> BriefChanges { get; private set; } = new List<BriefChanges>();

		/// <summary>
		/// Reads a service brief into the catalogue's brief of that id (a new one when the catalogue has
		/// none) and has its thumbnail downloaded; answers what changed.
		/// </summary>
		static BriefChanges ReadBrief(string espid, Action<Brief> read)
		{
			Brief brief = App.CUR.Briefs.FirstOrDefault(b => b.ESPID == espid);
			bool added = brief == null;
			brief ??= new Brief { ID = Guid.NewGuid(), AddedAt = DateTime.Now };
			var changes = new BriefChanges(brief);
			read(brief);
			// The service leaves out what a brief lacks; the catalogue keeps those as empty text.
			brief.ThumbUrl ??= ""; brief.MEID ??= ""; brief.Body ??= ""; brief.Title ??= ""; brief.ExampleImages ??= "";
			changes.TakeNew(brief);
			if (changes.WhatHasChanged != "")
				brief.UpdatedAt = DateTime.Now;
			if (added)
				App.CUR.Briefs.Add(brief);
			else
				App.CUR.Briefs.NotifyItemChanged(brief, true);
			Macros.DownloadBriefThumbs.Request(brief);
			return changes;
		}
	}
}
