/*
 * Builds the key that FastSort orders releases by. The key is a prefix taken from the highlight
 * and selection state, plus dir times a value chosen by sortProperty. A dir of -1 reverses the
 * column order. A property name not in the switch gives 0, so only the prefix orders the rows. The
 * UseCount column uses LiveUseCount, which scans every asset each time a key is computed.
 */
using System;
using Foundation;
using AppKit;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    // We use inner optimized classes for sort *and* for filtering for higher efficiency (no interface virtual)
    public partial class ReleaseSort : FastSort<Release>
    {
        protected ISelectionHandler<Release> SelectionHandler;

        /// <summary>
        /// Type keys Model as 1 and any other type as 0. Enhanced keys Yes as 1 and both No and
        /// Undefined as 0. An unset UpdatedAt keys as -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReleaseSort(int dir, string sortProperty, ISelectionHandler<Release> selectionHandler = null) :
            base(r => (r.IsHighlighted ? 0 : 1000000) * (selectionHandler?.Selected(r) == true ? 1 : 100000) + dir * (sortProperty switch
            {
                nameof(Release.ID) => r.ID.AsNumber(),
                nameof(Release.Name) => TextSort(r.Name),
                nameof(Release.Type) => r.Type == ReleaseType.Model ? 1 : 0,
                nameof(Release.UseCount) => r.LiveUseCount,
                nameof(Release.Gender) => (int)r.Gender,
                nameof(Release.Enhanced) => r.Enhanced == ReleaseEnhanced.Yes ? 1 : 0,
                nameof(Release.AddedAt) => r.AddedAt.ToBinary().AsNumber(),
                nameof(Release.UpdatedAt) => r.UpdatedAt?.ToBinary().AsNumber() ?? -1,
                nameof(Release.BirthDate) => Misc.DateTimeToInt32(r.BirthDate),
                nameof(Release.ShootDate) => Misc.DateTimeToInt32(r.ShootDate),
                _ => 0
            }))
        {
            SelectionHandler = selectionHandler;
        }
    }
}
