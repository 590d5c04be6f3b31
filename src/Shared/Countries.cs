/*
 * Keeps an ordered table of Country entries plus four lookup dictionaries, keyed by IsoCode,
 * ESPCode, GettyCode and Name. Add gives each entry its list position as Index and registers it
 * under every non-null code. When a code is already taken, that dictionary keeps the earlier
 * entry. Persisting writes only the count and each entry's Index, so reading back relies on the
 * same table having already been rebuilt in the same order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EldaTro.Shared
{
    public class Countries : PersistableObject
    {
        private List<Country> _List;

        private Dictionary<string, Country> _IndexedByIsoCode;
        private Dictionary<string, Country> _IndexedByESPCode;
        private Dictionary<string, Country> _IndexedByGettyCode;
        private Dictionary<string, Country> _IndexedByName;

        public List<Country> List { get => this._List; protected set => this._List = value; }
        public Dictionary<string, Country> IndexedByIsoCode { get => this._IndexedByIsoCode; protected set => this._IndexedByIsoCode = value; }
        public Dictionary<string, Country> IndexedByESPCode { get => this._IndexedByESPCode; protected set => this._IndexedByESPCode = value; }
        public Dictionary<string, Country> IndexedByGettyCode { get => this._IndexedByGettyCode; protected set => this._IndexedByGettyCode = value; }
        public Dictionary<string, Country> IndexedByName { get => this._IndexedByName; protected set => this._IndexedByName = value; }



        /// <summary>
        /// Set by the owner after filling. It sits outside the list and the dictionaries, so Count,
        /// the indexer, SortedCountries and persisting never include it.
        /// </summary>
        public Country NoCountry;
        private List<Country> _SortedCountries;
        public List<Country> SortedCountries
        {
            get
            {
                // Sorted by Name on first read and then cached, so entries added after that first
                // read never appear in it.
                if (this._SortedCountries == null)
                    this._SortedCountries = this.List.OrderBy(x => x.Name).ToList();
                return this._SortedCountries;
            }
        }

        public int Count => this._List.Count();

        public Country this[int index] => this._List[index];

        public Countries()
        {
            this.List = new List<Country>();
            this.IndexedByIsoCode = new Dictionary<string, Country>();
            this.IndexedByESPCode = new Dictionary<string, Country>();
            this.IndexedByGettyCode = new Dictionary<string, Country>();
            this.IndexedByName = new Dictionary<string, Country>();
        }

        public void Add(string isoCode, string espCode, string name, string gettyCode = null)
        {
            // Index is the list position before the add, so entries are numbered 0, 1, 2… in the
            // order Add is called.
            var c = new Country(this.List.Count, isoCode, espCode, gettyCode, name);
            this.List.Add(c);
            // Null codes are skipped, and a code already present keeps pointing to the first entry
            // that used it. For example, a second entry with ESP code "X" leaves
            // IndexedByESPCode["X"] on the first one; the second is still in List and in the other
            // dictionaries.
            if (isoCode != null && !this.IndexedByIsoCode.ContainsKey(isoCode))
                this.IndexedByIsoCode.Add(isoCode, c);
            if (espCode != null && !this.IndexedByESPCode.ContainsKey(espCode))
                this.IndexedByESPCode.Add(espCode, c);
            if (gettyCode != null && !this.IndexedByGettyCode.ContainsKey(gettyCode))
                this.IndexedByGettyCode.Add(gettyCode, c);
            if (name != null && !this.IndexedByName.ContainsKey(name))
                this.IndexedByName.Add(name, c);
        }

        protected override void PersistData(BinaryWriter writer)
        {
            // For entries made by Add, Index equals the list position, so a three-entry table
            // writes 3, then 0, 1, 2.
            writer.Write(this.Count);
            foreach (var country in this.List)
            {
                this.WriteRefToCountry(writer, country);
            }
        }

        public void WriteRefToCountry(BinaryWriter writer, Country country)
        {
            writer.Write(country.Index);
        }

        /// <summary>
        /// Reads what PersistData wrote into a table already rebuilt in the same order: each
        /// stored position must name an entry of this table at that same position, so a table
        /// saved with entries this one lacks fails the read. Entries added since are kept.
        /// </summary>
        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            return reader.ReadTablePositions(this.Count);
        }
    }
}
