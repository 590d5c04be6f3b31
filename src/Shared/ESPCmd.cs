/*
 * Thin async wrappers over Steward.API for the ESP, Vendors and Spec service groups, each passing
 * a group, an operation name, an HTTP verb, an optional path segment, an optional body object and
 * the caller's cancellation token. Lookups send identifiers in the path segment with no body,
 * while create, update and append calls build anonymous body objects with snake_case member names.
 * Names of titles, descriptions, roles and terms go through NFC normalisation before sending. No
 * method here reads or writes shared state, so each call stands alone. Every await uses
 * ConfigureAwait(false), so continuations do not resume on the caller's synchronization context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ADRaffy.ENSNormalize;

namespace EldaTro.Shared
{
    /// <summary>
    /// Static, so every operation is called directly on the class and holds nothing between calls
    /// beyond what Steward.API itself keeps.
    /// </summary>
    public static class ESPCmd
    {
        private static int ContributionCreationLock = 0;

        /// <summary>
        /// Sends the language together with a validation locale derived from it by
        /// LanguageExt.Converter.Locale, so the service receives both forms. The APIVoid result is
        /// awaited but discarded.
        /// </summary>
        public static async Task CreateContributionSession(Language language, CancellationToken cancellationToken)
        {
            await Steward.API<APIVoid>(
                "ESP", "CreateContributionSession", "POST", null,
                new
                {
                    language,
                    validation_locale = LanguageExt.Converter.Locale(language)
                }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The user id is the only path segment and no body is sent.
        /// </summary>
        public static async Task<ESP_UserAccount> GetUser(string userID, CancellationToken cancellationToken) =>
            await Steward.API<ESP_UserAccount>(
                    "ESP", "GetUser", "GET", userID, null, cancellationToken)
                .ConfigureAwait(false);

        /// <summary>
        /// Requests authorisation for one part of a contribution upload, identified by its part
        /// number and the part's hash. The is_raster flag lets the same call cover raster and
        /// non-raster files.
        /// </summary>
        public static async Task<ESP_ContributionAuth?> CreateContributionAuth(
            string contributionESPID, int partNr, string hash, bool isRaster, CancellationToken cancellationToken) =>
            await Steward.API<ESP_ContributionAuth?>(
                "ESP", "CreateContributionAuth", "POST", null,
                new
                {
                    contribution_espid = contributionESPID,
                    part_nr = partNr,
                    hash,
                    is_raster = isRaster
                }, cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// A null keywords sequence yields a null body through the ?. operator. Otherwise each
        /// string is wrapped in an object, so ["cat","dog"] becomes
        /// [{keyword:"cat"},{keyword:"dog"}]. The Select is deferred and runs only when the body is
        /// enumerated.
        /// </summary>
        public static async Task<ESP_SubmissionKeywords?> SearchKeywords(
            IEnumerable<string> keywords, CancellationToken cancellationToken) =>
            await Steward.API<ESP_SubmissionKeywords?>(
                "ESP", "SearchKeywords", "POST", null,
                keywords?.Select(keyword => new { keyword }), cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// The batch id is the whole path segment.
        /// </summary>
        public static async Task<ESP_SubmissionBatch?> GetSubmissionBatch(
            string batchID, CancellationToken cancellationToken) =>
            await Steward.API<ESP_SubmissionBatch?>(
                "ESP", "GetSubmissionBatch", "GET", batchID, null, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// The path segment is "{userId}/{page}". A null userId interpolates as an empty string, so
        /// (null, 2) gives "/2".
        /// </summary>
        public static async Task<ESP_SubmissionBatches?> GetSubmissionBatches(
            string? userId, int page, CancellationToken cancellationToken) =>
            await Steward.API<ESP_SubmissionBatches?>(
                    "ESP", "GetSubmissionBatches", "GET", $"{userId}/{page}", null, cancellationToken)
                .ConfigureAwait(false);

        /// <summary>
        /// Text fields go through ENSNormalize.NF.NFC so the server receives one normalised form.
        /// Each null is checked first and sent as null rather than normalised, and that applies
        /// at every nesting level (roles, role names, terms).
        /// </summary>
        public static async Task<ESP_SubmissionBatch?> CreateSubmissionBatch(
            Batch batch, CancellationToken cancellationToken) =>
            await Steward.API<ESP_SubmissionBatch?>(
                "ESP", "CreateSubmissionBatch", "POST", null, new
                {
                    title = batch.Title == null ? null : ENSNormalize.NF.NFC(batch.Title),
                    description = batch.Note == null ? null : ENSNormalize.NF.NFC(batch.Note),
                    virtual_roles = batch.VirtualRoles == null ? null : batch.VirtualRoles.Select(u =>
                        new SubmissionVirtualRole
                        {
                            user_espid = u.UserESPID,
                            user_id = u.UserID,
                            roles = u.Roles == null ? null : u.Roles.Select(r => new SubmissionRole
                            {
                                role_descriptor = r.RoleDescriptor,
                                name = r.Name == null ? null : ENSNormalize.NF.NFC(r.Name)
                            })
                        }),
                    terms = batch.Terms == null ? null : batch.Terms.Select(t => new SubmissionTerm
                    {
                        name = t.Name == null ? null : ENSNormalize.NF.NFC(t.Name),
                        relation_descriptor = t.RelationDescriptor
                    })
                }, cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// Builds the same body shape as CreateSubmissionBatch plus espid, which names the batch to
        /// patch. Any change to one payload likely needs the same change in the other. The batch
        /// Note is sent under description.
        /// </summary>
        public static async Task<ESP_SubmissionBatch?> UpdateSubmissionBatch(
            Batch batch, CancellationToken cancellationToken) =>
            await Steward.API<ESP_SubmissionBatch?>(
                "ESP", "UpdateSubmissionBatch", "PATCH", null, new
                {
                    espid = batch.ESPID,
                    title = batch.Title == null ? null : ENSNormalize.NF.NFC(batch.Title),
                    description = batch.Note == null ? null : ENSNormalize.NF.NFC(batch.Note),
                    virtual_roles = batch.VirtualRoles == null ? null : batch.VirtualRoles.Select(u =>
                        new SubmissionVirtualRole
                        {
                            user_espid = u.UserESPID,
                            user_id = u.UserID,
                            roles = u.Roles == null ? null : u.Roles.Select(r => new SubmissionRole
                            {
                                role_descriptor = r.RoleDescriptor,
                                name = r.Name == null ? null : ENSNormalize.NF.NFC(r.Name)
                            })
                        }),
                    terms = batch.Terms == null ? null : batch.Terms.Select(t => new SubmissionTerm
                    {
                        name = t.Name == null ? null : ENSNormalize.NF.NFC(t.Name),
                        relation_descriptor = t.RelationDescriptor
                    })
                }, cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// Links the new release to its batch through batch.ESPID only. The virtual roles and terms
        /// come from the release, not the batch. The license descriptor is passed unchanged, and
        /// only role and term names are NFC-normalised.
        /// </summary>
        public static async Task<ESP_Release?> CreateRelease(
            Batch batch, Release release, CancellationToken cancellationToken) =>
            await Steward.API<ESP_Release?>(
                "ESP", "CreateRelease", "POST", null,
                new
                {
                    batch_espid = batch.ESPID,
                    virtual_roles = release.VirtualRoles == null ? null : release.VirtualRoles.Select(u =>
                        new SubmissionVirtualRole
                        {
                            user_espid = u.UserESPID,
                            user_id = u.UserID,
                            roles = u.Roles == null ? null : u.Roles.Select(r => new SubmissionRole
                            {
                                role_descriptor = r.RoleDescriptor,
                                name = r.Name == null ? null : ENSNormalize.NF.NFC(r.Name)
                            })
                        }),
                    license_descriptor = release.LicenseDescriptor,
                    terms = release.Terms == null ? null : release.Terms.Select(t => new SubmissionTerm
                    {
                        name = t.Name == null ? null : ENSNormalize.NF.NFC(t.Name),
                        relation_descriptor = t.RelationDescriptor
                    })
                }, cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// The release counterpart of CreateContributionAuth, taking a part number and hash for one
        /// part but with no raster flag.
        /// </summary>
        public static async Task<ESP_ReleaseAuth?> CreateReleaseAuth(
            string releaseESPID, int partNr, string hash, CancellationToken cancellationToken) =>
            await Steward.API<ESP_ReleaseAuth?>(
                "ESP", "CreateReleaseAuth", "POST", null, new
                {
                    release_espid = releaseESPID,
                    part_nr = partNr,
                    hash
                }, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// Uses the non-generic Steward.API, so no response body is read. The etags sequence is
        /// placed in the body as given.
        /// </summary>
        public static async Task AppendReleaseAuthETags(
            string releaseESPID, IEnumerable<AWS_ETag> etags, CancellationToken cancellationToken) =>
            await Steward.API(
                "ESP", "AppendReleaseAuthETags", "POST", null, new
                {
                    release_espid = releaseESPID,
                    etags
                }, cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// Sends only the pair of batch and release ids. Which file is attached is left to the
        /// service.
        /// </summary>
        public static async Task UpdateReleaseWithFile(
            string batchESPID, string releaseESPID, CancellationToken cancellationToken) =>
            await Steward.API(
                "ESP", "UpdateReleaseWithFile", "PATCH", null,
                new
                {
                    batch_espid = batchESPID,
                    release_espid = releaseESPID
                }, cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// A PATCH carrying the contribution and release ids that ties the release to the
        /// contribution.
        /// </summary>
        public static async Task AssignReleaseToContribution(
            string contributionESPID, string releaseESPID, CancellationToken cancellationToken) =>
            await Steward.API("ESP", "AssignReleaseToContribution", "PATCH", null,
                new
                {
                    contribution_espid = contributionESPID,
                    release_espid = releaseESPID
                }, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// swallowErrors sits after the cancellation token, so callers must pass it explicitly.
        /// When it is true, any failure of the PATCH leaves the method completing normally.
        /// </summary>
        public static async Task ActivateContributionRelease(
            string contributionESPID, string releaseESPID, CancellationToken cancellationToken, bool swallowErrors)
        {
            // The try covers only the API call, so argument problems inside the body construction
            // are caught as well.
            try
            {
                await Steward.API("ESP", "ActivateContributionRelease", "PATCH", null,
                    new
                    {
                        contribution_espid = contributionESPID,
                        release_espid = releaseESPID
                    }, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // catch (Exception) also receives OperationCanceledException, so with
                // swallowErrors true a cancelled request is absorbed too. The bare throw rethrows
                // with the original stack trace.
                if (!swallowErrors)
                    throw;
            }
        }
        
        /// <summary>
        /// The batch id is the path segment, and the result may be null.
        /// </summary>
        public static async Task<ESP_Releases?> GetBatchReleases(
            string batchESPID, CancellationToken cancellationToken) =>
            await Steward.API<ESP_Releases?>(
                "ESP", "GetBatchReleases", "GET", batchESPID, null, cancellationToken).ConfigureAwait(false);
        
        public static async Task<ESP_ContributionIngestionResult?> CreateContributionAndAssetsFromRaster(
			Asset asset, string bucket, CancellationToken cancellationToken) =>
			await Steward.API<ESP_ContributionIngestionResult?>(
                "ESP", "CreateContributionAndAssetsFromRaster", "POST", null,
                new
                {
                    bucket,
                    @object = asset.ObjectOnBucket
                }, cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// contributionID may be null and is sent as contribution_espid unchanged. The raster flag
        /// travels with the bucket and object key.
        /// </summary>
        public static async Task CopyFileToContribution(
            bool isRaster, string? contributionID, Asset asset, string bucket, CancellationToken cancellationToken) =>
            await Steward.API(
                "ESP", "CopyFileToContribution", "POST", null,
                new
                {
                    raster = isRaster,
                    contribution_espid = contributionID,
                    bucket,
                    @object = asset.ObjectOnBucket
                }, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// etags may be null and is then sent as a null field rather than an empty list.
        /// </summary>
        public static async Task AppendContributionETags(
            bool isRaster, string contributionID, IEnumerable<AWS_ETag>? etags,
            CancellationToken cancellationToken) =>
            await Steward.API(
                "ESP", "AppendContributionETags", "POST", null,
                new
                {
                    raster = isRaster,
                    contribution_espid = contributionID,
                    etags
                }, cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// branch is null when ReleaseOrBatchESPID is null or SubmissionAPIPayload.IsID accepts it,
        /// and otherwise the raw value is sent. keywords must not be null, because Select throws
        /// ArgumentNullException on a null source. Only term names are normalised here.
        /// </summary>
        public static async Task<ESP_Contribution?> CreateContribution(
            Asset asset, List<ESP_SubmissionTermUpdate> keywords, CancellationToken cancellationToken) =>
            await Steward.API<ESP_Contribution?>(
                "ESP", "CreateContribution", "POST", null,
                new
                {
                    name = asset.Name,
                    description = asset.Description,
                    branch = asset.ReleaseOrBatchESPID == null || SubmissionAPIPayload.IsID(asset.ReleaseOrBatchESPID) ? null : asset.ReleaseOrBatchESPID,
                    terms = keywords.Select(t => new SubmissionTerm
                    {
                        name = t.Name == null ? null : ENSNormalize.NF.NFC(t.Name),
                        relation_descriptor = t.RelationDescriptor
                    })
                }, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// Goes to the Vendors group rather than ESP, passing the batch and asset ids whose
        /// transferred parts are checked.
        /// </summary>
        public static async Task VerifySubmissionBatchPartsTransfered(
            string batchESPID, string assetESPID,
            CancellationToken cancellationToken) =>
            await Steward.API(
                "Vendors", "VerifySubmissionBatchPartsTransfered", "POST", null,
                new
                {
                    batch_espid = batchESPID,
                    asset_espid = assetESPID
                }, cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// The path argument carries both the batch id and a query string, so ("b1","c9") becomes
        /// "b1?contribution_espid=c9". The values are interpolated as they stand.
        /// </summary>
        public static async Task<ESP_Contribution?> GetContribution(
            string batchESPID, string contributionESPID, CancellationToken cancellationToken) =>
            await Steward.API<ESP_Contribution?>(
                "ESP", "GetContribution", "GET",
                $"{batchESPID}?contribution_espid={contributionESPID}", null, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// The batch id is the path segment, and the service decides which contributions count as
        /// mintable.
        /// </summary>
        public static async Task<ESP_Contributions?> GetMintableContributions(
            string batchESPID,
            CancellationToken cancellationToken) =>
            await Steward.API<ESP_Contributions?>(
                "ESP", "GetMintableContributions", "GET", batchESPID, null, cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// Unlike most wrappers here, the declared result type is non-nullable ESP_Contribution.
        /// </summary>
        public static async Task<ESP_Contribution> MintContribution(
            string batchESPID, string contributionESPID,
            CancellationToken cancellationToken) =>
            await Steward.API<ESP_Contribution>(
                "ESP", "MintContribution", "PATCH", null, new
                {
                    batch_espid = batchESPID,
                    contribution_espid = contributionESPID
                }, cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// Fetches the reviews of one batch by its id.
        /// </summary>
        public static async Task<ESP_Reviews?> GetBatchReviews(
            string batchESPID,
            CancellationToken cancellationToken) =>
            await Steward.API<ESP_Reviews?>(
                "ESP", "GetBatchReviews", "GET", batchESPID, null, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// The body holds only the asset's IPFS address under ipfs_address, sent to the Vendors
        /// group. The APIVoid result is discarded.
        /// </summary>
        public static async Task DownloadAssetParts(
            bool isRaster, Asset @file, CancellationToken cancellationToken) =>
            await Steward.API<APIVoid>(
                "Vendors", "DownloadAssetParts", "POST", null,
                new
                {
                    ipfs_address = @file.IPFSAddress
                }, cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// Uses the Spec group with the fixed path segment "FileBrief".
        /// </summary>
        public static async Task<DO_Briefs?> GetBriefs(CancellationToken cancellationToken) =>
            await Steward.API<DO_Briefs?>(
			"Spec", "GetBriefs", "GET", $"FileBrief", null, cancellationToken).ConfigureAwait(false);

		/// <summary>
		/// The path segment is "{userID}/{type}", so ("u1","image") becomes "u1/image".
		/// </summary>
		public static async Task<ESP_FieldRestrictions?> GetFieldRestrictions(
            string userID, string type, CancellationToken cancellationToken) =>
            await Steward.API<ESP_FieldRestrictions?>(
                "ESP", "GetFieldRestrictions", "GET", $"{userID}/{type}", null, cancellationToken).ConfigureAwait(false);
        
        /// <summary>
        /// The free-text phrase goes in the body as { phrase } rather than in the path.
        /// </summary>
        public static async Task<ESP_KeywordSuggestions?> SuggestKeywords(
            string phrase, CancellationToken cancellationToken) =>
            await Steward.API<ESP_KeywordSuggestions?>(
                "ESP", "SuggestKeywords", "POST", null, new { phrase }, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// The terms the service suggests for an uploaded contribution's image.
        /// </summary>
        public static async Task<ESP_KeywordSuggestions?> GetVisualSuggestions(
            string contributionID, CancellationToken cancellationToken) =>
            await Steward.API<ESP_KeywordSuggestions?>(
                "ESP", "GetVisualSuggestions", "GET", contributionID, null, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// Sends neither path segment nor body.
        /// </summary>
        public static async Task<ESP_ControlledValues?> GetControlledValues(CancellationToken cancellationToken) =>
            await Steward.API<ESP_ControlledValues?>(
                "ESP", "GetControlledValues", "GET", null, null, cancellationToken).ConfigureAwait(false);

		/// <summary>
		/// Looks up one mark event by asking the GetEvents endpoint with a single-element meids
		/// array.
		/// </summary>
		public static async Task<ESP_Event?> GetMarkEvent(string meid, CancellationToken cancellationToken)
		{
			// guard
			if (meid == null)
			{
				// Rejects a null meid before any request is made.
				throw new ArgumentNullException(nameof(meid));
			}

			// call
			var events = await Steward.API<ESP_Events?>("ESP", "GetEvents", "POST", null, new
			{
				meids = new string[]
				{
					meid
				}
			}, cancellationToken).ConfigureAwait(false);

            // Returns null when the response, its EventList, or the list's contents are missing or
            // empty. Otherwise it returns the first event, and any further events are dropped.
            return events?.EventList?.FirstOrDefault();
		}
	}
}
