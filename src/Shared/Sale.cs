/*
 * Holds the sale record and the grid commands that act on a selection of sales. SaleGrid lists the
 * sale grid's columns and context-menu commands, then dispatches a command to its Exec method.
 * ExecDelete detaches the chosen sales from their statements and wraps the change in a
 * SaveStateKey, so it can be undone and redone. Sale keeps all its stored values in one SaleFields
 * block, written as a unit between outer labels, with the statement reduced to its ID.
 * SaleAggregate sums downloads and royalties and derives averages from them.
 */
using System;
using System.Linq;
using static EldaTro.Shared.Asset;
using static EldaTro.Shared.Rsc;

namespace EldaTro.Shared
{
    public static class SaleGrid
    {
        public static System.Collections.Generic.IEnumerable<ColumnID?> PossibleColumns
        {
            get
            {
                // The no-column choice comes before every real column.
                yield return null; // Undefined
                yield return ColumnID.Sale_Thumb;
                yield return ColumnID.Sale_SalesDate;
                yield return ColumnID.Sale_Type;
                yield return ColumnID.Sale_GrossRoyalty;
                yield return ColumnID.Sale_InvoiceNumber;
                yield return ColumnID.Sale_Collection;
                yield return ColumnID.Sale_Region;
                yield return ColumnID.Sale_ProductType;
                yield return ColumnID.Sale_Agent;
                yield return ColumnID.Sale_AssetType;
                yield return ColumnID.Sale_RightsUsage;
                yield return ColumnID.Sale_RightsTerritoryDuration;
                yield return ColumnID.Sale_Site;
                yield return ColumnID.Sale_LicenseFee;
                yield return ColumnID.Sale_RoyaltyRate;
                yield return ColumnID.Sale_Country;
                yield return ColumnID.Sale_RoyaltyMonth;
                yield return ColumnID.Sale_AssetMasterID;
                yield return ColumnID.Sale_ContractID;
            }
        }

        public static System.Collections.Generic.IEnumerable<GridCommand> ContextMenu
        {
            get
            {
                yield return new GridCommand(SaleGridCommand.GoToBatch, 3);
                yield return new GridCommand(SaleGridCommand.Delete, 3);
                yield return new GridCommand(SaleGridCommand.Copy, 3);
                yield return new GridCommand(SaleGridCommand.Export, 3);
            }
        }

        public static void CommandExec(SaleGridCommand command, System.Collections.Generic.IList<Sale> sales, string param = "", IDataGridVM<Sale> dataGridVM = null)
        {
            // Any other command value matches no case, and nothing runs.
            switch (command)
            {
                case SaleGridCommand.GoToBatch: ExecGoToBatch(sales); break;
                case SaleGridCommand.Delete: ExecDelete(sales); break;
                case SaleGridCommand.Copy: ExecCopy(sales, dataGridVM); break;
                case SaleGridCommand.Export: ExecExport(sales); break;
            }
        }

        public static void ExecGoToBatch(System.Collections.Generic.IList<Sale> sales)
        {
            // An empty or null selection does nothing; otherwise only the first sale decides the
            // batch.
            if (sales == null || sales.Count == 0)
                return;

            // The batch that holds the sale's asset, shown selected in the Batches section.
            Batch batch = App.CUR.Batches.WithID(sales[0].Asset?.BatchID ?? Guid.Empty);
            // When the lookup finds no batch, the UI stays where it is.
            if (batch != null)
                Env.Platform.GotoUISection(UISection.Batches, batch);
        }

        public static void ExecDelete(System.Collections.Generic.IList<Sale> sales)
        {
            if (sales == null || sales.Count == 0)
                return;

            // If some statements may not be changed and the user declines, nothing is deleted. If
            // the user accepts, those sales are still skipped in the loop below.
            if (!sales.AreAllModifiables(ModifyPromptAction.Delete))
                return;

            // The count in the question is the selection's size, before any sale is skipped.
            if (!App.PromptYesNo(string.Format(_(@"You are about to delete definitively {0} sales (if they are modifyable).
Note that deleting sales can potentially dissociate assets from their last known royalty state.
Do you really want to do that?"), sales.Count)))
                return;

            // Taken before the loop, because Delete sets each sale's Statement to null and the
            // undo point must hold the statements from before.
            SaveStateKey state = sales.GetSaveState();
            bool oneDeleted = false;
            // Walks the whole sale list and picks out the selected ones, so a selected sale that
            // isn't in App.CUR.Sales is left alone.
            foreach (var sale in App.CUR.Sales)
            {
                 if (!sales.Contains(sale))
                     continue;

                 // A sale with no statement counts as already deleted and doesn't set oneDeleted.
                 if (sale.Statement == null)
                     continue;

                 // With Global.Explorium null, a sale whose statement is found and reports not
                 // modifiable is skipped; a statement that isn't found counts as modifiable
                 // through the ?? true.
                 if ((sale.Statement != null) && (Global.Explorium == null) && !(Statements.GetStatement(sale.Statement.ID)?.IsModifiable() ?? true))
                     continue;

                 // Delete only detaches the sale from its statement; the sale stays in
                 // App.CUR.Sales.
                 sale.Delete();

                oneDeleted = true;
             }

            // Nothing changed, so no undo point is pushed and nothing is saved.
            if (!oneDeleted)
            {
                App.PromptOK(_(@"No sales were deleted (all sales are from archived batches)."));
            }
            else
            {
                // The undo point's Do saves the sales and recalculates the statements, and the
                // undo point is set only after both.
                // The message counts the selection, which may be more than the sales actually
                // deleted.
                state.Description = $"Deleted {sales.Count} sales.";
                UndoHandler.Default.PushAndDo(state);
            }
        }

        /// <summary>
        /// True when every sale's statement may be changed; otherwise the user is asked whether
        /// to go on with the sales whose statements may be.
        /// </summary>
        public static bool AreAllModifiables(this System.Collections.Generic.IList<Sale> sales, ModifyPromptAction action)
        {
            // A sale passes when it has no statement, when its statement isn't found, or when the
            // found one is modifiable; an empty list passes.
            if (sales.All(sale => sale.Statement == null || Statements.GetStatement(sale.Statement.ID)?.IsModifiable() != false))
                return true;
            // The question text is looked up by key, for example ModifyPromptDelete for
            // ModifyPromptAction.Delete.
            return App.PromptYesNo(Rsc.GetString("ModifyPrompt" + action, null));
        }

        /// <summary>
        /// The sales' statements as they are now, as an undo point.
        /// </summary>
        public static SaveStateKey GetSaveState(this System.Collections.Generic.IList<Sale> sales) => new SaveStateKey(sales);

        public static void ExecCopy(System.Collections.Generic.IList<Sale> sales, IDataGridVM<Sale> dataGridVM = null)
        {
            // An empty or null selection leaves the clipboard as it was.
            if (sales == null || sales.Count == 0)
                return;

            // One row per sale: sales date, asset master ID and gross royalty, separated by
            // semicolons, rows ending in CRLF.
            var sb = new System.Text.StringBuilder();
            foreach (var sale in sales)
                sb.Append($"{sale.SalesDate:d};{sale.AssetMasterID};{sale.GrossRoyaltyStr}\r\n");

            // Clipboard failures are ignored.
            try
            {
                Env.Platform.StoreToClipboard(sb.ToString());
            }
            catch (Exception)
            {
            }
        }

        public static void ExecExport(System.Collections.Generic.IList<Sale> sales)
        {
            // An empty or null selection starts no export.
            if (sales == null || sales.Count == 0)
                return;

            Env.Platform.DoExport(ExportType.Sale, sales);
        }
    }

    /// <summary>
    /// What a change of sales would do, for the question when some of them may not be changed.
    /// </summary>
    public enum ModifyPromptAction { Delete }

    /// <summary>
    /// One undo step of the sales: keeps their statements from before the change and swaps them
    /// with the sales' current ones, so undo brings deleted sales back and redo deletes them again.
    /// </summary>
    public class SaveStateKey : UndoEntry
    {
        /// <summary>
        /// Key is the sale, value is the statement to put back on the next Undo or Redo; each swap
        /// leaves the sale's other statement here.
        /// </summary>
        protected System.Collections.Generic.Dictionary<Sale, Statement> SavedStatements;

        public SaveStateKey(System.Collections.Generic.IEnumerable<Sale> sales)
        {
            // ToDictionary throws ArgumentException when a sale appears twice in the list.
            SavedStatements = sales.ToDictionary(sale => sale, sale => sale.Statement);
        }

        /// <summary>
        /// Saves the sales, then works the statements' totals out again from them, as the import
        /// does.
        /// </summary>
        public override string Do(Guid? token = null)
        {
            // Saves and flags a recalculation for the whole sale list, not only the sales in this
            // entry.
            App.CUR.Sales.NotifyReset(true);
            App.CUR.Sales.Persist();
            App.CUR.Admin.Flags.RecalcStatements = true;
            // When Macros.RecalcStatements is null, only the flag is set.
            Macros.RecalcStatements?.RequestIfNeeded();
            // Returns the description that ExecDelete set.
            return Description;
        }

        public override void Undo()
        {
            // Example after a delete: the sale holds null and the entry holds statement S. The
            // swap puts S back on the sale and null into the entry, so the next swap detaches the
            // sale again.
            foreach (Sale sale in SavedStatements.Keys.ToList())
                (sale.Statement, SavedStatements[sale]) = (SavedStatements[sale], sale.Statement);
            // Do then saves the swapped state and recalculates the statements.
            Do();
        }

        /// <summary>
        /// The two states just alternate, so the same swap serves both directions.
        /// </summary>
        public override void Redo() => Undo();

        /// <summary>
        /// Compares unequal to every entry, itself included.
        /// </summary>
        public override bool IsEqual(UndoEntry entry) => false;

        public override string UpdateAndDo(UndoEntry entry) => null;
    }

    // Optimized, to reduce stream size. We'll have zillions of sales
    public class Sale : PersistableObject
    {
        /// <summary>
        /// Every stored value of a sale lives in one object, so the whole record is written and
        /// read as a single block and copied in one step.
        /// </summary>
        protected class SaleFields
        {
            public Guid ID;
            public SaleType Type;
            public Statement Statement;
            public DateTime SalesDate;
            public decimal GrossRoyalty;
            public string InvoiceNumber;
            public SaleCollection Collection;
            public bool Exclusive;
            public SaleRegion Region;
            public SaleProductType ProductType;
            public string Agent;
            public string AssetMasterID;
            public AssetType AssetType;
            public string RightsUsage;
            public string RightsTerritoryDuration;
            public SaleSite Site;
            public decimal LicenseFee;
            public decimal RoyaltyRate;
            public Country Country;
            public Country USState;

            public SaleFields()
            {
            }

            /// <summary>
            /// Copies field by field; reference fields such as Statement, Country and USState end
            /// up shared by the two copies.
            /// </summary>
            public SaleFields(SaleFields fields)
            {
                ID = fields.ID;
                Type = fields.Type;
                Statement = fields.Statement;
                SalesDate = fields.SalesDate;
                GrossRoyalty = fields.GrossRoyalty;
                InvoiceNumber = fields.InvoiceNumber;
                Collection = fields.Collection;
                Exclusive = fields.Exclusive;
                Region = fields.Region;
                ProductType = fields.ProductType;
                Agent = fields.Agent;
                AssetMasterID = fields.AssetMasterID;
                AssetType = fields.AssetType;
                RightsUsage = fields.RightsUsage;
                RightsTerritoryDuration = fields.RightsTerritoryDuration;
                Site = fields.Site;
                LicenseFee = fields.LicenseFee;
                RoyaltyRate = fields.RoyaltyRate;
                Country = fields.Country;
                USState = fields.USState;
            }

            public void PersistData(System.IO.BinaryWriter writer)
            {
                // The label comes before the fields, and UnpersistData checks for the same number;
                // the fields must be read back in exactly this order.
                PersistSimpleLabel(writer, 15);

                PersistSimpleField(writer, ref ID);
                PersistSimpleField(writer, ref Type);
                // Goes through Sale's statement overload, so only the statement's 16-byte ID is
                // written.
                PersistSimpleField(writer, ref Statement);
                PersistSimpleField(writer, ref SalesDate);
                PersistSimpleField(writer, ref GrossRoyalty);
                PersistSimpleField(writer, ref InvoiceNumber);
                PersistSimpleField(writer, ref Collection);
                PersistSimpleField(writer, ref Exclusive);
                PersistSimpleField(writer, ref Region);
                PersistSimpleField(writer, ref ProductType);

                PersistSimpleField(writer, ref Agent);
                PersistSimpleField(writer, ref AssetMasterID);
                PersistSimpleField(writer, ref AssetType);
                PersistSimpleField(writer, ref RightsUsage);
                PersistSimpleField(writer, ref RightsTerritoryDuration);
                PersistSimpleField(writer, ref Site);
                PersistSimpleField(writer, ref LicenseFee);
                PersistSimpleField(writer, ref RoyaltyRate);
                PersistSimpleField(writer, ref Country);
                PersistSimpleField(writer, ref USState);
            }

            /// <summary>
            /// Reads the fields in the order PersistData wrote them, starting with label 15.
            /// </summary>
            public bool UnpersistData(System.IO.BinaryReader reader, int persistID)
            {
                if (!UnpersistSimpleLabel(reader, 15))
                    return false;

                UnpersistSimpleField(reader, ref ID, persistID);
                UnpersistSimpleField(reader, ref Type, persistID);
                // Gives a placeholder statement that holds only the ID, or null for Guid.Empty.
                UnpersistSimpleField(reader, ref Statement, persistID);
                UnpersistSimpleField(reader, ref SalesDate, persistID);
                UnpersistSimpleField(reader, ref GrossRoyalty, persistID);
                UnpersistSimpleField(reader, ref InvoiceNumber, persistID);
                UnpersistSimpleField(reader, ref Collection, persistID);
                UnpersistSimpleField(reader, ref Exclusive, persistID);
                UnpersistSimpleField(reader, ref Region, persistID);
                UnpersistSimpleField(reader, ref ProductType, persistID);

                UnpersistSimpleField(reader, ref Agent, persistID);
                UnpersistSimpleField(reader, ref AssetMasterID, persistID);
                UnpersistSimpleField(reader, ref AssetType, persistID);
                UnpersistSimpleField(reader, ref RightsUsage, persistID);
                UnpersistSimpleField(reader, ref RightsTerritoryDuration, persistID);
                UnpersistSimpleField(reader, ref Site, persistID);
                UnpersistSimpleField(reader, ref LicenseFee, persistID);
                UnpersistSimpleField(reader, ref RoyaltyRate, persistID);
                UnpersistSimpleField(reader, ref Country, persistID);
                UnpersistSimpleField(reader, ref USState, persistID);
                return true;
            }
        }

        public Guid ID { get { return _this.ID; } set { _this.ID = value; } }
        public const SaleType DefaultType = SaleType.Regular;
        public SaleType Type { get { return _this.Type; } set { _this.Type = value; } }
        public Statement Statement { get { return _this.Statement; } set { _this.Statement = value; } }
        public DateTime SalesDate { get { return _this.SalesDate; } set { _this.SalesDate = value; } }
        public decimal GrossRoyalty { get { return _this.GrossRoyalty; } set { _this.GrossRoyalty = value; } }
        public string InvoiceNumber { get { return _this.InvoiceNumber; } set { _this.InvoiceNumber = value; } }
        public const SaleCollection DefaultCollection = SaleCollection.Other;
        public SaleCollection Collection { get { return _this.Collection; } set { _this.Collection = value; } }
        public bool Exclusive { get { return _this.Exclusive; } set { _this.Exclusive = value; } }
        public const SaleRegion DefaultRegion = SaleRegion.Other;
        public SaleRegion Region { get { return _this.Region; } set { _this.Region = value; } }
        public const SaleProductType DefaultProductType = SaleProductType.Other;
        public SaleProductType ProductType { get { return _this.ProductType; } set { _this.ProductType = value; } }
        public string Agent { get { return _this.Agent; } set { _this.Agent = value; } }
        public AssetType AssetType { get { return _this.AssetType; } set { _this.AssetType = value; } }
        public string RightsUsage { get { return _this.RightsUsage; } set { _this.RightsUsage = value; } }
        public string RightsTerritoryDuration { get { return _this.RightsTerritoryDuration; } set { _this.RightsTerritoryDuration = value; } }
        public const SaleSite DefaultSite = SaleSite.Other;
        public SaleSite Site { get { return _this.Site; } set { _this.Site = value; } }
        public decimal LicenseFee { get { return _this.LicenseFee; } set { _this.LicenseFee = value; } }
        public decimal RoyaltyRate { get { return _this.RoyaltyRate; } set { _this.RoyaltyRate = value; } }
        public Country Country { get { return _this.Country; } set { _this.Country = value; } }
        public Country USState { get { return _this.USState; } set { _this.USState = value; } }
        public string AssetMasterID { get { return _this.AssetMasterID; } set { _this.AssetMasterID = value; } }

        /// <summary>
        /// Both constructors create this block, and reading replaces it only with a fully read one.
        /// </summary>
        protected SaleFields _this;

        public Sale()
        {
            _this = new SaleFields();
        }

        public Sale(Sale srcSale)
        {
            // The copy gets its own field block, so later changes to one sale's fields leave the
            // other's as they were.
            _this = new SaleFields(srcSale._this);
        }

        protected override int SuggestedRecordBufferSize => 1000;
        public bool IsHighlighted
        {
            get
            {
                // Highlighted when no agent is set.
                return string.IsNullOrEmpty(Agent);
            }
        }

        public string RoyaltyMonthStr
        {
            get
            {
                // Two-digit year counted from 2000, then a two-digit month; a Period in April 2023
                // gives "23-04". Statement must be set.
                return string.Format("{0:00}-{1:00}", Statement.Period.Year - 2000, Statement.Period.Month);
            }
        }

        public DateTime RoyaltyMonth => Statement.Period;

        public string TypeStr => Type.ToString();

        /// <summary>
        /// The rank a sale sorts by when no column of its own is chosen: its sales date.
        /// </summary>
        public long SortRankFromTTHash => SalesDate.Ticks;
        /// <summary>
        /// null when the sale has no statement.
        /// </summary>
        public string ContractID => Statement?.ContractID;
        /// <summary>
        /// A sale without a statement counts as having the default statement type.
        /// </summary>
        public StatementType StatementType => Statement?.Type ?? Statement.DefaultType;
        public string CollectionStr => Collection.ToString();
        public string RegionStr => Region.ToString();
        public string ProductTypeStr => ProductType.ToString();
        /// <summary>
        /// The sale's own asset type, else its asset's.
        /// </summary>
        public AssetType ResolvedAssetType => (AssetType == AssetType.Undefined && Asset != null) ? Asset.AssetType : AssetType;
        public object ExclusiveImg => Exclusive ? "GridExclusive_16x16.png" : null;
        public string AssetTypeStr => ResolvedAssetType.ToString();
        public string LicenseFeeStr => LicenseFee.ToStringMonetaryAmount();
        public string RoyaltyRateStr => RoyaltyRate.ToStringPercentageValue();
        public string GrossRoyaltyStr => GrossRoyalty.ToStringMonetaryAmount();
        public string SiteStr => Site.ToString();
        /// <summary>
        /// null when no country is set.
        /// </summary>
        public string CountryStr => Country?.Name;
        public string USStateStr => USState?.Name;
        /// <summary>
        /// Shows the type in lists only when it differs from Regular.
        /// </summary>
        protected bool AllowShowTypeInList => Type != DefaultType;
        protected bool AllowShowAssetTypeInList => ResolvedAssetType != AssetType.Undefined;
        /// <summary>
        /// string.Join treats a null name as empty, so a sale with a country and no state gives the
        /// country name followed by " - ".
        /// </summary>
        public string Territory => string.Join(" - ", CountryStr, USStateStr);
        public DateTime? UploadDate
        {
            get
            {
                // Neither the sale nor its asset keeps an upload date in this model.
                return null;
            }
        }
        /// <summary>
        /// The catalogue's asset of the sale's asset number, else null (then everything that
        /// depends on it returns its fallback).
        /// </summary>
        public Asset Asset => App.CUR?.Assets?.ByMasterID(AssetMasterID);
        /// <summary>
        /// This model has no DACS statements, so no sale counts as DACS.
        /// </summary>
        public bool IsDACS => false;

        public object Thumb
        {
            get
            {
                if (IsDACS)
                    return "GridDACS_16x16.png";
                else
                    return null;
            }
        }

        public string LargeThumbFilePath
        {
            get
            {
                // The asset model keeps no thumbnail file path.
                return null;
            }
        }

        public string PublicThumbURL
        {
            get
            {
                // null when the sale's asset isn't found.
                return Asset?.ThumbnailUrl;
            }
        }

        protected override void PersistData(System.IO.BinaryWriter writer)
        {
            // Outer labels 4 and 3 bracket the field block, whose own label 15 follows right after
            // 4.
            PersistSimpleLabel(writer, 4);

            PersistSimpleField(writer, ref _this);

            PersistSimpleLabel(writer, 3);
        }

        protected override bool UnpersistData(System.IO.BinaryReader reader, int persistID)
        {
            // A wrong outer label returns false, while a wrong label inside the field block throws
            // from UnpersistSimpleField instead.
            if (!UnpersistSimpleLabel(reader, 4))
                return false;

            UnpersistSimpleField(reader, ref _this, persistID);

            return UnpersistSimpleLabel(reader, 3);
        }

        /// <summary>
        /// The field block is written in place through its own PersistData.
        /// </summary>
        protected static void PersistSimpleField(System.IO.BinaryWriter writer, ref SaleFields fields)
        {
            fields.PersistData(writer);
        }

        protected static void UnpersistSimpleField(System.IO.BinaryReader reader, ref SaleFields fields, int persistID)
        {
            // The fields are read into a fresh block and assigned only on success, so a failed
            // read throws and leaves the sale's old fields in place.
            var readFields = new SaleFields();
            if (!readFields.UnpersistData(reader, persistID))
                throw new System.IO.InvalidDataException("Sale: could not read the sale fields");
            fields = readFields;
        }

        /// <summary>
        /// A sale refers to its statement, which is stored with the statements, so only the
        /// statement's ID goes into the sale record (Guid.Empty for none). Reading gives a
        /// statement object that holds only that ID; the owner of the sales swaps in the loaded
        /// statement with the same ID.
        /// </summary>
        protected static void PersistSimpleField(System.IO.BinaryWriter writer, ref Statement statement)
        {
            // Always 16 bytes, the length UnpersistSimpleField reads back.
            writer.Write((statement?.id ?? Guid.Empty).ToByteArray());
        }

        protected static void UnpersistSimpleField(System.IO.BinaryReader reader, ref Statement statement, int persistID)
        {
            var statementID = new Guid(reader.ReadBytes(16));
            // The placeholder has only ID set; every other statement value has to come from the
            // loaded statement list.
            statement = statementID == Guid.Empty ? null : new Statement() { ID = statementID };
        }

        public void Delete()
        {
            // Stamps the statement with the current UTC time before the sale leaves it; a sale
            // without a statement simply stays detached.
            if (Statement != null)
                Statement.UpdatedAt = DateTime.UtcNow;

            Statement = null;
        }
    }

    public abstract class SaleAggregate
    {
        public class SaleData
        {
            public int DL;
            public decimal GrossRoyalty;
            /// <summary>
            /// Example: sales of 2.50 and 1.00 leave DL at 2 and GrossRoyalty at 3.50.
            /// </summary>
            public void Add(Sale sale)
            {
                GrossRoyalty += sale.GrossRoyalty;
                DL++;
            }
        }

        public DateTime? LastDownloadedAt;
        public int Downloads;
        public int ConnectTransactions;
        public int DownloadsUS;
        public int DownloadsNonUS;
        public int DownloadsPremium;
        public int DownloadsSubscription;
        public int DownloadsCredits;
        public int DownloadsIStock;
        public int DownloadsGetty;
        public int DownloadsThinkStock;
        public int DownloadsPhotosCom;
        public int DownloadsPartnerPortal;
        public decimal GrossRoyalty;
        public decimal GrossRoyaltyConnect;
        public decimal GrossRoyaltyUS;
        public decimal GrossRoyaltyNonUS;
        public decimal GrossRoyaltyPremium;
        public decimal GrossRoyaltySubscription;
        public decimal GrossRoyaltyCredits;
        public decimal GrossRoyaltyIStock;
        public decimal GrossRoyaltyGetty;
        public decimal GrossRoyaltyThinkStock;
        public decimal GrossRoyaltyPhotosCom;
        public decimal GrossRoyaltyPartnerPortal;
        public decimal SumRoyaltyRate;
        public decimal AverageRoyaltyRate
        {
            get
            {
                // Averages over DownloadsNonUS only. Example: a SumRoyaltyRate of 1.2 with 4
                // non-US downloads gives 0.3; 0 downloads gives 0 rather than a division by zero.
                var weightSum = DownloadsNonUS;
                if (weightSum == 0)
                    return 0;

                return SumRoyaltyRate / weightSum;
            }
        }

        /// <summary>
        /// Royalty per download or connect transaction: 30 over 5 downloads and 1 transaction gives
        /// 5. When both counts are 0, the result is 0.
        /// </summary>
        public decimal RPD => (Downloads + ConnectTransactions) == 0 ? 0 : GrossRoyalty / (Downloads + ConnectTransactions);
    }
}
