/*
 * Holds one sale record of a 2.x-format asset and restores it from a binary stream after the base
 * V2Asset fields.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared {
    public class V2AssetDate : V2Asset {
        /// <summary>
        /// One sale of the asset, as the 2.x statements gave it.
        /// </summary>
        public string vNumber;
        public string invoiceID;
        public DateTime salesDate;
        public DateTime invoiceDate;
        public DateTime royaltyMonth;
        public string agent;
        public string assetNumber;
        public string rightsUsage;
        public string rightsTerritory;
        public bool failed;
        public bool exclusive;
        public int newAdvancePersistID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnpersistData(BinaryReader reader, int persistID) {
            // Reads in fixed order after the base class: two strings, three dates stored as Int64
            // and rebuilt with DateTime.FromBinary, four strings, two booleans and an int. The
            // order must match the writer's, since moving or dropping one read shifts every later
            // field.
            base.UnpersistData(reader, persistID);
            vNumber = reader.ReadString();
            invoiceID = reader.ReadString();
            salesDate = DateTime.FromBinary(reader.ReadInt64());
            invoiceDate = DateTime.FromBinary(reader.ReadInt64());
            royaltyMonth = DateTime.FromBinary(reader.ReadInt64());
            agent = reader.ReadString();
            assetNumber = reader.ReadString();
            rightsUsage = reader.ReadString();
            rightsTerritory = reader.ReadString();
            failed = reader.ReadBoolean();
            exclusive = reader.ReadBoolean();
            newAdvancePersistID = reader.ReadInt32();
            
        }
    }
}
