using System;

#if __MOBILE__
using Android.Widget;
using Android.Content.Res;
#endif

namespace EldaTro.Shared
{
    public abstract class ColumnBase
    {
        public string Property { get; protected set; }

        public bool AllowSort { get; protected set; }

        public ColumnType Type { get; protected set; }

        public ColumnGridAlign TextAlign { get; protected set; }

        public ColumnTotalsType TotalsType { get; protected set; }

        public int DefaultWidth { get; protected set; } // portion out of 1000
        public int CompactWidthTresshold { get; protected set; } // percent of table width
        protected int CaptionKey;
        public string Caption => "";
        protected int NameWithShortInfoKey;
        public string NameWithShortInfo => "";
        public bool NeedsEditMode => false; // no ColumnType in this model is edited in place
        public bool CanBeRemoved => false;
        /// <summary>
        /// The column of the grid column table with the given ID, or null.
        /// </summary>
        public static ColumnBase GetColumnByID(ColumnID id)
        {
            return Env.ColumnDefs.Defs.TryGetValue(id, out ColumnBase column) ? column : null;
        }

        /// <summary>
        /// Fetches the value of this data attribute in the object passed.
        /// The object is passed as an object by the caller, but at runtime it has to be of the
        ///   type that this class was constructed for, otherwise an InvalidCastException will be thrown
        /// </summary>
        public abstract object GetValue(object instance);
        public ColumnBase(string propertyName, int captionKey, int nameWithShortInfoKey, ColumnType type, ColumnGridAlign textAlign, ColumnTotalsType totalsType, int defaultWidth, bool allowSort = true)
        {
            this.Property = propertyName;
            this.CaptionKey = captionKey;
            this.NameWithShortInfoKey = nameWithShortInfoKey;
            this.Type = type;
            this.TextAlign = textAlign;
            this.TotalsType = totalsType;
            this.DefaultWidth = defaultWidth;
            this.AllowSort = allowSort;
        }
    }
}
