using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// The contributor service's upload of one asset: its batch's submission batch, the
	/// contribution, the file's parts with their ETags, the metadata, the asset's releases, and
	/// the submission when the settings ask for it.
	/// </summary>
	public static class ESPUpload
	{
		/// <summary>Size of one uploaded part.</summary>
		public const int PartSize = 5 * 1024 * 1024;

		static readonly HttpClient Storage = new HttpClient();

		/// <summary>The service's IDs of the releases uploaded while the program runs.</summary>
		static readonly Dictionary<Guid, string> ReleaseESPIDs = new Dictionary<Guid, string>();

		/// <summary>Lets one upload at a time create a batch's submission batch or a release.</summary>
		static readonly SemaphoreSlim Gate = new SemaphoreSlim(1, 1);

		public static async Task UploadAsync(Asset asset, Macro_UploadAssets job, CancellationToken cancellationToken)
		{
			Batch batch = App.CUR.Batches.FirstOrDefault(b => b.ID == asset.BatchID) ?? throw new InvalidOperationException("the asset is in no batch");
			// One submission batch per batch, however many of its assets go up at once.
			await Gate.WaitAsync(cancellationToken);
			try
			{
				if (batch.ESPID == null)
				{
					ESP_SubmissionBatch created = await ESPCmd.CreateSubmissionBatch(batch, cancellationToken);
					await OnMainThread(job, () => { batch.ReadFromESP(created); App.CUR.Batches.NotifyItemChanged(batch, true); });
				}
			}
			finally
			{
				Gate.Release();
			}

			var keywords = (asset.Keywords?.ToArray ?? Array.Empty<string>()).Select(k => new ESP_SubmissionTermUpdate { term = k, valid = true }).ToList();
			ESP_Contribution contribution = await ESPCmd.CreateContribution(asset, keywords, cancellationToken);
			await OnMainThread(job, () => asset.ESPID = contribution.id);

			List<AWS_ETag> etags = await UploadParts(asset.FileOrigPath, (nr, hash) => ESPCmd.CreateContributionAuth(contribution.id, nr, hash, false, cancellationToken).ContinueWith(t => t.Result?.upload_url), cancellationToken);
			await ESPCmd.AppendContributionETags(false, contribution.id, etags, cancellationToken);
			await Steward.API("ESP", "UpdateContributionMetadata", "PATCH", contribution.id, new ESP_ContributionUpdateMetadata(asset, keywords), cancellationToken);

			foreach (ReleaseRef reference in asset.ReleaseRefs ?? new ReleaseRefs())
			{
				string releaseESPID;
				await Gate.WaitAsync(cancellationToken);
				try
				{
					releaseESPID = await UploadRelease(batch, reference.Release, cancellationToken);
				}
				finally
				{
					Gate.Release();
				}
				await ESPCmd.AssignReleaseToContribution(contribution.id, releaseESPID, cancellationToken);
			}

			bool submit = App.CUR.Options.SubmitAfterUpload;
			if (submit)
				contribution = await ESPCmd.MintContribution(batch.ESPID, contribution.id, cancellationToken) ?? contribution;
			await OnMainThread(job, () =>
			{
				asset.UploadedAt = contribution.SubmittedAt;
				asset.UploadStatus = submit ? AssetStatus.Submitted : AssetStatus.ToSubmit;
				App.CUR.Assets.NotifyItemChanged(asset, true);
			});
		}

		/// <summary>
		/// A release goes up once per run of the program: the release, its file's parts, and the
		/// file tied to it in the batch. The caller holds Gate.
		/// </summary>
		static async Task<string> UploadRelease(Batch batch, Release release, CancellationToken cancellationToken)
		{
			if (ReleaseESPIDs.TryGetValue(release.ID, out string known))
				return known;
			ESP_Release created = await ESPCmd.CreateRelease(batch, release, cancellationToken);
			string id = created.id;
			List<AWS_ETag> etags = await UploadParts(release.FilePath, (nr, hash) => ESPCmd.CreateReleaseAuth(id, nr, hash, cancellationToken).ContinueWith(t => t.Result?.upload_url), cancellationToken);
			await ESPCmd.AppendReleaseAuthETags(id, etags, cancellationToken);
			await ESPCmd.UpdateReleaseWithFile(batch.ESPID, id, cancellationToken);
			ReleaseESPIDs[release.ID] = id;
			return id;
		}

		/// <summary>
		/// PUTs the file in parts of PartSize to the addresses the service authorises, and
		/// answers each part's ETag with its number.
		/// </summary>
		public static async Task<List<AWS_ETag>> UploadParts(string path, Func<int, string, Task<string>> authorise, CancellationToken cancellationToken)
		{
			byte[] file = await File.ReadAllBytesAsync(path, cancellationToken);
			var etags = new List<AWS_ETag>();
			for (int offset = 0, nr = 1; offset < file.Length || nr == 1; offset += PartSize, nr++)
			{
				byte[] part = file.AsSpan(offset, Math.Min(PartSize, file.Length - offset)).ToArray();
				string url = await authorise(nr, Convert.ToHexString(MD5.HashData(part)).ToLowerInvariant());
				using var reply = await Storage.PutAsync(url, new ByteArrayContent(part), cancellationToken);
				reply.EnsureSuccessStatusCode();
				etags.Add(new AWS_ETag { part_number = nr, etag = reply.Headers.ETag?.Tag });
			}
			return etags;
		}

		static Task OnMainThread(Macro_UploadAssets job, Action work)
		{
			var done = new TaskCompletionSource();
			job.OnMainThread(() =>
			{
				try { work(); done.TrySetResult(); }
				catch (Exception e) { done.TrySetException(e); }
			});
			return done.Task;
		}
	}
}
