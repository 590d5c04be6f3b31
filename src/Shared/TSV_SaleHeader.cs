using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared {
    public class TSV_SaleHeader {
        public readonly string Line;
        protected Dictionary<string, int> FieldNames;

        public StatementType Type { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TSV_SaleHeader( string line) {
            Line = line;
            // The whole line is lowercased before splitting, and each name is trimmed of quotes
            // only. Duplicate column names throw.
            FieldNames = Line.ToLower().Split('\t').Select((s, i) => (s, i)).ToDictionary(t => t.Item1.Trim('"'), t => t.Item2);
            // A Connect statement (the agency's API licensing) names its Connect columns in the
            // header; any other header is a regular statement's.
            Type = FieldNames.Keys.Any(name => name.Contains("connect")) ? StatementType.Connect : Statement.DefaultType;
        }

        /// <summary>
        /// The column of a field name, matched without regard to case; -1 where the header lacks it.
        /// </summary>
        public int IndexOf(string fieldName) {
            return FieldNames.TryGetValue(fieldName.ToLower(), out int index) ? index : -1;
        }


    }
}
