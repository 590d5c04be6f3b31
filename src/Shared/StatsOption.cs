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

        public StatsOption() : base() { }

        public StatsOption(string name) : base()
        {
            this.name = name;
            this.charts = new Dictionary<ChartID, ChartOptions>();
        }

        public void CreateDefaults(bool forWideView = false)
        {
            this.name = "Presets " + Session.PresetsIncrementor.ToString();
            Session.PresetsIncrementor++;
            this.charts = new Dictionary<ChartID, ChartOptions>();

            this.charts.Add(ChartID.Archive, new ChartOptions(true, ChartMetricID.DateTimeOfOriginal, new List<ChartMetricID> { ChartMetricID.VideosOrPhotos }, ChartMetricID.FOV, ChartMetricID.DateTimeOfOriginal, ChartSortDirection.Descending, 6));
            this.charts.Add(ChartID.Formats, new ChartOptions(true, ChartMetricID.AspectRatio, new List<ChartMetricID> { ChartMetricID.VideosOrPhotos }, ChartMetricID.FOV, ChartMetricID.VideosOrPhotos, ChartSortDirection.Descending, 6));
            this.charts.Add(ChartID.Speeds, new ChartOptions(true, ChartMetricID.Speed, new List<ChartMetricID> { ChartMetricID.VideosOrPhotos }, ChartMetricID.FOV, ChartMetricID.VideosOrPhotos, ChartSortDirection.Descending, 8));
            this.charts.Add(ChartID.Fails, new ChartOptions(forWideView, ChartMetricID.ThumbnailHashDistanceAfterTransfer, new List<ChartMetricID> { ChartMetricID.Count }, ChartMetricID.None, ChartMetricID.ThumbnailHashDistanceAfterTransfer, ChartSortDirection.Descending, 20));
            this.charts.Add(ChartID.Ratios, new ChartOptions(false, ChartMetricID.AspectRatio, new List<ChartMetricID> { ChartMetricID.VideosOrPhotos }, ChartMetricID.FOV, ChartMetricID.VideosOrPhotos, ChartSortDirection.Descending, 6));
            this.charts.Add(ChartID.Filenames, new ChartOptions(false, ChartMetricID.DateTimeOfOriginal, new List<ChartMetricID> { ChartMetricID.VideosOrPhotos }, ChartMetricID.FOV, ChartMetricID.DateTimeOfOriginal, ChartSortDirection.Descending, 6));
            this.charts.Add(ChartID.ShootingModes, new ChartOptions(false, ChartMetricID.DateTimeOfOriginal, new List<ChartMetricID> { ChartMetricID.VideosOrPhotos }, ChartMetricID.FOV, ChartMetricID.DateTimeOfOriginal, ChartSortDirection.Descending, 6));
            this.charts.Add(ChartID.ISOs, new ChartOptions(false, ChartMetricID.DateTimeOfOriginal, new List<ChartMetricID> { ChartMetricID.VideosOrPhotos }, ChartMetricID.FOV, ChartMetricID.DateTimeOfOriginal, ChartSortDirection.Descending, 6));
            this.charts.Add(ChartID.Equipment, new ChartOptions(false, ChartMetricID.DateTimeOfOriginal, new List<ChartMetricID> { ChartMetricID.VideosOrPhotos }, ChartMetricID.FOV, ChartMetricID.DateTimeOfOriginal, ChartSortDirection.Descending, 6));
            this.charts.Add(ChartID.Positions, new ChartOptions(false, ChartMetricID.DateTimeOfOriginal, new List<ChartMetricID> { ChartMetricID.VideosOrPhotos }, ChartMetricID.FOV, ChartMetricID.DateTimeOfOriginal, ChartSortDirection.Descending, 6));
            this.charts.Add(ChartID.Locations, new ChartOptions(false, ChartMetricID.DateTimeOfOriginal, new List<ChartMetricID> { ChartMetricID.VideosOrPhotos }, ChartMetricID.FOV, ChartMetricID.DateTimeOfOriginal, ChartSortDirection.Descending, 6));
            this.charts.Add(ChartID.Timelapses, new ChartOptions(false, ChartMetricID.DateTimeOfOriginal, new List<ChartMetricID> { ChartMetricID.VideosOrPhotos }, ChartMetricID.FOV, ChartMetricID.DateTimeOfOriginal, ChartSortDirection.Descending, 6));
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
