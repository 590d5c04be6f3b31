/*
 * Holds the settings of one chart: whether it is shown, the x metric, a list of y metrics, a z
 * metric, the sort metric and direction, and an item limit. PersistData writes them as a bool
 * followed by ints, with the y list written as a count and then one int per entry. UnpersistData
 * reads them back in exactly that order, so the two methods must change together. The
 * parameterless constructor leaves yMetricIDs null; it is meant for readers that create the object
 * and then call Unpersist.
 */
using System.Collections.Generic;
using System.IO;

namespace EldaTro.Shared
{
    public class ChartOptions : PersistableObject
    {
        public bool show { set; get; }

        public ChartMetricID xMetricID { set; get; }

        public List<ChartMetricID> yMetricIDs { set; get; }

        public ChartMetricID zMetricID { set; get; }

        public ChartMetricID sortMetricID { set; get; }

        public ChartSortDirection sortDirection { set; get; }

        public int maxItems { set; get; }

        public ChartOptions()
        {
        }

        public ChartOptions(bool show, ChartMetricID xMetricID, List<ChartMetricID> yMetricIDs, ChartMetricID zMetricID, ChartMetricID sortMetricID, ChartSortDirection sortDirection, int maxItems) : base()
        {
            this.show = show;
            this.xMetricID = xMetricID;
            this.yMetricIDs = yMetricIDs;
            this.zMetricID = zMetricID;
            this.sortMetricID = sortMetricID;
            this.sortDirection = sortDirection;
            this.maxItems = maxItems;
        }

        protected override void PersistData(BinaryWriter writer)
        {
            writer.Write(this.show);
            writer.Write((int)this.xMetricID);
            // A null yMetricIDs throws NullReferenceException here, and only the seven-argument
            // constructor or UnpersistData sets it.
            writer.Write(this.yMetricIDs.Count);
            foreach (var yAxis in this.yMetricIDs)
                writer.Write((int)yAxis);
            writer.Write((int)this.zMetricID);
            writer.Write((int)this.sortMetricID);
            writer.Write((int)this.sortDirection);
            writer.Write(this.maxItems);
        }

        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            this.show = reader.ReadBoolean();
            // Each stored int is cast to the enum without a range check, so any int read back
            // becomes a ChartMetricID or ChartSortDirection value.
            this.xMetricID = (ChartMetricID)reader.ReadInt32();
            int count = reader.ReadInt32();
            this.yMetricIDs = new List<ChartMetricID>(count);
            for (int ii = 0; ii < count; ++ii)
                this.yMetricIDs.Add((ChartMetricID)reader.ReadInt32());
            this.zMetricID = (ChartMetricID)reader.ReadInt32();
            this.sortMetricID = (ChartMetricID)reader.ReadInt32();
            this.sortDirection = (ChartSortDirection)reader.ReadInt32();
            this.maxItems = reader.ReadInt32();
            return true;
        }
    }
}
