using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	/// <summary>
	/// The agency's parts of the sync: the account's boards with their assets, the portfolio, and
	/// the royalty statements of new periods.
	/// </summary>
	public partial class Macro_Sync
	{
		/// <summary>How many boards, or assets of a board, one request asks for.</summary>
		public const int BoardPageSize = 50;

		/// <summary>
		/// The boards when the Sync section's boards option is on, the portfolio when its portfolio
		/// option is on (and Options do not skip them), then the statements when due. A part the
		/// service refuses is reported and the others go on.
		/// </summary>
		protected async Task AgencySteps(CancellationToken cancellationToken)
		{
			Options options = App.CUR.Options;
			var steps = new List<(bool wanted, string name, Func<Task> run)>
			{
				(Registration.SynchronizeBoards && !options.SkipBoardImport, "boards", () => SyncBoards(cancellationToken)),
				(Registration.SynchronizePortfolio && !options.SkipPortfolioImport, "portfolio", () => Macros.GetPortfolio.RunAsync(cancellationToken)),
				(StatementDownloadDue(options, App.CUR.Admin.LastRoyaltyFetch, DateTime.Now), "statements", () => DownloadStatements(cancellationToken)),
			};
			foreach (var step in steps.Where(s => s.wanted && !IsCancelled))
			{
				try { await step.run(); }
				catch (Exception e) when (e is System.Net.Http.HttpRequestException || e is APIHttpException || e is System.Text.Json.JsonException)
				{
					ReportError(Name + " " + step.name + ": " + e.Message);
				}
			}
		}

		/// <summary>
		/// The boards of each site whose credentials Preferences hold (iStock, Getty), each with
		/// all its assets, into the catalogue's Boards: known ones (by their id on the site) take
		/// the service's values, new ones are added, those the site no longer lists are removed.
		/// Then the boards' sales are totalled.
		/// </summary>
		async Task SyncBoards(CancellationToken cancellationToken)
		{
			foreach (GTYKey key in new[] { GTYKey.ISTOCK, GTYKey.GETTY })
			{
				if (!GTYAuth.CredentialsFor(key).ArePresent)
					continue;
				if (await GTYAuth.Default.GetTokenAsync(key, cancellationToken) == null)
				{
					ReportError(Name + " boards: the " + key + " sign-in refused the credentials");
					continue;
				}
				var fetched = new List<GTY_Board>();
				for (int page = 1; ; page++)
				{
					GTY_Boards reply = await GTYCmd.GetBoards(page, BoardPageSize, key, cancellationToken);
					fetched.AddRange(reply?.boards ?? new List<GTY_Board>());
					if ((reply?.boards?.Count ?? 0) < BoardPageSize || fetched.Count >= reply.board_count)
						break;
				}
				foreach (GTY_Board board in fetched)
					board.assets = await BoardAssets(board.id, key, cancellationToken);
				BoardSource source = key == GTYKey.GETTY ? BoardSource.Getty : BoardSource.Istock;
				await OnMainThread(() => ReadBoards(source, fetched));
			}
			App.CUR.Admin.LastBoardFetch = DateTime.Now;
			App.CUR.Admin.NotifyChanged();
			Macros.AggregateBoardSales?.Aggregate();
		}

		/// <summary>Every page of a board's assets.</summary>
		static async Task<List<GTY_BoardAsset>> BoardAssets(string boardID, GTYKey key, CancellationToken cancellationToken)
		{
			var assets = new List<GTY_BoardAsset>();
			for (int page = 1; ; page++)
			{
				GTY_Board reply = await GTYCmd.GetBoard(boardID, page, BoardPageSize, key, cancellationToken);
				assets.AddRange(reply?.assets ?? new List<GTY_BoardAsset>());
				if ((reply?.assets?.Count ?? 0) < BoardPageSize)
					return assets;
			}
		}

		static int ReadBoards(BoardSource source, List<GTY_Board> fetched)
		{
			foreach (GTY_Board gtyBoard in fetched)
			{
				Board board = App.CUR.Boards.FirstOrDefault(b => b.Source == source && b.APIID == gtyBoard.id);
				bool added = board == null;
				board ??= new Board { ID = Guid.NewGuid(), Source = source, AddedAt = DateTime.Now };
				board.ReadFromAPI(gtyBoard, false);
				if (added)
					App.CUR.Boards.Add(board);
				else
					App.CUR.Boards.NotifyItemChanged(board, true);
			}
			var listed = fetched.Select(b => b.id).ToHashSet();
			foreach (Board gone in App.CUR.Boards.Where(b => b.Source == source && b.APIID != null && !listed.Contains(b.APIID)).ToList())
				App.CUR.Boards.Remove(gone);
			return fetched.Count;
		}

		/// <summary>
		/// Whether the statements are downloaded now: always when Options force it, never when
		/// they skip it; else once the month's statements are out (from the 19th, unless Options
		/// skip that check) and not fetched since then.
		/// </summary>
		public static bool StatementDownloadDue(Options options, DateTime? lastFetch, DateTime now)
		{
			if (options.ForceStatementDownload)
				return true;
			if (options.SkipStatementDownload)
				return false;
			if (options.SkipStatementOn20thCheck)
				return lastFetch == null || lastFetch.Value.Date < now.Date;
			if (now.Day < 19)
				return false;
			return lastFetch == null || lastFetch.Value < new DateTime(now.Year, now.Month, 19);
		}

		/// <summary>
		/// The periods newer than the last one synced: the first day of each period's month, in
		/// order; periods whose value names no month are left out.
		/// </summary>
		public static List<ACM_StatementPeriodEntry> NewPeriods(IEnumerable<ACM_StatementPeriodEntry> periods, DateTime? lastSynced) =>
			periods.Where(p => p.ValueAsDate != DateTime.MinValue && (lastSynced == null || p.ValueAsDate > lastSynced.Value))
				.GroupBy(p => p.ValueAsDate).Select(g => g.First()).OrderBy(p => p.ValueAsDate).ToList();

		/// <summary>
		/// With the ACM credentials in Admin: lists the statement periods and contracts, downloads
		/// each new period's statement of each contract into the account's Statements folder and
		/// imports the files as a local import does (Macros.AddStatements). Admin's
		/// LastRoyaltyFetch and LastSyncedRoyaltyPeriod follow.
		/// </summary>
		async Task DownloadStatements(CancellationToken cancellationToken)
		{
			if (App.CUR.Admin.ACMCredentials?.ArePresent != true)
				return;
			ACM_StatementPeriod periods = await ACMCmd.GetStatementPeriods(cancellationToken);
			if (periods?.Status != "ok" || periods.Options == null)
			{
				ReportError(Name + " statements: " + (periods?.Status ?? "no reply"));
				return;
			}
			var paths = new List<string>();
			string folder = Path.Combine(App.CUR.DbsPath, "Statements");
			Directory.CreateDirectory(folder);
			List<ACM_StatementPeriodEntry> newPeriods = NewPeriods(periods.Options.AvailableStatementPeriods, App.CUR.Admin.LastSyncedRoyaltyPeriod);
			foreach (ACM_StatementPeriodEntry period in newPeriods)
				foreach (ACM_StatementContractEntry contract in periods.Options.AvailableContracts)
				{
					ACM_RawResponseBody statement = await ACMCmd.DownloadStatement(period, contract, cancellationToken);
					if (statement?.Status != "ok" || string.IsNullOrEmpty(statement.Body))
						continue;
					string path = Path.Combine(folder, string.Join("_", new[] { contract.ContractID, period.Value }.Select(p => string.Concat(p.Split(Path.GetInvalidFileNameChars())))) + ".tsv");
					await File.WriteAllTextAsync(path, statement.Body, cancellationToken);
					paths.Add(path);
				}
			await OnMainThread(() =>
			{
				if (paths.Count > 0)
					Macros.AddStatements.Import(paths);
				App.CUR.Admin.LastRoyaltyFetch = DateTime.Now;
				if (newPeriods.Count > 0)
					App.CUR.Admin.LastSyncedRoyaltyPeriod = newPeriods.Last().ValueAsDate;
				App.CUR.Admin.NotifyChanged();
				return paths.Count;
			});
		}
	}
}
