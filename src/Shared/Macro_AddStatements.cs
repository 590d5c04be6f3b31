using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace EldaTro.Shared
	{
	public class Macro_AddStatements : Macro
		{
		/// <summary>
		/// Files are imported in order, and the first failure stops the remaining paths from being
		/// imported.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void Import( IList<string> paths )
			{
			if (paths == null || paths.Count == 0)
				return;

			var history = new HistoryItem(HistoryItemType.AddStatements) { StartedAt = DateTime.Now };
			int imported = 0;
			foreach ( string path in paths )
				{
				bool success = await this.ImportSingle(path);
				if (!success)
					break;
				imported++;
				}

			// Then the statements are recalculated and the sales aggregated, and the import goes
			// into the history.
			// The statements' totals are worked out from their sales by the recalculation.
			if (imported > 0)
				App.CUR.Admin.Flags.RecalcStatements = true;
			Macros.RecalcStatements?.RequestIfNeeded();
			Macros.AggregateAssetSales?.Aggregate();
			Macros.AggregateTermSales?.Aggregate();
			Macros.AggregateBoardSales?.Aggregate();
			history.EndedAt = DateTime.Now;
			App.CUR.History.Add(history, imported + "/" + paths.Count);
			}



		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task<bool> ImportSingle( string path )
			{
			//First we need to build new Statement records out of this TSV file.  A TSV may hold more than one
			//Statement (one per contract and royalty month), each with the Sale records of its rows
			StatementInfo statementInfo;

			byte[] fileHash;

			// A file that can't be read or parsed is a failure, shown to the user as the asset import's are.
			try
				{
				statementInfo = await this.ParseTSV_1(path);

				using ( FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read) )
					fileHash = MD5.HashData(stream);
				}
			catch (Exception ex)
				{
				AlertBridge.ShowErrorAlert("Failed to import statement file " + path + ": " + ex.Message);
				return false;
				}

			this.ReportProgress("Importing Statements...");


			//Then, we need to complete each Statement from its Sales and add it to the statements
			foreach ( StatementEntry entry in statementInfo.Entries.Values )
				{
				Statement statement = entry.Statement;
				statement.FileOrigPath = path;
				statement.FileHash = fileHash;
				statement.AddedAt = DateTime.Now;
				App.CUR.Statements.Add(statement);
				foreach ( Sale sale in entry.Sales )
					App.CUR.Sales.Add(sale);
				}


			return true;
			}



		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task<StatementInfo> ParseTSV_1( string path )
			{
			StatementInfo statementInfo = new StatementInfo();
			TSV_SaleHeader header = null;


			using ( FileStream stream = new FileStream(path, FileMode.Open) )
				using ( StreamReader reader = new StreamReader(stream) )
					{

					// The first line is treated as the header and is never parsed as a sale.
					string line = await reader.ReadLineAsync().ConfigureAwait(false);

					if ( line != null )
						{
						statementInfo.HeaderLine = line;
						// Gives the column of each field name, for the rows below.
						header = new TSV_SaleHeader(line);
						}

					while (line != null)
						{
						// The first read of each pass can return null at end of file; the
						// whitespace check skips it, and the null ends the loop.
						line = await reader.ReadLineAsync().ConfigureAwait(false);

						if (String.IsNullOrWhiteSpace(line))
							continue;

						TSV_Sale tsvSale = new TSV_Sale(header, line);
						if (tsvSale.AssetNumber == null || tsvSale.AssetNumber.Trim() == "")
							{
							// The row is reported and skipped, and the import continues.
							Global.ReportError("Asset Reference is missing.");
							continue;
							}

						//Now we need to get the statement entry.  Rows of the same contract and royalty month belong to the
						//same Statement, wherever they are in the TSV
						string statementKey = tsvSale.ContractID + "|" + tsvSale.RoyaltyMonth.ToString("yyyy-MM");
						if ( !statementInfo.Entries.TryGetValue(statementKey, out StatementEntry statementEntry) )
							{
							statementEntry = new StatementEntry();
							statementInfo.Entries[statementKey] = statementEntry;
							}
						if ( statementEntry.Statement == null )
							{
							// The statement-level columns hold the same values on every row, so the
							// first row of a statement gives them.
							Statement statement = new Statement();
							statement.Type = header.Type;
							statement.Period = tsvSale.RoyaltyMonth;
							statement.ContactID = tsvSale.ContactID ?? "";
							statement.ContractID = tsvSale.ContractID ?? "";
							statement.ContractName = tsvSale.ContractName ?? "";
							statement.RoyaltyPayDate = tsvSale.RoyaltyPayDate;
							statement.ContributorsNetPayment = tsvSale.ContributorsNetPayment;
							statement.Currency = tsvSale.Currency;
							statement.CarryForwardNegativeEarnings = tsvSale.CarryForwardNegativeEarnings;
							statement.CarryForwardNegativePrevious = tsvSale.CarryForwardNegativePrevious;
							statement.ContributorsPercentage = tsvSale.ContributorsPercentage;
							statement.ExchangeRate = tsvSale.ExchangeRate;
							statement.NewAdvance = tsvSale.NewAdvance;
							statement.OpeningBalance = tsvSale.OpeningBalance;
							statement.US_ContributorsShare = tsvSale.US_ContributorsShare;
							statement.US_Deductions = tsvSale.US_Deductions;
							statement.US_Gross = tsvSale.US_Gross;
							statement.US_MinimumNotMetCarriedForward = tsvSale.US_MinimumNotMetCarriedForward;
							statement.US_Net = tsvSale.US_Net;
							statement.US_NetPayment = tsvSale.US_NetPayment;
							statement.US_NetPaymentInCurrency = tsvSale.US_NetPaymentInCurrency;
							statement.US_PaymentCarriedForward = tsvSale.US_PaymentCarriedForward;
							statement.US_EstimatedTaxOnAmount = tsvSale.US_EstimatedTaxOnAmount;
							statement.US_EstimatedTaxOnAmountInCurrency = tsvSale.US_EstimatedTaxOnAmountInCurrency;
							statement.NonUS_ContributorsShare = tsvSale.NonUS_ContributorsShare;
							statement.NonUS_Deductions = tsvSale.NonUS_Deductions;
							statement.NonUS_Gross = tsvSale.NonUS_Gross;
							statement.NonUS_MinimumNotMetCarriedForward = tsvSale.NonUS_MinimumNotMetCarriedForward;
							statement.NonUS_NetEarnings = tsvSale.NonUS_NetEarnings;
							statement.NonUS_Net = tsvSale.NonUS_Net;
							statement.NonUS_NetPaymentInCurrency = tsvSale.NonUS_NetPaymentInCurrency;
							statement.NonUS_PaymentCarriedForward = tsvSale.NonUS_PaymentCarriedForward;
							statement.NonUS_EstimatedTaxOnAmount = tsvSale.NonUS_EstimatedTaxOnAmount;
							statement.NonUS_EstimatedTaxOnAmountInCurrency = tsvSale.NonUS_EstimatedTaxOnAmountInCurrency;
							statement.Totals_ClosingBalance = tsvSale.Totals_ClosingBalance;
							statement.Totals_Deductions = tsvSale.Totals_Deductions;
							statement.Totals_Gross = tsvSale.Totals_Gross;
							statement.Totals_MinimumNotMetCarriedForward = tsvSale.Totals_MinimumNotMetCarriedForward;
							statement.Totals_NetEarnings = tsvSale.Totals_NetEarnings;
							statement.Totals_NetPayment = tsvSale.Totals_NetPayment;
							statement.Totals_PaymentCarriedForward = tsvSale.Totals_PaymentCarriedForward;
							statement.Totals_EstimatedTaxOnAmount = tsvSale.Totals_EstimatedTaxOnAmount;
							statement.Totals_EstimatedTaxOnAmountInCurrency = tsvSale.Totals_EstimatedTaxOnAmountInCurrency;
							statementEntry.Statement = statement;
							}


						// A statement holds no list of its sales; each sale refers to its statement.
						Sale sale = new Sale();
						sale.ID = Guid.NewGuid();
						sale.Statement = statementEntry.Statement;
						sale.SalesDate = tsvSale.SalesDate;
						sale.GrossRoyalty = tsvSale.GrossRoyalty;
						sale.InvoiceNumber = tsvSale.InvoiceNumber;
						sale.Collection = tsvSale.Collection;
						sale.Exclusive = tsvSale.Exclusive;
						sale.Region = tsvSale.Region;
						sale.ProductType = tsvSale.ProductType;
						sale.Agent = tsvSale.Agent;
						sale.AssetMasterID = tsvSale.AssetNumber;
						sale.AssetType = tsvSale.AssetType;
						sale.RightsUsage = tsvSale.RightsUsage;
						sale.RightsTerritoryDuration = tsvSale.RightsTerritoryDuration;
						sale.Site = tsvSale.Site;
						sale.LicenseFee = tsvSale.LicenseFee;
						sale.RoyaltyRate = tsvSale.RoyaltyRate;
						sale.Country = tsvSale.Country;
						sale.USState = tsvSale.USState;

						if (statementEntry.Sales == null)
							statementEntry.Sales = new List<Sale>();

						statementEntry.Sales.Add(sale);

						if (statementEntry.Lines == null)
							statementEntry.Lines = new List<string>();

						statementEntry.Lines.Add(line);
						}
					}

			return statementInfo;
			}
		}
	}
