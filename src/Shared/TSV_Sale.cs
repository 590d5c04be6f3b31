/*
 * Turns each tab-separated statement row into a typed sale record. TSV_SaleHeader maps column
 * names to positions. The constructor splits the row on tabs and, for each property, asks Text for
 * the trimmed cell at that position, then converts it through Decimal, Date, Bool, Choice,
 * CurrencyOf or TerritoryOf. Empty or absent cells give 0, DateTime.MinValue, false, default(T) or
 * null, and an empty currency gives USD. An unparsable number or date throws FormatException,
 * while an unknown enum name or currency is reported through ReportUnrecognizedField and replaced
 * by a default. Every row also carries the statement summary columns, read the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared {
    /// <summary>
    /// One row of a tab-separated royalty statement. The constructor splits the row and reads each
    /// typed property from its column; a column the header lacks leaves its default value.
    /// </summary>
    public class TSV_Sale {
        /// <summary>
        /// Column titles as the header spells them; IndexOf lower-cases both sides so case does not
        /// matter, but the header keeps surrounding blanks, so a padded header title does not
        /// match.
        /// </summary>
        private const string _F1 = "Name";
        private const string __ContactID = "Contact ID";
        private const string __ContractID = "Contract ID";
        private const string __ContractName = "Contract Name";
        private const string _RoyaltyMonth = "Royalty Month";
        private const string _InvoiceNumber = "Invoice Number";
        private const string _SalesDate = "Sales Date";
        private const string _Collection = "Collection";
        private const string _ContentType = "Content Type";
        private const string _Exclusive = "Exclusivity";
        private const string _Region = "Sale Region";
        private const string _ProductType = "Product Type";
        private const string _F13 = "Notes";
        private const string _F14 = "File Size";
        private const string _Agent = "Agent";
        private const string _F16 = "Customer Name";
        private const string _F17 = "Credit Line";
        private const string _AssetNumber = "Asset Number";
        private const string _F19 = "Alternate Asset Number";
        private const string _F20 = "Asset Description";
        private const string _F21 = "Rights: Industry";
        private const string _RightsUsage = "Rights Usage";
        private const string _RightsTerritoryDuration = "Rights: Use Territory/Duration";
        private const string _SalesTerritory = "Sales Territory";
        private const string _F25 = "Percent of Product";
        private const string _Site = "Purchase from Site";
        private const string _LicenseFee = "License Fee in USD";
        private const string _RoyaltyRate = "Royalty Rate";
        private const string _GrossRoyalty = "Gross Royalty in USD";
        private const string __RoyaltyPayDate = "Royalty Pay Date";
        private const string __ContributorsNetPayment = "Contributors Net payment (summary for full stmt)";
        private const string __Currency = "Currency";

        /// <summary>
        /// Statement-level summary columns, repeated on each row and read with Decimal, so a
        /// missing or blank one is 0.
        /// </summary>
        private const string __CarryForwardNegativeEarnings = "StatementSummary_CarryForwardNegativeEarnings";

        private const string __CarryForwardNegativePrevious = "StatementSummary_CarryForwardNegativePrevious";

        private const string __ContributorsPercentage = "StatementSummary_ContributorsPercentage";

        private const string __ExchangeRate = "StatementSummary_ExchangeRate";

        private const string __NewAdvance = "StatementSummary_NewAdvance";

        private const string __OpeningBalance = "StatementSummary_OpeningBalance";

        private const string __US_ContributorsShare = "StatementSummary_US_ContributorsShare";
        private const string __US_Deductions = "StatementSummary_US_Deductions";
        private const string __US_Gross = "StatementSummary_US_Gross";
        private const string __US_MinimumNotMetCarriedForward = "StatementSummary_US_MinimumNotMetCarriedForward";
        private const string __US_Net = "StatementSummary_US_Net";
        private const string __US_NetPayment = "StatementSummary_US_NetPayment";
        private const string __US_NetPaymentInCurrency = "StatementSummary_US_NetPaymentInCurrency";
        private const string __US_PaymentCarriedForward = "StatementSummary_US_PaymentCarriedForward";
        private const string __US_EstimatedTaxOnAmount = "StatementSummary_US_EstimatedTaxOnAmount";
        private const string __US_EstimatedTaxOnAmountInCurrency = "StatementSummary_US_EstimatedTaxOnAmountInCurrency";

        private const string __NonUS_ContributorsShare = "StatementSummary_NonUS_ContributorsShare";
        private const string __NonUS_Deductions = "StatementSummary_NonUS_Deductions";
        private const string __NonUS_Gross = "StatementSummary_NonUS_Gross";
        private const string __NonUS_MinimumNotMetCarriedForward = "StatementSummary_NonUS_MinimumNotMetCarriedForward";
        private const string __NonUS_NetEarnings = "StatementSummary_NonUS_NetEarnings";
        private const string __NonUS_Net = "StatementSummary_NonUS_Net";
        private const string __NonUS_NetPaymentInCurrency = "StatementSummary_NonUS_NetPaymentInCurrency";
        private const string __NonUS_PaymentCarriedForward = "StatementSummary_NonUS_PaymentCarriedForward";
        private const string __NonUS_EstimatedTaxOnAmount = "StatementSummary_NonUS_EstimatedTaxOnAmount";
        private const string __NonUS_EstimatedTaxOnAmountInCurrency = "StatementSummary_NonUS_EstimatedTaxOnAmountInCurrency";

        private const string __Totals_ClosingBalance = "StatementSummary_Totals_ClosingBalance";
        private const string __Totals_Deductions = "StatementSummary_Totals_Deductions";
        private const string __Totals_Gross = "StatementSummary_Totals_Gross";
        private const string __Totals_MinimumNotMetCarriedForward = "StatementSummary_Totals_MinimumNotMetCarriedForward";
        private const string __Totals_NetEarnings = "StatementSummary_Totals_NetEarnings";
        private const string __Totals_NetPayment = "StatementSummary_Totals_NetPayment";
        private const string __Totals_PaymentCarriedForward = "StatementSummary_Totals_PaymentCarriedForward";
        private const string __Totals_EstimatedTaxOnAmount = "StatementSummary_Totals_EstimatedTaxOnAmount";
        private const string __Totals_EstimatedTaxOnAmountInCurrency = "StatementSummary_Totals_EstimatedTaxOnAmountInCurrency";

        private const string _InvoiceDate = "Invoice Date";

        /// <summary>
        /// Supplies column positions for Text; with a null header every lookup fails and each
        /// property takes its empty-cell value.
        /// </summary>
        protected TSV_SaleHeader Header;
        /// <summary>
        /// Raw untrimmed cells; a row shorter than the header makes the missing columns read as
        /// null.
        /// </summary>
        protected String[] Fields;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TSV_Sale(TSV_SaleHeader header, string line) {
            Header = header;
            // Split keeps empty cells, so positions stay aligned with the header when cells are
            // blank.
            Fields = line.Split('\t');
            // Each typed column is read through the header's position for its name; a cell that
            // does not parse throws, so the file counts as malformed.
            SalesDate = Date(_SalesDate);
            InvoiceDate = Date(_InvoiceDate);
            RoyaltyMonth = Date(_RoyaltyMonth);
            GrossRoyalty = Decimal(_GrossRoyalty);
            InvoiceNumber = Text(_InvoiceNumber);
            Exclusive = Bool(_Exclusive);
            Agent = Text(_Agent);
            AssetNumber = Text(_AssetNumber);
            RightsUsage = Text(_RightsUsage);
            RightsTerritoryDuration = Text(_RightsTerritoryDuration);
            LicenseFee = Decimal(_LicenseFee);
            RoyaltyRate = Decimal(_RoyaltyRate);
            ContactID = Text(__ContactID);
            ContractID = Text(__ContractID);
            ContractName = Text(__ContractName);
            RoyaltyPayDate = Date(__RoyaltyPayDate);
            ContributorsNetPayment = Decimal(__ContributorsNetPayment);
            // Choice receives the cell text rather than the column name, so an unrecognized value
            // is reported as written.
            Collection = Choice<SaleCollection>(Text(_Collection));
            Region = Choice<SaleRegion>(Text(_Region));
            AssetType = Choice<AssetType>(Text(_ContentType));
            ProductType = Choice<SaleProductType>(Text(_ProductType));
            Site = Choice<SaleSite>(Text(_Site));
            // Currency ends up as an int code, and the territory as a country plus, for "Country -
            // State" cells, a US state.
            Currency = CurrencyOf(Text(__Currency));
            (Country, USState) = TerritoryOf(Text(_SalesTerritory));
            // From here on the statement summary columns.
            CarryForwardNegativeEarnings = Decimal(__CarryForwardNegativeEarnings);
            CarryForwardNegativePrevious = Decimal(__CarryForwardNegativePrevious);
            ContributorsPercentage = Decimal(__ContributorsPercentage);
            ExchangeRate = Decimal(__ExchangeRate);
            NewAdvance = Decimal(__NewAdvance);
            OpeningBalance = Decimal(__OpeningBalance);
            US_ContributorsShare = Decimal(__US_ContributorsShare);
            US_Deductions = Decimal(__US_Deductions);
            US_Gross = Decimal(__US_Gross);
            US_MinimumNotMetCarriedForward = Decimal(__US_MinimumNotMetCarriedForward);
            US_Net = Decimal(__US_Net);
            US_NetPayment = Decimal(__US_NetPayment);
            US_NetPaymentInCurrency = Decimal(__US_NetPaymentInCurrency);
            US_PaymentCarriedForward = Decimal(__US_PaymentCarriedForward);
            US_EstimatedTaxOnAmount = Decimal(__US_EstimatedTaxOnAmount);
            US_EstimatedTaxOnAmountInCurrency = Decimal(__US_EstimatedTaxOnAmountInCurrency);
            NonUS_ContributorsShare = Decimal(__NonUS_ContributorsShare);
            NonUS_Deductions = Decimal(__NonUS_Deductions);
            NonUS_Gross = Decimal(__NonUS_Gross);
            NonUS_MinimumNotMetCarriedForward = Decimal(__NonUS_MinimumNotMetCarriedForward);
            NonUS_NetEarnings = Decimal(__NonUS_NetEarnings);
            NonUS_Net = Decimal(__NonUS_Net);
            NonUS_NetPaymentInCurrency = Decimal(__NonUS_NetPaymentInCurrency);
            NonUS_PaymentCarriedForward = Decimal(__NonUS_PaymentCarriedForward);
            NonUS_EstimatedTaxOnAmount = Decimal(__NonUS_EstimatedTaxOnAmount);
            NonUS_EstimatedTaxOnAmountInCurrency = Decimal(__NonUS_EstimatedTaxOnAmountInCurrency);
            Totals_ClosingBalance = Decimal(__Totals_ClosingBalance);
            Totals_Deductions = Decimal(__Totals_Deductions);
            Totals_Gross = Decimal(__Totals_Gross);
            Totals_MinimumNotMetCarriedForward = Decimal(__Totals_MinimumNotMetCarriedForward);
            Totals_NetEarnings = Decimal(__Totals_NetEarnings);
            Totals_NetPayment = Decimal(__Totals_NetPayment);
            Totals_PaymentCarriedForward = Decimal(__Totals_PaymentCarriedForward);
            Totals_EstimatedTaxOnAmount = Decimal(__Totals_EstimatedTaxOnAmount);
            Totals_EstimatedTaxOnAmountInCurrency = Decimal(__Totals_EstimatedTaxOnAmountInCurrency);
        }

        /// <summary>
        /// DateTime.MinValue when the cell is empty or the column is absent.
        /// </summary>
        public DateTime SalesDate { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public DateTime InvoiceDate { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public DateTime RoyaltyMonth { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Amounts and rates keep the sign from parentheses and are not scaled: a rate written
        /// "35%" reads as 35.
        /// </summary>
        public decimal GrossRoyalty { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string InvoiceNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// True only for the wordings Bool accepts; a missing column gives false.
        /// </summary>
        public bool Exclusive { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string Agent { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string AssetNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string RightsUsage { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string RightsTerritoryDuration { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal LicenseFee { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal RoyaltyRate { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public string ContactID { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string ContractID { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string ContractName { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public DateTime RoyaltyPayDate { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal ContributorsNetPayment { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// A currency number: USD unless the cell holds an integer.
        /// </summary>
        public int Currency { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public SaleCollection Collection { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public SaleRegion Region { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public AssetType AssetType { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public SaleProductType ProductType { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public SaleSite Site { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Country comes from the countries table and USState from the US states table. Either is
        /// null when the cell is empty, the lookup finds nothing or no reference data is loaded.
        /// </summary>
        public Country Country { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public Country USState { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public decimal CarryForwardNegativeEarnings { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public decimal CarryForwardNegativePrevious { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public decimal ContributorsPercentage { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public decimal ExchangeRate { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public decimal NewAdvance { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public decimal OpeningBalance { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public decimal US_ContributorsShare { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal US_Deductions { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal US_Gross { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal US_MinimumNotMetCarriedForward { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal US_Net { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal US_NetPayment { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal US_NetPaymentInCurrency { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal US_PaymentCarriedForward { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal US_EstimatedTaxOnAmount { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal US_EstimatedTaxOnAmountInCurrency { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public decimal NonUS_ContributorsShare { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal NonUS_Deductions { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal NonUS_Gross { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal NonUS_MinimumNotMetCarriedForward { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal NonUS_NetEarnings { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal NonUS_Net { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal NonUS_NetPaymentInCurrency { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal NonUS_PaymentCarriedForward { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal NonUS_EstimatedTaxOnAmount { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal NonUS_EstimatedTaxOnAmountInCurrency { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public decimal Totals_ClosingBalance { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal Totals_Deductions { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal Totals_Gross { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal Totals_MinimumNotMetCarriedForward { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal Totals_NetEarnings { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal Totals_NetPayment { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal Totals_PaymentCarriedForward { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal Totals_EstimatedTaxOnAmount { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public decimal Totals_EstimatedTaxOnAmountInCurrency { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Month words for the fallback in Date, compared without case: full names, three-letter
        /// forms and forms with a trailing a. "Sep", "SEPTEMBER" and "septemba" all give 9; May has
        /// a single entry.
        /// </summary>
        protected static readonly Dictionary<string, int> Months = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase) {
            {"december",12}, {"decemba",12},{"dec",12},
            {"november",11}, {"novemba",11},{"nov",11},
            {"october",10}, {"octoba",10},{"oct",10},
            {"september",9}, {"septemba",9},{"sep",9},
            {"august",8}, {"augusta",8},{"aug",8},
            {"july",7}, {"julya",7},{"jul",7},
            {"june",6}, {"junea",6},{"jun",6},
            {"may",5},
            {"april",4}, {"aprila",4}, {"apr",4},
            {"march",3}, {"marcha",3}, {"mar",3},
            {"february",2}, {"februarya",2}, {"feb",2},
            {"january",1}, {"januarya",1}, {"jan",1},
        {"",0}};

        /// <summary>
        /// Hands an unrecognized enum or currency text to the global error reporter; Choice and
        /// CurrencyOf then carry on with a default instead of throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ReportUnrecognizedField(string fieldName) {
            Global.ReportError("Unrecognized statement value: " + fieldName);
        }

        /// <summary>
        /// The cell of the named column, without surrounding blanks and quotes; null where the
        /// header has no such column or the row is shorter.
        /// </summary>
        protected string Text(string fieldName) {
            // Header?.IndexOf with ?? -1 also covers a missing header. The three trims peel
            // blanks, then quotes, then blanks inside the quotes: ` " Agent A " ` ends as "Agent
            // A".
            int index = Header?.IndexOf(fieldName) ?? -1;
            if (index < 0 || index >= Fields.Length)
                return null;
            return Fields[index].Trim().Trim('"').Trim();
        }

        /// <summary>
        /// An amount or rate: "$", "%" and digit grouping are dropped and "(12.50)" is negative;
        /// an empty cell is 0.
        /// </summary>
        protected decimal Decimal(string fieldName) {
            string text = Text(fieldName);
            if (string.IsNullOrEmpty(text))
                return 0;
            // Only a cell that both starts with ( and ends with ) is negative; the Trim below also
            // drops a lone parenthesis, so "(12.50" reads as 12.50.
            bool negative = text.StartsWith("(") && text.EndsWith(")");
            // Worked example: "($1,234.50)" becomes 1234.50 and is then negated to -1234.50. The
            // percent sign is dropped without dividing, so "15%" is 15.
            string plain = text.Trim('(', ')').Replace("$", "").Replace(",", "").Replace("%", "").Trim();
            // Invariant culture fixes '.' as the decimal point; NumberStyles.Number allows a
            // leading or trailing sign, so "-5" and "5-" both give -5, and AllowExponent reads
            // "1E3" as 1000.
            if (!decimal.TryParse(plain, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out decimal value))
                throw new FormatException(fieldName + ": " + text);
            return negative ? -value : value;
        }

        /// <summary>
        /// A date as written ("2020-01-15", "1/15/2020") or with a month name ("Jan 2020",
        /// "15-January-2020"; the day defaults to 1); an empty cell is DateTime.MinValue.
        /// </summary>
        protected DateTime Date(string fieldName) {
            string text = Text(fieldName);
            if (string.IsNullOrEmpty(text))
                return default;
            // Invariant parsing comes first, so numeric dates are read month-first: "1/2/2020" is
            // 2 January 2020.
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                return date;
            // Fallback: each part is a month word, a four-digit year or a day, and day starts at 1
            // for cells that give only a month and a year.
            int month = 0, year = 0, day = 1;
            // Example: "Decemba 2019" fails the invariant parse, then sets month 12 and year 2019
            // and keeps day 1, giving 1 December 2019. A later part overwrites an earlier one of
            // the same kind.
            foreach (string part in text.Split(new[] { ' ', '-', '/', '.', ',' }, StringSplitOptions.RemoveEmptyEntries)) {
                // A part that is none of these makes TryParse set day to 0 and clears month. The
                // check below then throws unless later parts supply both a month and a day: "15th
                // Jan 2020" ends with month 1 but day 0.
                if (Months.TryGetValue(part, out int m))
                    month = m;
                else if (part.Length == 4 && int.TryParse(part, out int y))
                    year = y;
                else if (!int.TryParse(part, out day))
                    month = 0;
            }
            // Month and year are tested before DaysInMonth, which rejects month 0 or year 0 with
            // its own exception; a day past the month's end, such as 31 April, becomes
            // FormatException here.
            if (month == 0 || year == 0 || day < 1 || day > DateTime.DaysInMonth(year, month))
                throw new FormatException(fieldName + ": " + text);
            return new DateTime(year, month, day);
        }

        /// <summary>
        /// "Exclusive", "Yes", "True" or "1" is true; anything else, "Non-Exclusive" included, is false.
        /// </summary>
        protected bool Bool(string fieldName) {
            // Letters reduces "Exclusive" to "exclusive" and "Non-Exclusive" to "nonexclusive", so
            // only the first passes the excl prefix test; a plain "Y" is accepted as well. A null
            // cell reduces to an empty string and gives false.
            string text = Letters(Text(fieldName));
            return text.StartsWith("excl") || text == "yes" || text == "y" || text == "true" || Text(fieldName) == "1";
        }

        /// <summary>
        /// The enum member whose name the cell spells, ignoring case, blanks and punctuation
        /// ("Non-US" is NonUS, "Creative Still" CreativeStill), else the longest member name the
        /// cell begins with ("Getty Images" is Getty); an empty or unknown cell gives the first member.
        /// </summary>
        protected T Choice<T>(string text) where T : struct, Enum {
            string key = Letters(text);
            // An empty cell is not reported; only unknown non-empty text is.
            if (key == "")
                return default;
            // Candidates are exact matches and members of at least three letters that begin the
            // key. Exact matches sort first, then the longest name, so with members Web and
            // WebPremium the cell "Web Premium Plus" picks WebPremium. The three-letter floor
            // keeps a two-letter name such as US from matching every key that starts with those
            // letters.
            var match = Enum.GetValues<T>().Select(v => (v, name: Letters(v.ToString())))
                .Where(c => c.name == key || (c.name.Length >= 3 && key.StartsWith(c.name)))
                .OrderByDescending(c => c.name == key).ThenByDescending(c => c.name.Length).FirstOrDefault();
            // FirstOrDefault on no candidates gives a tuple whose name is null, which marks no
            // match.
            if (match.name == null) {
                ReportUnrecognizedField(text);
                return default;
            }
            return match.v;
        }

        /// <summary>
        /// Statements are in US dollars: "USD" or an empty cell is Currency.USD, a number is taken as
        /// the currency's number.
        /// </summary>
        protected int CurrencyOf(string text) {
            // A number is returned without checking it against known currencies: "840" gives 840.
            if (int.TryParse(text, out int number))
                return number;
            // Other non-empty text, such as "EUR", is reported and still ends as USD.
            if (!string.IsNullOrEmpty(text) && !text.Equals("USD", StringComparison.OrdinalIgnoreCase))
                ReportUnrecognizedField(text);
            // Fully qualified because inside this class Currency names the int property, not the
            // Currency type.
            return EldaTro.Shared.Currency.USD;
        }

        /// <summary>
        /// The sales territory, "Country" or "Country - State", looked up by name or code in the
        /// reference countries and US states.
        /// </summary>
        protected static (Country, Country) TerritoryOf(string text) {
            if (string.IsNullOrEmpty(text))
                return (null, null);
            // Only " - " with blanks separates country from state, so a hyphenated name such as
            // "Guinea-Bissau" stays whole. "United States - CA" looks up United States among
            // countries and CA among US states, and parts after the second are ignored.
            string[] parts = text.Split(new[] { " - " }, StringSplitOptions.RemoveEmptyEntries);
            // A null App.CUR or Refs makes Find return null, so territories read as null before
            // reference data is loaded.
            return (Find(App.CUR?.Refs?.Countries, parts[0].Trim()), parts.Length > 1 ? Find(App.CUR?.Refs?.USStates, parts[1].Trim()) : null);
        }

        /// <summary>
        /// Tries the name index, then the ISO code index, then the last code index; the first
        /// non-null hit wins and a missing index is passed over.
        /// </summary>
        static Country Find(Countries countries, string key) =>
            countries == null ? null : countries.IndexedByName?.GetValueOrDefault(key) ?? countries.IndexedByIsoCode?.GetValueOrDefault(key) ?? countries.IndexedByGettyCode?.GetValueOrDefault(key);

        /// <summary>
        /// Keeps only letters and digits, lower-cased invariantly; null gives an empty string, and
        /// "Non-US" becomes "nonus".
        /// </summary>
        static string Letters(string text) => new string((text ?? "").Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
    }
}
