/*
 * Records one logged action: its type, sequence number, start and end times, action and result
 * text, file size and batch name. The string properties are formatted views of those values.
 */
using System;

namespace EldaTro.Shared
{
    public class HistoryItem
    {
        public HistoryItemType Type { set; get; }
        public int SequenceNr { set; get; }
        /// <summary>
        /// Read-only alias of SequenceNr.
        /// </summary>
        public int Sequence => SequenceNr;
        public DateTime StartedAt { set; get; }
        public DateTime EndedAt { set; get; }
        public string Action { set; get; }
        public string Result { set; get; }
        public long FileSize { set; get; }
        public string BatchName { set; get; }

        public HistoryItem(HistoryItemType type)
        {
            this.Type = type;
        }

        /// <summary>
        /// No HistoryItemType is highlighted at present. Any new type that should stand out must be
        /// added here.
        /// </summary>
        public bool IsHighlighted => false;
        /// <summary>
        /// Recomputed on each read. While EndedAt is still default(DateTime) and StartedAt is set,
        /// the result is negative.
        /// </summary>
        public TimeSpan Duration => this.EndedAt - this.StartedAt;
        public string DurationStr => this.Duration.FormattedRuntime();
        public string StartedAtStr => this.StartedAt.FormattedRelativeToNow();
        public string EndedAtStr => this.EndedAt.FormattedRelativeToNow();
        public string FileSizeStr => this.FileSize.FormattedFileSize();
    }
}
