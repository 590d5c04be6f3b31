/*
 * Builds the fixed reference tables in code: languages, countries (which also hold US state
 * entries), a separate US states table and country aliases. It saves them, together with phrases
 * and controlled values, to one file in the database folder. Saving and loading both rebuild the
 * tables from code first, so the stored lists only confirm that the positions still match. Only
 * Phrases and ControlledValues take their contents from the file. SetCountryStateFromUnifiedIndex
 * maps one number to either a country, or the US entry plus a state, using the Countries count as
 * the split point.
 */
using System.Collections.Generic;
using System.IO;

namespace EldaTro.Shared
{
    public class Refs : PersistableRootObject
    {
        /// <summary>
        /// Starts as empty tables, so the properties are not null before the first fill. Each Fill
        /// method replaces its table with a new object.
        /// </summary>
        private Languages _Languages = new Languages();
        private Countries _Countries = new Countries();
        private Countries _USStates = new Countries();
        private Countries _Aliases = new Countries();
        private Phrases _Phrases = new Phrases();
        /// <summary>
        /// Phrases and ControlledValues are never filled from code; they get their contents only
        /// from UnpersistData.
        /// </summary>
        private ControlledValues _ControlledValues = new ControlledValues();

        public Languages Languages { get => this._Languages; protected set => this._Languages = value; }
        public Countries Countries { get => this._Countries; protected set => this._Countries = value; }
        public Countries USStates { get => this._USStates; protected set => this._USStates = value; }
        public Countries Aliases { get => this._Aliases; protected set => this._Aliases = value; }
        public Phrases Phrases { get => this._Phrases; protected set => this._Phrases = value; }
        public ControlledValues ControlledValues { get => this._ControlledValues; protected set => this._ControlledValues = value; }
        /// <summary>
        /// This persist ID is handed to every nested Unpersist call in UnpersistData.
        /// </summary>
        protected override int PersistID => PersistID_Refs;
        /// <summary>
        /// The file is named Ref.dat and is stored in DatabaseFolder.
        /// </summary>
        protected override string NameForFile => "Ref.dat";
        protected override string PathForFile => DatabaseFolder;

        /// <summary>
        /// Builds thirteen languages whose Index numbers equal their list positions, 0 to 12, which
        /// the Languages indexer and Persist rely on. When App.CUR, its Options or its TagLanguage
        /// is null, the index used is 0, so the default is the en-US entry.
        /// </summary>
        private void FillLanguages()
        {
            this._Languages = new Languages();

            // The arguments are the Index, the culture locale passed on to
            // Localisation.CultureInfo, and the display name.
            this._Languages.Add(new Language(0, "en-US", Localisation.EnglishUS));
            this._Languages.Add(new Language(1, "en-AU", Localisation.EnglishAus));
            this._Languages.Add(new Language(2, "es-ES", Localisation.Español));
            this._Languages.Add(new Language(3, "fr-FR", Localisation.Français));
            this._Languages.Add(new Language(4, "de-DE", Localisation.Deutsch));
            this._Languages.Add(new Language(5, "it-IT", Localisation.Italiano));
            this._Languages.Add(new Language(6, "ja-JP", Localisation.Japanese));
            this._Languages.Add(new Language(7, "zh-CN", Localisation.ChineseSimpl));
            this._Languages.Add(new Language(8, "ko-KR", Localisation.Korean));
            this._Languages.Add(new Language(9, "nl-BE", Localisation.NederlandsBE));
            this._Languages.Add(new Language(10, "nl-NL", Localisation.NederlandsNL));
            this._Languages.Add(new Language(11, "pt-BR", Localisation.PortugueseBR));
            this._Languages.Add(new Language(12, "ru-RU", Localisation.Russian));

            // At this point DefaultLanguage is still unset. If the tag language's Index in Options
            // is past the end, the fallback returns null and the default stays null.
            this.Languages.DefaultLanguage = this.Languages[App.CUR?.Options?.TagLanguage?.Index ?? 0];

            // Keyed by locale. Dictionary.Add throws ArgumentException on a repeated key; each
            // locale here appears once.
            this.Languages.Index = new Dictionary<string, Language>();
            foreach (var entry in this.Languages)
                this.Languages.Index.Add(entry.Locale, entry);
        }

        /// <summary>
        /// Creates a new table each call, so entry positions come only from the order of the Add
        /// calls below. Reordering, inserting or removing a line shifts every later Index, which no
        /// longer matches files saved before. When an ESP or Getty code repeats further down, the
        /// dictionary for that code keeps the entry added first; later entries with it are reached
        /// only through the list and the other dictionaries.
        /// </summary>
        private void FillCountries()
        {
            this._Countries = new Countries();

            // Entries added without a fourth argument have no GettyCode, so they are not in
            // IndexedByGettyCode.
            this._Countries.Add("AX", "AL", Localisation.ALA);
            this._Countries.Add("AF", "AF", Localisation.AFG, "73410");
            this._Countries.Add("AL", "AB", Localisation.ALB, "73411");
            this._Countries.Add("DZ", "AG", Localisation.DZA, "73412");
            this._Countries.Add("AS", "AQ", Localisation.ASM, "708136");
            this._Countries.Add("AD", "AN", Localisation.AND, "84953");
            this._Countries.Add("AO", "AO", Localisation.AGO, "73413");
            this._Countries.Add("AI", "AV", Localisation.AIA, "708137");
            this._Countries.Add("AQ", "AY", Localisation.ATA, "73414");
            this._Countries.Add("AG", "AC", Localisation.ATG, "708138");
            this._Countries.Add("AR", "AR", Localisation.ARG, "73415");
            this._Countries.Add("AM", "AM", Localisation.ARM, "729803");
            this._Countries.Add("AW", "AA", Localisation.ABW, "728817");
            // Like AUS here, entries with no Getty code can still be found by ISO code, ESP code
            // and name.
            this._Countries.Add("AU", "AU", Localisation.AUS);
            this._Countries.Add("AT", "AS", Localisation.AUT, "73416");
            this._Countries.Add("AZ", "AZ", Localisation.AZE, "73417");
            this._Countries.Add("BS", "BF", Localisation.BHS, "73418");
            this._Countries.Add("BH", "BA", Localisation.BHR, "73419");
            this._Countries.Add("BD", "BG", Localisation.BGD, "73420");
            this._Countries.Add("BB", "BB", Localisation.BRB, "73421");
            this._Countries.Add("BY", "BO", Localisation.BLR, "73423");
            this._Countries.Add("BE", "BE", Localisation.BEL);
            this._Countries.Add("BZ", "H0", Localisation.BLZ, "73424");
            this._Countries.Add("BJ", "BN", Localisation.BEN, "73425");
            this._Countries.Add("BM", "BM", Localisation.BMU, "708139");
            this._Countries.Add("BT", "BT", Localisation.BTN, "73426");
            this._Countries.Add("BO", "BV", Localisation.BOL, "73422");
            this._Countries.Add("BA", "B0", Localisation.BIH, "744518");
            this._Countries.Add("BW", "BC", Localisation.BWA, "73427");
            this._Countries.Add("BV", "BP", Localisation.BVT, "708140");
            this._Countries.Add("BR", "BR", Localisation.BRA);
            this._Countries.Add("IO", "A1", Localisation.IOT, "764401");
            this._Countries.Add("BN", "BX", Localisation.BRN, "73428");
            this._Countries.Add("BG", "B1", Localisation.BGR, "77515");
            this._Countries.Add("BF", "B2", Localisation.BFA, "708141");
            this._Countries.Add("BI", "B3", Localisation.BDI, "708142");
            this._Countries.Add("KH", "CB", Localisation.KHM, "73472");
            this._Countries.Add("CM", "CM", Localisation.CMR, "73446");
            // Position 38 (counting from 0), since CAN is the thirty-ninth Add call.
            this._Countries.Add("CA", "CA", Localisation.CAN);
            this._Countries.Add("CV", "CV", Localisation.CPV, "73447");
            this._Countries.Add("KY", "CJ", Localisation.CYM, "708143");
            this._Countries.Add("CF", "CT", Localisation.CAF, "73445");
            this._Countries.Add("TD", "CD", Localisation.TCD, "708145");
            this._Countries.Add("CL", "CL", Localisation.CHL, "73448");
            this._Countries.Add("CN", "CN", Localisation.CHN);
            this._Countries.Add("CX", "C1", Localisation.CXR, "73468");
            this._Countries.Add("CC", "CS", Localisation.CCK, "73478");
            this._Countries.Add("CO", "CO", Localisation.COL);
            this._Countries.Add("KM", "CG", Localisation.COM, "73469");
            this._Countries.Add("CG", "CF", Localisation.COG, "73473");
            this._Countries.Add("CD", "CW", Localisation.COD, "73533");
            this._Countries.Add("CK", "CX", Localisation.COK, "73534");
            this._Countries.Add("CR", "CI", Localisation.CRI, "73470");
            this._Countries.Add("CI", "IV", Localisation.CIV, "73536");
            this._Countries.Add("HR", "C2", Localisation.HRV, "73474");
            this._Countries.Add("CU", "CU", Localisation.CUB, "73471");
            this._Countries.Add("CW", "C0", Localisation.CUW);
            this._Countries.Add("CY", "CY", Localisation.CYP, "73475");
            this._Countries.Add("CZ", "CZ", Localisation.CZE, "73476");
            this._Countries.Add("DK", "DK", Localisation.DNK, "73460");
            this._Countries.Add("DJ", "DJ", Localisation.DJI, "73458");
            this._Countries.Add("DM", "D1", Localisation.DMA, "73459");
            this._Countries.Add("DO", "DO", Localisation.DOM, "73461");
            this._Countries.Add("EC", "EC", Localisation.ECU, "73467");
            this._Countries.Add("EG", "EG", Localisation.EGY, "73465");
            this._Countries.Add("SV", "SP", Localisation.SLV, "73484");
            this._Countries.Add("GQ", "E1", Localisation.GNQ, "73493");
            this._Countries.Add("ER", "E2", Localisation.ERI, "73466");
            this._Countries.Add("EE", "EE", Localisation.EST, "73462");
            this._Countries.Add("ET", "ET", Localisation.ETH, "73464");
            this._Countries.Add("FK", "FK", Localisation.FLK, "73485");
            this._Countries.Add("FO", "FZ", Localisation.FRO, "73489");
            this._Countries.Add("FJ", "FJ", Localisation.FJI, "73487");
            this._Countries.Add("FI", "FI", Localisation.FIN);
            this._Countries.Add("FR", "FR", Localisation.FRA);
            this._Countries.Add("GF", "FG", Localisation.GUF, "708153");
            this._Countries.Add("PF", "FP", Localisation.PYF, "708154");
            this._Countries.Add("TF", "FS", Localisation.ATF, "91853");
            this._Countries.Add("GA", "GB", Localisation.GAB, "73494");
            this._Countries.Add("GM", "GM", Localisation.GMB, "73508");
            this._Countries.Add("GE", "GG", Localisation.GEO, "828138");
            this._Countries.Add("DE", "DE", Localisation.DEU);
            this._Countries.Add("GH", "GH", Localisation.GHA, "73501");
            this._Countries.Add("GI", "GI", Localisation.GIB, "73502");
            this._Countries.Add("GR", "G0", Localisation.GRC, "73500");
            this._Countries.Add("GL", "GL", Localisation.GRL, "73499");
            this._Countries.Add("GD", "GN", Localisation.GRD, "73498");
            this._Countries.Add("GP", "GP", Localisation.GLP, "708160");
            this._Countries.Add("GU", "GU", Localisation.GUM, "708162");
            this._Countries.Add("GT", "GT", Localisation.GTM, "73505");
            this._Countries.Add("GG", "GK", Localisation.GGY, "708163");
            this._Countries.Add("GN", "GC", Localisation.GIN, "73503");
            this._Countries.Add("GW", "GW", Localisation.GNB, "73504");
            this._Countries.Add("GY", "GY", Localisation.GUY, "73507");
            this._Countries.Add("HT", "HT", Localisation.HTI, "73516");
            this._Countries.Add("HM", "HM", Localisation.HMD, "708164");
            this._Countries.Add("VA", "HC", Localisation.VAT, "708184");
            this._Countries.Add("HN", "HO", Localisation.HND, "73514");
            this._Countries.Add("HK", "HK", Localisation.HKG, "73513");
            this._Countries.Add("HU", "HU", Localisation.HUN, "73515");
            this._Countries.Add("IS", "IS", Localisation.ISL, "73523");
            this._Countries.Add("IN", "IN", Localisation.IND);
            this._Countries.Add("ID", "ID", Localisation.IDN);
            this._Countries.Add("IR", "IR", Localisation.IRN, "73527");
            this._Countries.Add("IQ", "IZ", Localisation.IRQ, "73524");
            this._Countries.Add("IE", "EI", Localisation.IRL, "73522");
            this._Countries.Add("IM", "IM", Localisation.IMN, "73521");
            this._Countries.Add("IL", "IL", Localisation.ISR, "73525");
            this._Countries.Add("IT", "IT", Localisation.ITA);
            this._Countries.Add("JM", "JM", Localisation.JAM, "73538");
            this._Countries.Add("JP", "JP", Localisation.JPN);
            this._Countries.Add("JE", "JY", Localisation.JEY, "708167");
            this._Countries.Add("JO", "JO", Localisation.JOR, "73540");
            this._Countries.Add("KZ", "KZ", Localisation.KAZ, "787532");
            this._Countries.Add("KE", "K1", Localisation.KEN, "73548");
            this._Countries.Add("KI", "KI", Localisation.KIR, "73549");
            // The ISO code XK is added like any other; Add does not check codes against any list.
            this._Countries.Add("XK", "K2", Localisation.KOS);
            this._Countries.Add("KW", "KW", Localisation.KWT, "73542");
            this._Countries.Add("KG", "KG", Localisation.KGZ, "73539");
            this._Countries.Add("LA", "LA", Localisation.LAO, "73544");
            this._Countries.Add("LV", "LV", Localisation.LVA, "73554");
            this._Countries.Add("LB", "LB", Localisation.LBN, "73545");
            this._Countries.Add("LS", "LT", Localisation.LSO, "73559");
            this._Countries.Add("LR", "LQ", Localisation.LBR, "73556");
            this._Countries.Add("LY", "LY", Localisation.LBY, "73557");
            this._Countries.Add("LI", "LS", Localisation.LIE, "73552");
            this._Countries.Add("LT", "LH", Localisation.LTU, "73558");
            this._Countries.Add("LU", "LU", Localisation.LUX, "73560");
            this._Countries.Add("MO", "MC", Localisation.MAC, "99530");
            this._Countries.Add("MK", "M0", Localisation.MKD, "73582");
            this._Countries.Add("MG", "MD", Localisation.MDG, "73570");
            this._Countries.Add("MW", "MQ", Localisation.MWI, "73594");
            this._Countries.Add("MY", "MY", Localisation.MYS, "86662");
            this._Countries.Add("MV", "M1", Localisation.MDV, "73569");
            this._Countries.Add("ML", "ME", Localisation.MLI, "73576");
            this._Countries.Add("MT", "MA", Localisation.MLT, "73577");
            this._Countries.Add("MH", "MH", Localisation.MHL, "708114");
            this._Countries.Add("MQ", "MB", Localisation.MTQ, "708116");
            this._Countries.Add("MR", "MR", Localisation.MRT, "73578");
            this._Countries.Add("MU", "MP", Localisation.MUS, "73597");
            this._Countries.Add("YT", "YT", Localisation.MYT, "466221");
            this._Countries.Add("MX", "MX", Localisation.MEX);
            this._Countries.Add("FM", "FM", Localisation.FSM, "708155");
            this._Countries.Add("MD", "MV", Localisation.MDA, "73571");
            this._Countries.Add("MN", "MN", Localisation.MNG, "73579");
            this._Countries.Add("ME", "ME", Localisation.MNE, "790516");
            this._Countries.Add("MS", "MM", Localisation.MSR, "708117");
            this._Countries.Add("MA", "MA", Localisation.MAR, "73561");
            this._Countries.Add("MZ", "MZ", Localisation.MOZ, "73592");
            this._Countries.Add("MM", "M2", Localisation.MMR, "73599");
            this._Countries.Add("NA", "NA", Localisation.NAM, "73603");
            this._Countries.Add("NP", "NP", Localisation.NPL, "73614");
            this._Countries.Add("NR", "NR", Localisation.NRU, "73616");
            // ISO code AN goes into IndexedByIsoCode only because no earlier entry used it. Add
            // checks only whether the key is already present.
            this._Countries.Add("AN", "AT", Localisation.ANT, "83306");
            this._Countries.Add("NL", "NL", Localisation.NLD);
            this._Countries.Add("NC", "NC", Localisation.NCL, "708125");
            this._Countries.Add("NZ", "NZ", Localisation.NZL);
            this._Countries.Add("NI", "NI", Localisation.NIC, "73598");
            this._Countries.Add("NE", "NE", Localisation.NER, "73605");
            this._Countries.Add("NG", "NG", Localisation.NGA, "73606");
            this._Countries.Add("NU", "NU", Localisation.NIU, "73613");
            this._Countries.Add("NF", "NX", Localisation.NFK, "708126");
            this._Countries.Add("KP", "KP", Localisation.PRK, "73550");
            this._Countries.Add("MP", "MP", Localisation.MNP, "708118");
            this._Countries.Add("NO", "NO", Localisation.NOR);
            this._Countries.Add("OM", "OM", Localisation.OMN, "73618");
            this._Countries.Add("PK", "PK", Localisation.PAK, "73632");
            this._Countries.Add("PW", "PW", Localisation.PLW, "708132");
            this._Countries.Add("PA", "P0", Localisation.PAN, "73621");
            this._Countries.Add("PG", "PP", Localisation.PNG, "73627");
            this._Countries.Add("PY", "PA", Localisation.PRY, "73635");
            this._Countries.Add("PE", "PE", Localisation.PER, "73625");
            this._Countries.Add("PN", "PN", Localisation.PCN, "73628");
            this._Countries.Add("PH", "PH", Localisation.PHL, "73630");
            this._Countries.Add("PL", "PL", Localisation.POL);
            this._Countries.Add("PT", "PT", Localisation.PRT, "73637");
            this._Countries.Add("QA", "QA", Localisation.QAT, "73631");
            // Reuses a Getty code added earlier in this table, so IndexedByGettyCode keeps the
            // earlier entry for it.
            this._Countries.Add("RE", "RE", Localisation.REU, "708153");
            this._Countries.Add("RO", "RO", Localisation.ROU, "73800");
            this._Countries.Add("RU", "RS", Localisation.RUS, "708113");
            this._Countries.Add("RW", "RW", Localisation.RWA, "73800");
            this._Countries.Add("BL", "ST", Localisation.BLM, "825113");
            this._Countries.Add("SH", "HE", Localisation.SHN, "708135");
            this._Countries.Add("KN", "KN", Localisation.KNA, "708200");
            this._Countries.Add("LC", "LC", Localisation.LCA, "708168");
            this._Countries.Add("MF", "SM", Localisation.MAF, "708113");
            this._Countries.Add("PM", "SB", Localisation.SPM, "708129");
            this._Countries.Add("VC", "VC", Localisation.VCT, "708183");
            this._Countries.Add("WS", "WS", Localisation.WSM, "73620");
            this._Countries.Add("SM", "SM", Localisation.SMR, "73669");
            this._Countries.Add("ST", "TP", Localisation.STP, "73688");
            this._Countries.Add("SA", "SA", Localisation.SAU, "73701");
            this._Countries.Add("SN", "SG", Localisation.SEN, "73705");
            this._Countries.Add("RS", "YI", Localisation.RSB, "728839");
            this._Countries.Add("SC", "SC", Localisation.SYC, "73709");
            this._Countries.Add("SL", "SL", Localisation.SLE, "73712");
            this._Countries.Add("SG", "SG", Localisation.SGP, "73714");
            this._Countries.Add("SX", "SX", Localisation.SXM, "784294");
            this._Countries.Add("SK", "LO", Localisation.SVK, "73729");
            this._Countries.Add("SI", "SI", Localisation.SVN, "73714");
            this._Countries.Add("SB", "SB", Localisation.SLB, "708130");
            this._Countries.Add("SO", "SO", Localisation.SOM, "73715");
            this._Countries.Add("ZA", "ZA", Localisation.ZAF, "73731");
            this._Countries.Add("GS", "SX", Localisation.SGS, "78781");
            this._Countries.Add("KR", "KR", Localisation.KOR);
            // An explicit null Getty code works the same as leaving the argument out: the entry is
            // not indexed by Getty code. Its ESP code is already taken, so IndexedByESPCode keeps
            // the earlier entry for it.
            this._Countries.Add("SS", "E2", Localisation.SSD, null);
            this._Countries.Add("ES", "ES", Localisation.ESP);
            this._Countries.Add("LK", "LK", Localisation.LKA, "73551");
            this._Countries.Add("SD", "SU", Localisation.SDN, "73800");
            this._Countries.Add("SR", "SR", Localisation.SUR, "73731");
            this._Countries.Add("SJ", "SJ", Localisation.SJM, "73729");
            this._Countries.Add("SZ", "WZ", Localisation.SWZ, "464189");
            this._Countries.Add("SE", "SE", Localisation.SWE);
            this._Countries.Add("CH", "SZ", Localisation.CHE);
            this._Countries.Add("SY", "SY", Localisation.SYR, "73734");
            this._Countries.Add("TW", "TW", Localisation.TWN);
            this._Countries.Add("TJ", "TJ", Localisation.TJK, "73749");
            this._Countries.Add("TZ", "TZ", Localisation.TZA, "73766");
            this._Countries.Add("TH", "TH", Localisation.THA);
            this._Countries.Add("TL", "TM", Localisation.TLS, "468651");
            this._Countries.Add("TG", "TO", Localisation.TGO, "73765");
            this._Countries.Add("TK", "TK", Localisation.TKL, "465167");
            this._Countries.Add("TO", "TN", Localisation.TON, "73762");
            this._Countries.Add("TT", "TT", Localisation.TTO, "73753");
            this._Countries.Add("TN", "TU", Localisation.TUN, "73767");
            this._Countries.Add("TR", "TR", Localisation.TUR, "73773");
            this._Countries.Add("TM", "TX", Localisation.TKM, "73772");
            this._Countries.Add("TC", "1T", Localisation.TCA, "708131");
            this._Countries.Add("TV", "TV", Localisation.TUV, "708146");
            this._Countries.Add("UG", "UG", Localisation.UGA, "73775");
            this._Countries.Add("UA", "U1", Localisation.UKR, "73776");
            this._Countries.Add("AE", "AE", Localisation.ARE, "73413");
            this._Countries.Add("GB", "GB", Localisation.GBR);
            // The single entry with ISO code US is the country that
            // SetCountryStateFromUnifiedIndex picks for every state index.
            this._Countries.Add("US", "US", Localisation.USA);
            // American States that may be used as country value when file origin is set to USA
            this._Countries.Add("ALABAMA", "USALABAMA", Localisation.ALABAMA);
            // The state entries in this table take the capitalised state name as ISO code and "US"
            // plus that name as ESP code, with no Getty code. They occupy positions 234 to 283,
            // after the 234 country entries.
            this._Countries.Add("ALASKA", "USALASKA", Localisation.ALASKA);
            this._Countries.Add("ARIZONA", "USARIZONA", Localisation.ARIZONA);
            this._Countries.Add("ARKANSAS", "USARKANSAS", Localisation.ARKANSAS);
            this._Countries.Add("CALIFORNIA", "USCALIFORNIA", Localisation.CALIFORNIA);
            this._Countries.Add("COLORADO", "USCOLORADO", Localisation.COLORADO);
            this._Countries.Add("CONNECTICUT", "USCONNECTICUT", Localisation.CONNECTICUT);
            this._Countries.Add("DELAWARE", "USDELAWARE", Localisation.DELAWARE);
            this._Countries.Add("FLORIDA", "USFLORIDA", Localisation.FLORIDA);
            this._Countries.Add("GEORGIA", "USGEORGIA", Localisation.GEORGIA);
            this._Countries.Add("HAWAII", "USHAWAII", Localisation.HAWAII);
            this._Countries.Add("IDAHO", "USIDAHO", Localisation.IDAHO);
            this._Countries.Add("ILLINOIS", "USILLINOIS", Localisation.ILLINOIS);
            this._Countries.Add("INDIANA", "USINDIANA", Localisation.INDIANA);
            this._Countries.Add("IOWA", "USIOWA", Localisation.IOWA);
            this._Countries.Add("KANSAS", "USKANSAS", Localisation.KANSAS);
            this._Countries.Add("KENTUCKY", "USKENTUCKY", Localisation.KENTUCKY);
            this._Countries.Add("LOUISIANA", "USLOUISIANA", Localisation.LOUISIANA);
            this._Countries.Add("MAINE", "USMAINE", Localisation.MAINE);
            this._Countries.Add("MARYLAND", "USMARYLAND", Localisation.MARYLAND);
            this._Countries.Add("MASSACHUSETTS", "USMASSACHUSETTS", Localisation.MASSACHUSETTS);
            this._Countries.Add("MICHIGAN", "USMICHIGAN", Localisation.MICHIGAN);
            this._Countries.Add("MINNESOTA", "USMINNESOTA", Localisation.MINNESOTA);
            this._Countries.Add("MISSISSIPPI", "USMISSISSIPPI", Localisation.MISSISSIPPI);
            this._Countries.Add("MISSOURI", "USMISSOURI", Localisation.MISSOURI);
            this._Countries.Add("MONTANA", "USMONTANA", Localisation.MONTANA);
            this._Countries.Add("NEBRASKA", "USNEBRASKA", Localisation.NEBRASKA);
            this._Countries.Add("NEVADA", "USNEVADA", Localisation.NEVADA);
            // Multi-word names keep their space in both codes, so a lookup in IndexedByIsoCode or
            // IndexedByESPCode must also use "NEW HAMPSHIRE" with the space.
            this._Countries.Add("NEW HAMPSHIRE", "USNEW HAMPSHIRE", Localisation.NEWHAMPSHIRE);
            this._Countries.Add("NEW JERSEY", "USNEW JERSEY", Localisation.NEWJERSEY);
            this._Countries.Add("NEW MEXICO", "USNEW MEXICO", Localisation.NEWMEXICO);
            this._Countries.Add("NEW YORK", "USNEW YORK", Localisation.NEWYORK);
            this._Countries.Add("NORTH CAROLINA", "USNORTH CAROLINA", Localisation.NORTHCAROLINA);
            this._Countries.Add("NORTH DAKOTA", "USNORTH DAKOTA", Localisation.NORTHDAKOTA);
            this._Countries.Add("OHIO", "USOHIO", Localisation.OHIO);
            this._Countries.Add("OKLAHOMA", "USOKLAHOMA", Localisation.OKLAHOMA);
            this._Countries.Add("OREGON", "USOREGON", Localisation.OREGON);
            this._Countries.Add("PENNSYLVANIA", "USPENNSYLVANIA", Localisation.PENNSYLVANIA);
            this._Countries.Add("RHODE ISLAND", "USRHODE ISLAND", Localisation.RHODEISLAND);
            this._Countries.Add("SOUTH CAROLINA", "USSOUTH CAROLINA", Localisation.SOUTHCAROLINA);
            this._Countries.Add("SOUTH DAKOTA", "USSOUTH DAKOTA", Localisation.SOUTHDAKOTA);
            this._Countries.Add("TENNESSEE", "USTENNESSEE", Localisation.TENNESSEE);
            this._Countries.Add("TEXAS", "USTEXAS", Localisation.TEXAS);
            this._Countries.Add("UTAH", "USUTAH", Localisation.UTAH);
            this._Countries.Add("VERMONT", "USVERMONT", Localisation.VERMONT);
            this._Countries.Add("VIRGINIA", "USVIRGINIA", Localisation.VIRGINIA);
            this._Countries.Add("WASHINGTON", "USWASHINGTON", Localisation.WASHINGTON);
            this._Countries.Add("WEST VIRGINIA", "USWEST VIRGINIA", Localisation.WESTVIRGINIA);
            this._Countries.Add("WISCONSIN", "USWISCONSIN", Localisation.WISCONSIN);
            // The last Add leaves Countries.Count at 284, which is the split point used by
            // SetCountryStateFromUnifiedIndex.
            this._Countries.Add("WYOMING", "USWYOMING", Localisation.WYOMING);

            // Index 284 equals Count, one past the last position. This entry is not added to the
            // list or the dictionaries, and its empty codes and the NoCountry name are only
            // reachable through this field.
            this._Countries.NoCountry = new Country(this._Countries.Count, "", "", "", Localisation.NoCountry);
        }

        /// <summary>
        /// Builds fifty state entries in a table separate from Countries. The ISO code is null, so
        /// IndexedByIsoCode stays empty and lookups go by ESP code, Getty code or name. Positions 0
        /// to 49 are the offsets used after the Countries count in a unified index.
        /// </summary>
        private void FillUSStates()
        {
            this._USStates = new Countries();

            // Position 0 here, so unified index 284 selects this entry.
            this._USStates.Add(null, "AL", Localisation.ALABAMA, "AMRICAL03");
            this._USStates.Add(null, "AK", Localisation.ALASKA, "AMRICAK03");
            this._USStates.Add(null, "AZ", Localisation.ARIZONA, "AMRICAZ03");
            this._USStates.Add(null, "AR", Localisation.ARKANSAS, "AMRICAR03");
            // Position 4, which unified index 288 selects.
            this._USStates.Add(null, "CA", Localisation.CALIFORNIA, "AMRICCA50");
            this._USStates.Add(null, "CO", Localisation.COLORADO, "AMRICCO03");
            this._USStates.Add(null, "CT", Localisation.CONNECTICUT, "AMRICCT03");
            this._USStates.Add(null, "DE", Localisation.DELAWARE, "AMRICDE03");
            this._USStates.Add(null, "FL", Localisation.FLORIDA, "AMRICFL03");
            this._USStates.Add(null, "GA", Localisation.GEORGIA, "AMRICGA03");
            this._USStates.Add(null, "HI", Localisation.HAWAII, "AMRICHI03");
            this._USStates.Add(null, "ID", Localisation.IDAHO, "AMRICID03");
            this._USStates.Add(null, "IL", Localisation.ILLINOIS, "AMRICIL03");
            this._USStates.Add(null, "IN", Localisation.INDIANA, "AMRICIN03");
            this._USStates.Add(null, "IA", Localisation.IOWA, "AMRICIA03");
            this._USStates.Add(null, "KS", Localisation.KANSAS, "AMRICKS03");
            this._USStates.Add(null, "KY", Localisation.KENTUCKY, "AMRICKY03");
            this._USStates.Add(null, "LA", Localisation.LOUISIANA, "AMRICLA03");
            this._USStates.Add(null, "ME", Localisation.MAINE, "AMRICME03");
            this._USStates.Add(null, "MD", Localisation.MARYLAND, "AMRICMD03");
            this._USStates.Add(null, "MA", Localisation.MASSACHUSETTS, "AMRICMA03");
            this._USStates.Add(null, "MI", Localisation.MICHIGAN, "AMRICMI03");
            this._USStates.Add(null, "MN", Localisation.MINNESOTA, "AMRICMN03");
            this._USStates.Add(null, "MS", Localisation.MISSISSIPPI, "AMRICMS03");
            this._USStates.Add(null, "MO", Localisation.MISSOURI, "AMRICMO03");
            this._USStates.Add(null, "MT", Localisation.MONTANA, "AMRICMT03");
            this._USStates.Add(null, "NE", Localisation.NEBRASKA, "AMRICNE03");
            this._USStates.Add(null, "NV", Localisation.NEVADA, "AMRICNV03");
            this._USStates.Add(null, "NH", Localisation.NEWHAMPSHIRE, "AMRICNH03");
            this._USStates.Add(null, "NJ", Localisation.NEWJERSEY, "AMRICNJ03");
            this._USStates.Add(null, "NM", Localisation.NEWMEXICO, "AMRICNM03");
            this._USStates.Add(null, "NY", Localisation.NEWYORK, "AMRICNY03");
            this._USStates.Add(null, "NC", Localisation.NORTHCAROLINA, "AMRICNC03");
            this._USStates.Add(null, "ND", Localisation.NORTHDAKOTA, "AMRICND03");
            this._USStates.Add(null, "OH", Localisation.OHIO, "AMRICOH03");
            this._USStates.Add(null, "OK", Localisation.OKLAHOMA, "AMRICOK03");
            this._USStates.Add(null, "OR", Localisation.OREGON, "AMRICOR03");
            this._USStates.Add(null, "PA", Localisation.PENNSYLVANIA, "AMRICPA03");
            this._USStates.Add(null, "RI", Localisation.RHODEISLAND, "AMRICRI03");
            this._USStates.Add(null, "SC", Localisation.SOUTHCAROLINA, "AMRICSC03");
            this._USStates.Add(null, "SD", Localisation.SOUTHDAKOTA, "AMRICSD03");
            this._USStates.Add(null, "TN", Localisation.TENNESSEE, "AMRICTN03");
            // Position 43 (unified index 327). Like CALIFORNIA's, its Getty code ends differently
            // from the other states'; Add stores whatever string it is given.
            this._USStates.Add(null, "TX", Localisation.TEXAS, "AMRICTX50");
            this._USStates.Add(null, "UT", Localisation.UTAH, "AMRICUT03");
            this._USStates.Add(null, "VT", Localisation.VERMONT, "AMRICVT03");
            this._USStates.Add(null, "VA", Localisation.VIRGINIA, "AMRICVA03");
            this._USStates.Add(null, "WA", Localisation.WASHINGTON, "AMRICWA03");
            this._USStates.Add(null, "WV", Localisation.WESTVIRGINIA, "AMRICWV03");
            this._USStates.Add(null, "WI", Localisation.WISCONSIN, "AMRICWI03");
            // Position 49, the last one, so unified index 333 is the highest that selects a state.
            this._USStates.Add(null, "WY", Localisation.WYOMING, "AMRICWY03");

            // Index 50 equals Count. This entry stays outside the list and is the state returned
            // for any plain country index.
            this._USStates.NoCountry = new Country(this._USStates.Count, "", "", "", Localisation.NoCountry);
        }

        /// <summary>
        /// Builds a small table of alternative codes with its own positions 0 to 3, unrelated to
        /// the positions in Countries. Each entry's ESP code and name can be used to look up the
        /// ISO-like code given first.
        /// </summary>
        private void FillAliases()
        {
            this._Aliases = new Countries();

            // Aliases used by obscure clients
            this._Aliases.Add("KO", "KoreaSouth", "South Korea");
            // With no fourth argument, alias entries have no Getty code and are absent from
            // IndexedByGettyCode.
            this._Aliases.Add("ST", "TurkeyMain", "Turkey");
            this._Aliases.Add("UA", "AmericUnit", "USA");
            this._Aliases.Add("UK", "UQKindomA", "United Kingdom");
        }

        /// <summary>
        /// Splits a single number into a country and a US state. Numbers below the Countries count
        /// name a country directly. Higher numbers name a state in USStates, counted from that
        /// split point, with the US entry as the country.
        /// </summary>
        public void SetCountryStateFromUnifiedIndex(short index, out Country country, out Country usState)
        {
            // The short index is widened to int for this comparison. With 284 countries, indexes 0
            // to 283 take this branch, and 234 to 283 give the state entries of Countries as the
            // country. A negative index makes the list indexer throw ArgumentOutOfRangeException.
            if (index < this.Countries.Count)
            {
                country = this.Countries[index];
                // USStates.NoCountry is the placeholder for no state, so callers always get a
                // non-null state once the tables have been filled.
                usState = this.USStates.NoCountry;
            }
            else
            {
                // Example: index 290 minus 284 is 6. The cast back to short keeps the subtraction
                // within the parameter's type.
                index -= (short)this.Countries.Count;
                // Looked up by ISO code "US", which FillCountries adds once. The dictionary
                // indexer would throw KeyNotFoundException if it were absent.
                country = this.Countries.IndexedByIsoCode["US"];
                // Offset 6 gives the CONNECTICUT entry. Any offset of 50 or more (unified index
                // above 333) makes the list indexer throw ArgumentOutOfRangeException.
                usState = this.USStates[index];
            }
        }

        protected override void PersistData(BinaryWriter writer)
        {
            // Languages are filled first, and FillLanguages reads the tag language in Options,
            // which must already be set.
            this.FillLanguages();
            this.FillCountries();
            this.FillUSStates();
            this.FillAliases();

            // The write order must match the read order in UnpersistData: languages, countries, US
            // states, aliases, phrases, controlled values. Languages writes its count and each
            // Index through its own Persist.
            this.Languages.Persist(writer);
            this.Countries.Persist(writer);
            this.USStates.Persist(writer);
            this.Aliases.Persist(writer);
            // Phrases and ControlledValues are not rebuilt before saving, so they write whatever
            // they currently hold.
            this.Phrases.Persist(writer);
            this.ControlledValues.Persist(writer);
        }

        /// <summary>
        /// The tables are rebuilt from code, as when saving, and the stored lists are then read
        /// back in the order PersistData wrote them; a stored entry that does not match the
        /// rebuilt table fails the read.
        /// </summary>
        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            // The tables are refilled before any reading, so their positions exist for the stored
            // lists to be checked against. They also replace the current tables even when the read
            // later fails.
            this.FillLanguages();
            this.FillCountries();
            this.FillUSStates();
            this.FillAliases();

            // Read into new objects, so a failed read leaves the current Phrases and
            // ControlledValues in place.
            var phrases = new Phrases();
            var controlledValues = new ControlledValues();
            // The || chain stops at the first failed read, leaving the reader partway through the
            // record, and the method returns false without touching Phrases or ControlledValues.
            if (!this.Languages.Unpersist(reader, persistID)
                || !this.Countries.Unpersist(reader, persistID)
                || !this.USStates.Unpersist(reader, persistID)
                || !this.Aliases.Unpersist(reader, persistID)
                || !phrases.Unpersist(reader, persistID)
                || !controlledValues.Unpersist(reader, persistID))
                return false;
            // Assigned only after all six reads succeed.
            this.Phrases = phrases;
            this.ControlledValues = controlledValues;
            return true;
        }
    }
}
