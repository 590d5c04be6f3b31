using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The rules the contributor service's jobs rest on: token expiry and refresh, multipart
	/// ETags, and how the service's status words map to the catalogue's statuses.
	/// </summary>
	public class ContributorServiceRuleTests
	{
		[Theory]
		[InlineData(0, true)]
		[InlineData(3539, true)]
		[InlineData(3541, false)]
		[InlineData(7200, false)]
		public void ATokenExpiresOneMinuteBeforeItsLifetimeEnds(int secondsSinceReceived, bool usable)
		{
			var token = new ESP_AuthToken(DateTime.UtcNow.AddSeconds(-secondsSinceReceived)) { access_token = "a", expires_in = 3600, refresh_token = "r" };
			Assert.Equal(usable, token.Token != null);
		}

		[Theory]
		[InlineData("open", BatchStatus.Pending)]
		[InlineData("closed", BatchStatus.Closed)]
		[InlineData("SUBMITTED", BatchStatus.Closed)]
		[InlineData("needs_revision", BatchStatus.NeedsRevision)]
		[InlineData(null, BatchStatus.Pending)]
		public void ASubmissionBatchsStatusWordMapsToABatchStatus(string status, BatchStatus expected)
		{
			Assert.Equal(expected, new ESP_SubmissionBatch { status = status }.Status);
		}

		[Theory]
		[InlineData("submitted", AssetStatus.Submitted)]
		[InlineData("queued", AssetStatus.Submitted)]
		[InlineData("accepted", AssetStatus.Active)]
		[InlineData("rejected", AssetStatus.Rejected)]
		[InlineData("analyzed", AssetStatus.ToSubmit)]
		[InlineData("unknown", AssetStatus.Undefined)]
		[InlineData("", AssetStatus.Undefined)]
		public void AContributionsStatusWordMapsToAnAssetStatus(string status, AssetStatus expected)
		{
			Assert.Equal(expected, new ESP_Contribution { status = status }.Status);
		}

		[Theory]
		[InlineData("approved", false, false, ReviewStatus.Approved)]
		[InlineData("approved", true, false, ReviewStatus.Rejected)]
		[InlineData("approved", false, true, ReviewStatus.Revise)]
		[InlineData("approved", true, true, ReviewStatus.Rejected)]
		[InlineData("nonsense", false, false, ReviewStatus.Review)]
		public void AReviewsReasonsDecideItsStatusBeforeItsWord(string status, bool rejected, bool revise, ReviewStatus expected)
		{
			var reason = new List<ESP_Reason> { new ESP_Reason { id = 1, title = "t" } };
			var review = new Review();
			review.ReadFromESP(new ESP_Review
			{
				id = "r", status = status, contribution_ids = new List<string>(),
				review_rejection_reasons = rejected ? reason : null, review_revision_reasons = revise ? reason : null,
			});
			Assert.Equal(expected, review.Status);
		}

		[Fact]
		public void AnExpiredTokenIsRefreshedAndARefusedTokenDropsTheStoredLogin()
		{
			var (program, services) = ContributorServiceTests.Start();
			try
			{
				ContributorServiceTests.SignIn(program, "dave", "pw");
				Assert.True(ProgramRunner.WaitFor(() => App.CUR.Admin.ReportedUsername == "dave"));

				// Refresh: the held token expired; the next call trades the stored refresh token.
				string first = App.CUR.Admin.ESPLoginData.AuthApiKey;
				ESPAuth.Default.AuthToken = new ESP_AuthToken(DateTime.UtcNow.AddHours(-2)) { access_token = first, expires_in = 3600 };
				Assert.False(ESPAuth.Default.IsLoggedIn);
				ESP_UserAccount user = ESPCmd.GetUser("me", CancellationToken.None).Result;
				Assert.Equal("dave", user.Username);
				Assert.True(ESPAuth.Default.IsLoggedIn);
				Assert.NotEqual(first, App.CUR.Admin.ESPLoginData.AuthApiKey);

				// A token the service no longer takes drops the stored login.
				ESPAuth.Default.AuthToken = new ESP_AuthToken { access_token = "unknown", expires_in = 3600 };
				var refused = Assert.Throws<AggregateException>(() => ESPCmd.GetUser("me", CancellationToken.None).Wait());
				Assert.IsType<ESP_RequestFailed>(refused.InnerException);
				Assert.False(App.CUR.Admin.ESPLoginData.LoginIsOk);
			}
			finally
			{
				ContributorServiceTests.Stop(program, services);
			}
		}

		[Fact]
		public void APartIsAcceptedOnlyWithTheETagItsUploadAnswered()
		{
			var (program, services) = ContributorServiceTests.Start();
			try
			{
				ContributorServiceTests.SignIn(program, "erin", "pw");
				Assert.True(ProgramRunner.WaitFor(() => ESPAuth.Default.IsLoggedIn));
				var asset = new Asset { ID = Guid.NewGuid(), Title = "Pier", Description = "A pier at dusk" };
				ESP_Contribution contribution = ESPCmd.CreateContribution(asset, new List<ESP_SubmissionTermUpdate>(), CancellationToken.None).Result;
				Assert.Equal("A pier at dusk", services.Contributions[contribution.id]["description"].ToString());

				byte[] part = RandomNumberGenerator.GetBytes(1000);
				ESP_ContributionAuth auth = ESPCmd.CreateContributionAuth(contribution.id, 1, Convert.ToHexString(MD5.HashData(part)), false, CancellationToken.None).Result;
				var put = new HttpClient().PutAsync(auth.upload_url, new ByteArrayContent(part)).Result;
				string etag = put.Headers.ETag.Tag;

				var wrong = Assert.Throws<AggregateException>(() => ESPCmd.AppendContributionETags(false, contribution.id,
					new[] { new AWS_ETag { part_number = 1, etag = "\"0\"" } }, CancellationToken.None).Wait());
				Assert.Contains("does not match", wrong.InnerException.Message);

				ESPCmd.AppendContributionETags(false, contribution.id, new[] { new AWS_ETag { part_number = 1, etag = etag } }, CancellationToken.None).Wait();
				Assert.Equal(part, services.Parts["contribution/" + contribution.id + "/1"]);
				Assert.Equal(etag, services.Contributions[contribution.id]["etags"][0]["etag"].ToString());
			}
			finally
			{
				ContributorServiceTests.Stop(program, services);
			}
		}
	}
}
