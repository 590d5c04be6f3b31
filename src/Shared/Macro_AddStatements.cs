using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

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

			foreach ( string path in paths )
				{
				bool success = await this.ImportSingle(path);
				if (!success)
					break;
				}
			}



		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task<bool> ImportSingle( string path )
			{
			DataManager dm = Session.Data;
			HistoryItem batchItem = dm.History.Recall(path);
			// Supplies the output column order used when the batch file is rewritten.
			TSV_SaleHeader header = new TSV_SaleHeader(Session.FileSettings.ColumnCount);

			//First we need to build a new Statement record out of this TSV file.  We may also encounter additional
			//Statement and Sale records we need to add, if this TSV has additional dates or keywords or suppliers
			StatementInfo statementInfo = null;

			statementInfo = await this.ParseTSV_1(path);

			// The upload starts before the progress message so both run together; PurchaseID is
			// only known after it returns.
			ConfiguredTaskAwaitable<bool> awaiter = Session.DataSource.UploadStatements(statementInfo.Entries).ConfigureAwait(false);

			this.ReportProgress("Uploading Statements...");

			bool success = await awaiter;
			if (!success)
				return false;


			//Then, we need to consolidate the Statment IDs and Sales from the responses of the statement uploads, writing the equivalent new Statement and Sale records to the Batch for this import, marking it as SavedToServer
			using ( MemoryStream outputStream = new MemoryStream(10000) )
				using ( StreamWriter writer = new StreamWriter(outputStream) )
					{
					// The original header is written first so the rewritten batch keeps its column
					// layout.
					writer.Write(statementInfo.HeaderLine); writer.Write('\n');

					foreach ( StatementEntry entry in statementInfo.Entries.Values )
						{
						Statement statement = entry.Statement;
						foreach ( Sale sale in entry.Sales )
							{
							// Sales are linked to the server-assigned PurchaseID, which does not
							// exist before the upload.
							sale.StatementID = statement.PurchaseID;

							int[] saleColumnOrder = header.SaleColumns;
							for (int i = 0; i < saleColumnOrder.Length; i++)
								{
								if (i > 0)
									writer.Write('\t');

								int column = saleColumnOrder[i];
								// Columns that match no case are written as empty cells, so the
								// column count stays aligned.
								string cell = "";

								switch ( column )
									{
									case TSV_SaleHeader.C_ASSETID :
										cell = sale.AssetID.ToString();
										break;
									case TSV_SaleHeader.C_STATEMENTID :
										cell = statement.PurchaseID.ToString();
										break;
									case TSV_SaleHeader.C_SALESIZE :
										cell = sale.SalesSize.ToString();
										break;
									case TSV_SaleHeader.C_SUPPLIERFEE :
										cell = FormatUtils.NumberString(sale.SupplierFee, FormatUtils.FORMAT_NUMBER_4_TO_4_FIXED);
										break;
									case TSV_SaleHeader.C_SUPPLIERCOST :
										cell = FormatUtils.NumberString(sale.SupplierCost, FormatUtils.FORMAT_NUMBER_4_TO_4_FIXED);
										break;
									case TSV_SaleHeader.C_DMREVENUE :
										cell = FormatUtils.NumberString(sale.EldaTroRevenue, FormatUtils.FORMAT_NUMBER_4_TO_4_FIXED);
										break;
									case TSV_SaleHeader.C_DMCOST :
										cell = FormatUtils.NumberString(sale.EldaTroCost, FormatUtils.FORMAT_NUMBER_4_TO_4_FIXED);
										break;
									}

								writer.Write(cell);
								}

							//Always close line with \n
							writer.Write('\n');
							}

						}

					writer.Flush();
					// The batch contents are replaced with the rewritten lines before it is marked
					// saved and historized.
					batchItem.Contents = outputStream.ToArray();
					batchItem.SavedToServer = true;
					dm.Historize(true);
					}


			return true;
			}



		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task<StatementInfo> ParseTSV_1( string path )
			{
			StatementInfo statementInfo = new StatementInfo();

			string mostRecentAssetHash = "";
			Asset mostRecentAsset = null;


			using ( FileStream stream = new FileStream(path, FileMode.Open) )
				using ( StreamReader reader = new StreamReader(stream) )
					{

					// The first line is treated as the header and is never parsed as a sale.
					string line = await reader.ReadLineAsync().ConfigureAwait(false);

					if ( line != null )
						statementInfo.HeaderLine = line;

					while (line != null)
						{
						// The first read of each pass can return null at end of file; the
						// whitespace check skips it, and the null ends the loop.
						line = await reader.ReadLineAsync().ConfigureAwait(false);

						if (String.IsNullOrWhiteSpace(line))
							continue;

						TSV_SaleHeader header = new TSV_SaleHeader(Session.FileSettings.ColumnCount);
						TSVSale tsvSale = new TSVSale(line, header);
						if (tsvSale.AssetRef == null || tsvSale.AssetRef.Trim() == "")
							{
							// The exception is only constructed, not thrown, so the row is skipped
							// and the import continues.
							new MacroException("Asset Reference is missing.");
							continue;
							}

						//Because assets are ordered, it is likely that this asset is the same as the one from the last sale, so
						//we'll hang on to it and save the lookup
						if ( mostRecentAssetHash != tsvSale.AssetHash )
							{
							mostRecentAssetHash = tsvSale.AssetHash;
							// The cached lookup only refreshes when the hash changes, so unsorted
							// input causes more lookups.
							mostRecentAsset = Session.Data.Assets.FindByParentHash(mostRecentAssetHash);
							if ( mostRecentAsset == null )
								{
								new MacroException("Asset doesn't exist for the supplied reference.");
								// The hash was already updated, so later rows for the same missing
								// asset bypass this check and reach the null asset.
								continue;
								}
							}

						//Go ahead and check the portfolio to make sure that the client actually OWNS this asset
						if ( !Session.Data.Portfolio.Contains(mostRecentAssetHash) )
							{
							new MacroException($"Asset {tsvSale.AssetRef} not found in your portfolio.");
							continue;
							}

						//Are we counting downloads?
						int downloadCount = tsvSale.Downloads;
						// A zero download count is counted as one sale, so every row contributes
						// at least once.
						if (downloadCount == 0)
							downloadCount = 1;

						//Now we need to get the statement entry.  This entry tells us what the "current" statement is if we are doing a grouping like
						//"Daily", and what the current period is.  (Ex.  If we are importing May 1st "statements", we need to keep track of the statement
						//ref that encompasses May 1st--in case we see another Sale for the Daily statement from May 1st in the same TSV import)
						StatementEntry statementEntry = statementInfo.Entries.GetCreate(tsvSale.StatementHash);
						if ( statementEntry.Statement == null )
							{
							statementEntry.Statement = new Statement();
							statementEntry.Statement.StartDate = tsvSale.StartDate;
							if ( tsvSale.EndDate == tsvSale.StartDate )
								statementEntry.Statement.Snapshot = StatementSnapshot.Daily;

							//End date will track the last statement we know, it will set the "cap" for the grouping (say Monthly)
							statementEntry.Statement.EndDate = tsvSale.StartDate;

							statementEntry.Statement.Reference = tsvSale.StatementRef;
							}


						Sale sale = (Session.Data.Sales.SalesSet(tsvSale.AssetHash)).Bitmap((uint)tsvSale.StatementRef, Settings.BITS_PER_LEVEL_STATEMENT).To((uint)tsvSale.StatementRef);
						sale.AssetID = mostRecentAsset.ID;
						mostRecentAsset.AddSale(sale);

						if (statementEntry.Sales == null)
							statementEntry.Sales = new List<Sale>();

						statementEntry.Sales.Add(sale);

						// The statement receives the same sale once per download; for example, 3
						// downloads add it 3 times.
						for (int i = 0; i < downloadCount; i++)
							statementEntry.Statement.AddSale(sale);

						sale.SupplierFee += tsvSale.SupplierFee;
						sale.SupplierCost += tsvSale.SupplierCost;
						sale.EldaTroRevenue += tsvSale.EldaTroRevenue;
						sale.EldaTroCost += tsvSale.EldaTroCost;
						// Only SalesSize is multiplied by downloads; the fee, cost and revenue
						// amounts are added once per row.
						sale.SalesSize += (tsvSale.SalesSize * downloadCount);


						//Now that we've added the Sale, check the StatementInfo object to see if there was a prior Statement passed to us--if the statement was added to a new date, say Daily, we need to update it later with our grouping info
						if ( !String.IsNullOrWhiteSpace(statementEntry.Statement.CurrentStatement) && !String.IsNullOrWhiteSpace(statementEntry.Statement.PriorCurrentStatement) && (statementEntry.Statement.CurrentStatement != statementEntry.Statement.PriorCurrentStatement) )
							{
							// Rolls this statement's totals into the prior grouping, then records
							// the new current statement so the rollover happens once.
							StatementEntry rolloverEntry = statementInfo.Entries.GetCreate(statementEntry.Statement.PriorCurrentStatement);
							rolloverEntry.Statement.AddChild(statementEntry.Statement.SnapshotCode, sale.SalesSize, sale.SupplierCost + sale.EldaTroRevenue, downloadCount, statementEntry.Statement.EndDate);
							statementEntry.Statement.PriorCurrentStatement = statementEntry.Statement.CurrentStatement;
							}
						}
					}

			return statementInfo;
			}
		}
	}
