/*
 * Holds one entry of a Countries table: its position there as Index, its IsoCode, ESPCode and
 * GettyCode, and its Name. The constructor takes the codes in iso, esp, getty order.
 */
namespace EldaTro.Shared
{
    public class Country
    {
        public int Index;
        public string ESPCode;
        public string GettyCode;
        public string IsoCode;
        public string Name;

        public Country(int index, string isoCode, string espCode, string gettyCode, string name)
        {
            this.Index = index;
            this.IsoCode = isoCode;
            this.ESPCode = espCode;
            this.GettyCode = gettyCode;
            this.Name = name;
        }

        /// <summary>The country as the program shows it: its name's resource.</summary>
        public override string ToString() => Rsc.GetString(this.RscID);
    }
}
