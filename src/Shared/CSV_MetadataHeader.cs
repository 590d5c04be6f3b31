/*
 * Reads a metadata export's header line, mapping each tab-separated column name, lower-cased and
 * stripped of blanks and quotes, to its index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace EldaTro.Shared {
    public partial class CSV_MetadataHeader {
        public readonly string Line;
        protected Dictionary<string, int> FieldNames;

        public bool SeparatorIsSemicolon { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSV_MetadataHeader(string line) {
            Line = line;
            FieldNames = Line.Split('\t').Select((s, i) => (s, i)).ToDictionary(t => t.Item1.ToLower().Trim(' ', '"'), t => t.Item2);
            // Lines starting with FileName count as tab-separated. Any other line is searched from
            // its last _V_R_ for a quoted value followed by a run of empty quoted fields, and it
            // must contain _V_R_ or Substring throws.
            SeparatorIsSemicolon = Line.StartsWith("FileName") ? false : new Regex(";\"[^\"]+?\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";").IsMatch(Line.Substring(Line.LastIndexOf("_V_R_"))); // this is sort of a heuristic
        }
    }
}
