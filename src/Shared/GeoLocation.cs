/*
 * Holds one latitude and longitude pair as decimals. It is saved as a PersistableObject record of
 * two 16-byte decimals, with latitude first.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;

namespace EldaTro.Shared
{
	 public class GeoLocation : PersistableObject
    {
        public decimal Latitude;
        public decimal Longitude;

        [MethodImpl (MethodImplOptions.NoInlining)] 
	public GeoLocation () { }

        [MethodImpl (MethodImplOptions.NoInlining)] 
	public GeoLocation (decimal latitude, decimal longitude) { Latitude = latitude; Longitude = longitude; }
		
		[MethodImpl (MethodImplOptions.NoInlining)] 
	protected override void PersistData (BinaryWriter writer) { writer.Write(Latitude); writer.Write(Longitude); }

		/// <summary>
		/// Reads the pair in PersistData's order.
		/// </summary>
		protected override bool UnpersistData (BinaryReader reader, int persistID)
		{
			Latitude = reader.ReadDecimal();
			Longitude = reader.ReadDecimal();
			// It always reports success, because every record version has the same two-field
			// layout.
			return true;
		}
    }
}
