using System.Collections.Generic;
using System.IO;
#if __MOBILE__
using Android.Widget;
using Android.Content.Res;
#endif

namespace EldaTro.Shared
{
    public class StatsOption : PersistableObject
    {
        public StatsOptionType type { set; get; }

        public string name { set; get; }

        public Dictionary<ChartID, ChartOptions> charts { set; get; }

        /// <summary>
        /// Counts the presets CreateDefaults has named, so each new one gets the next number.
        /// </summary>
        private static int PresetsIncrementor;

        public StatsOption() : base() { }

        public StatsOption(string name) : base()
        {
            this.name = name;
            this.charts = new Dictionary<ChartID, ChartOptions>();
        }

        /// <summary>
        /// Names the preset with the next preset number and starts it with its default charts:
        /// royalty by month, by site and by asset type shown, by country in the wide view.
        /// </summary>
        public void CreateDefaults(bool forWideView = false)
        {
            this.name = "Presets " + PresetsIncrementor.ToString();
            PresetsIncrementor++;
            this.charts = new Dictionary<ChartID, ChartOptions>();

            this.charts.Add(ChartID.range, new ChartOptions(true, ChartMetricID.royaltyMonth, new List<ChartMetricID> { ChartMetricID.roy }, ChartMetricID.none, ChartMetricID.royaltyMonth, ChartSortDirection.down, 0));
            this.charts.Add(ChartID.pie1, new ChartOptions(true, ChartMetricID.site, new List<ChartMetricID> { ChartMetricID.roy }, ChartMetricID.none, ChartMetricID.roy, ChartSortDirection.down, 6));
            this.charts.Add(ChartID.pie2, new ChartOptions(true, ChartMetricID.assetType, new List<ChartMetricID> { ChartMetricID.roy }, ChartMetricID.none, ChartMetricID.roy, ChartSortDirection.down, 6));
            this.charts.Add(ChartID.geo, new ChartOptions(forWideView, ChartMetricID.country, new List<ChartMetricID> { ChartMetricID.roy }, ChartMetricID.none, ChartMetricID.roy, ChartSortDirection.down, 20));
        }

        protected override void PersistData(BinaryWriter writer)
        {
            writer.Write((int)this.type);
            writer.Write(this.name != null ? this.name : "");

            if (this.charts == null)
                this.charts = new Dictionary<ChartID, ChartOptions>(); // failsafe

            var keys = new List<ChartID>(this.charts.Keys);
            writer.Write(keys.Count);
            foreach (var key in keys)
            {
                writer.Write((int)key);
                var options = this.charts[key];
                options.Persist(writer);
            }
        }

        protected override bool UnpersistData(BinaryReader reader, int persistID)
        {
            this.type = (StatsOptionType)reader.ReadInt32();
            this.name = reader.ReadString();

            int count = reader.ReadInt32();
            this.charts = new Dictionary<ChartID, ChartOptions>();
            for (int ii = 0; ii < count; ++ii)
            {
                var key = (ChartID)reader.ReadInt32();
                var options = new ChartOptions();
                if (!options.Unpersist(reader, persistID))
                    return false;
                this.charts[key] = options;
            }
            return true;
        }
    }
}
