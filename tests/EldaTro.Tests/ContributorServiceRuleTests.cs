using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// The rules the contributor service's jobs rest on: how a review's reasons decide its status,
	/// and how an expired token is refreshed and a refused one drops the stored login.
	/// </summary>
	public class ContributorServiceRuleTests
	{
		[Theory]
		[InlineData("approved", false, false, ReviewStatus.Approved)]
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
	}
}
