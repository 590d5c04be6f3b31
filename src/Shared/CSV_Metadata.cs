/*
 * Parses one data line of an asset metadata export into read-only properties. The constructor
 * splits the line with a regex that respects quoted fields. It then reads eleven columns, from
 * fixed positions or, when the header reports a semicolon-separated file, from the last eleven
 * fields. Last, it shortens the file name and sets a wildcard flag. Every property is fixed once
 * the constructor returns; the ones it does not assign keep their type defaults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace EldaTro.Shared {
    public partial class CSV_Metadata {
        /// <summary>
        /// Lower-case column names of the metadata export; the constructor below locates columns by
        /// position rather than through these names.
        /// </summary>
        private const string _FileName = "file name";
        private const string _CreatedDate = "created date";
        private const string _Description = "description";
        private const string _Country = "country";
        private const string _BriefCode = "brief code";
        private const string _Title = "title";
        private const string _Keywords = "keywords";
        private const string _Personalities = "personalities";
        private const string _PosterTimecode = "poster timecode";
        private const string _Color = "color";
        private const string _Releases = "releases";
        private const string _AlternateId = "alternate id";
        private const string _City = "city";
        private const string _Copyright = "copyright";
        private const string _PreferredLicenseModel = "preferred license model";
        private const string _PreferredLicenseModel2 = "creative image preferred license model";
        private const string _ProvinceState = "province/state";
        private const string _ImageCollection = "image collection";
        private const string _Rank = "rank";
        private const string _CallForImage = "call for image";
        private const string _ProviderName = "provider name";
        private const string _ProviderTitle = "provider title";
        private const string _ContentWarnings = "content warnings";
        private const string _CreditLine = "credit line";
        private const string _ExclusionRoutes = "exclusion routes";
        private const string _ExclusiveCoverage = "exclusive coverage";
        private const string _InclusionRoutes = "inclusion routes";
        private const string _IptcCaptionWriter = "iptc caption writer";
        private const string _Category = "category";
        private const string _SupplementalCategories = "supplemental categories";
        private const string _PaidAssignment = "paid assignment";
        private const string _PaidAssignmentID = "paid assignment id";
        private const string _PublicistApprovalRequired = "publicist approval required";
        private const string _PulledReason = "pulled reason";
        private const string _ReadyForSale = "ready for sale";
        private const string _SiteDestination = "site destination";
        private const string _EditorialSource = "editorial source";
        private const string _SpecialInstructions = "special instructions";
        private const string _ExclusiveToGetty = "exclusive to getty";
        private const string _ParentSource = "parent source";
        private const string _RiskCategory = "risk category";

        /// <summary>
        /// Each match is one field: the start of the line or a semicolon, then either a
        /// double-quoted value in which a doubled quote stands for one quote, or any run of
        /// non-semicolons. The match keeps its leading semicolon and its quotes for the constructor
        /// to strip; a;"b;c";d gives a, ;"b;c" and ;d, so the semicolon inside quotes does not
        /// split.
        /// </summary>
        private static readonly Regex csvSplit = new Regex("(?:^|;)(\"(?:[^\"]+|\"\")*\"|[^;]*)", RegexOptions.Compiled);

        /// <summary>
        /// The header of the same file; its SeparatorIsSemicolon decides how columns are located
        /// below.
        /// </summary>
        protected CSV_MetadataHeader Header;
        /// <summary>
        /// The cleaned fields in line order.
        /// </summary>
        protected List<string> Fields;

        /// <summary>
        /// Base name after the constructor cuts at _C_R_ or _V_R_; the uncut value is kept in
        /// ParentSource.
        /// </summary>
        public string FileName { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string Description { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string Title { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string Keywords { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string BriefCode { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string AlternateId { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string City { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string Copyright { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string PreferredLicenseModel { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string ProvinceState { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string ImageCollection { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Of the properties from Rank to RiskCategory the constructor assigns only ParentSource
        /// and RiskCategory; the others, the nullable flags included, keep null.
        /// </summary>
        public string Rank { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string CallForImage { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string ProviderName { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string ProviderTitle { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string ContentWarnings { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string CreditLine { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string ExclusionRoutes { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool? ExclusiveCoverage { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string InclusionRoutes { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string IptcCaptionWriter { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string Category { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string SupplementalCategories { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string PaidAssignment { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string PaidAssignmentID { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string PublicistApprovalRequired { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string PulledReason { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool? ReadyForSale { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string SiteDestination { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string EditorialSource { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string SpecialInstructions { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool? ExclusiveToGetty { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string ParentSource { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string RiskCategory { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Set to null by the constructor; no lookup fills it.
        /// </summary>
        public Country Country { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool IsWildcard { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The line must split into at least eleven fields in semicolon mode, or twelve otherwise,
        /// or the indexing below throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSV_Metadata(CSV_MetadataHeader header, string line) {
            Header = header;
            // Doubled quotes become single before the trim, so an empty quoted field ;"" turns
            // into ;" and then trims to an empty string; the trim also drops the separator the
            // regex kept.
            Fields = new List<string>(csvSplit.Matches(line).OfType<Match>().Select(m => m.Value.Replace("\"\"", "\"").Trim(' ', ';', '"')));

            // Semicolon mode counts from the end, so extra leading fields are ignored: with 14
            // fields FileName is Fields[3] and ImageCollection Fields[13]. The tab layout uses
            // fixed positions and skips column 4.
            FileName = Header.SeparatorIsSemicolon ? Fields[Fields.Count - 11] : Fields[0];
            Description = Header.SeparatorIsSemicolon ? Fields[Fields.Count - 10] : Fields[1];
            Title = Header.SeparatorIsSemicolon ? Fields[Fields.Count - 9] : Fields[2];
            Keywords = Header.SeparatorIsSemicolon ? Fields[Fields.Count - 8] : Fields[3];
            BriefCode = Header.SeparatorIsSemicolon ? Fields[Fields.Count - 7] : Fields[5];
            AlternateId = Header.SeparatorIsSemicolon ? Fields[Fields.Count - 6] : Fields[6];
            City = Header.SeparatorIsSemicolon ? Fields[Fields.Count - 5] : Fields[7];
            Copyright = Header.SeparatorIsSemicolon ? Fields[Fields.Count - 4] : Fields[8];
            PreferredLicenseModel = Header.SeparatorIsSemicolon ? Fields[Fields.Count - 3] : Fields[9];
            ProvinceState = Header.SeparatorIsSemicolon ? Fields[Fields.Count - 2] : Fields[10];
            ImageCollection = Header.SeparatorIsSemicolon ? Fields[Fields.Count - 1] : Fields[11];

            // Taken before the name is shortened below, so ParentSource keeps the full file name.
            ParentSource = FileName;
            RiskCategory = string.Empty;

            // The base name ends before the first _C_R_, which is tried first even when _V_R_
            // comes earlier: "AB12_C_R_7.jpg" gives "AB12". A name with neither marker is kept
            // whole and written to the debug output with its line.
            var name = FileName;
            var i = name.IndexOf("_C_R_");
            if (i >= 0) {
                name = name.Substring(0, i);
            }
            else {
                i = name.IndexOf("_V_R_");
                if (i >= 0) {
                    name = name.Substring(0, i);
                }
                else {
                    Debug.Print("OBSOLETE? FileName: " + FileName + " | " + line);
                }
            }

            FileName = name;

            Country = null;

            // A space followed by five # marks anywhere in the title makes the row a wildcard, so
            // "Street #####" qualifies.
            IsWildcard = Title.IndexOf(" #####") >= 0;
        }

        /// <summary>
        /// Color, Releases, PosterTimecode and CreatedDate are not assigned by this constructor and
        /// keep 0 or null.
        /// </summary>
        public int Color { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public IEnumerable<Release> Releases { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public string PosterTimecode { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public DateTime? CreatedDate { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
