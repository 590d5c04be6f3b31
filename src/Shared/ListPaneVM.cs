/*
 * Three segmented selectors bound to Admin: one picks the asset list type, and the other two
 * change the asset and batch status filters. Each maps fixed segment indices to model values in
 * its SelectionChanged handler and maps them back in ModelToView, and it listens only while
 * loaded. Localize captions the segments by the same indices. The static Passes methods map one
 * asset or batch status to an Options flag and test that flag against a flags mask.
 */
using System.Runtime.CompilerServices;
using AppKit;
using static EldaTro.AppDelegate;

namespace EldaTro.Shared
{
    public class AssetListTypeVM : VM
    {
        public IMultiChoiceVM type;

        /// <summary>
        /// Segment positions shared by Localize, the handler and ModelToView.
        /// </summary>
        const int idxCreativeImage = 0;
        const int idxEditorialImage = 1;
        const int idxCreativeVideo = 2;
        const int idxCreaIlluOrEdiVid = 3;

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnLoad()
        {
            type.SelectionChanged += TypeSelect_SelectionChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnUnload()
        {
            type.SelectionChanged -= TypeSelect_SelectionChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void Localize()
        {
            type.SetItemText(idxCreativeImage, Loc.GetString("Creative Images"));
            type.SetItemText(idxEditorialImage, Loc.GetString("Editorial Images"));
            type.SetItemText(idxCreativeVideo, Loc.GetString("Creative Videos"));
            type.SetItemText(idxCreaIlluOrEdiVid, Loc.GetString("Creative Illustrations\nand Editorial Videos"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void TypeSelect_SelectionChanged()
        {
            int idx = type.SelectedIndex;
            // An index outside 0–3, such as -1 for no selection, leaves AssetListType unchanged.
            switch (idx)
            {
                case idxCreativeImage:
                    Admin.AssetListType = AssetListType.CreativeImage;
                    break;
                case idxEditorialImage:
                    Admin.AssetListType = AssetListType.EditorialImage;
                    break;
                case idxCreativeVideo:
                    Admin.AssetListType = AssetListType.CreativeVideo;
                    break;
                case idxCreaIlluOrEdiVid:
                    Admin.AssetListType = AssetListType.CreaIlluOrEdiVid;
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void ModelToView()
        {
            // A list type with no segment leaves the current selection as it is.
            switch (Admin.AssetListType)
            {
                case AssetListType.CreativeImage:
                    type.SelectedIndex = idxCreativeImage;
                    break;
                case AssetListType.EditorialImage:
                    type.SelectedIndex = idxEditorialImage;
                    break;
                case AssetListType.CreativeVideo:
                    type.SelectedIndex = idxCreativeVideo;
                    break;
                case AssetListType.CreaIlluOrEdiVid:
                    type.SelectedIndex = idxCreaIlluOrEdiVid;
                    break;
            }
        }
    }

    public class AssetListStatusVM : VM
    {
        public IMultiChoiceVM status;

        /// <summary>
        /// These positions also act as bit positions: ModelToView turns segment idx on when bit 1
        /// &lt;&lt; idx of AssetListFilters is set.
        /// </summary>
        const int idxToEdit = 0;
        const int idxToUpload = 1;
        const int idxWaiting = 2;
        const int idxActive = 3;
        const int idxInactive = 4;

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnLoad()
        {
            status.SelectionChanged += StatusSelect_SelectionChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnUnload()
        {
            status.SelectionChanged -= StatusSelect_SelectionChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void StatusSelect_SelectionChanged()
        {
            int idx = status.SelectedIndex;
            switch (idx)
            {
                case idxToEdit:
                    // The filter is replaced by the result of XOr with the segment's flags and
                    // KEY_Any. The Pending segment passes Inactive and Waiting together.
                    Admin.AssetListFilters = Admin.AssetListFilters.XOr(AssetListFilter.ToEdit, KEY_Any);
                    break;
                case idxToUpload:
                    Admin.AssetListFilters = Admin.AssetListFilters.XOr(AssetListFilter.ToUpload, KEY_Any);
                    break;
                case idxWaiting:
                    Admin.AssetListFilters = Admin.AssetListFilters.XOr(AssetListFilter.Inactive | AssetListFilter.Waiting, KEY_Any);
                    break;
                case idxActive:
                    Admin.AssetListFilters = Admin.AssetListFilters.XOr(AssetListFilter.Active, KEY_Any);
                    break;
                case idxInactive:
                    Admin.AssetListFilters = Admin.AssetListFilters.XOr(AssetListFilter.Inactive, KEY_Any);
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void Localize()
        {
            status.SetItemText(idxToEdit, Loc.GetString("To Edit"));
            status.SetItemText(idxToUpload, Loc.GetString("To Upload"));
            status.SetItemText(idxWaiting, Loc.GetString("Pending"));
            status.SetItemText(idxActive, Loc.GetString("Active"));
            status.SetItemText(idxInactive, Loc.GetString("Inactive"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void ModelToView()
        {
            // The selected segment is the first match in the order To Edit, To Upload, Pending,
            // Active, Inactive. The Pending and Active tests use flags masked by
            // MetaData.Permission.Statuses. If nothing matches, the selection is left unchanged.
            if (Admin.AssetListFilters.IsFlagSet(AssetListFilter.ToEdit))
                status.SelectedIndex = idxToEdit;
            else if (Admin.AssetListFilters.IsFlagSet(AssetListFilter.ToUpload))
                status.SelectedIndex = idxToUpload;
            else if (Admin.AssetListFilters.IsFlagSet((AssetListFilter.Inactive | AssetListFilter.Waiting) & MetaData.Permission.Statuses))
                status.SelectedIndex = idxWaiting;
            else if (Admin.AssetListFilters.AreFlagsSet(AssetListFilter.Active & MetaData.Permission.Statuses))
                status.SelectedIndex = idxActive;
            else if (Admin.AssetListFilters.IsFlagSet(AssetListFilter.Inactive))
                status.SelectedIndex = idxInactive;
            // Each segment shows its own flag, in the flags' bit order.
            for (int idx = idxToEdit; idx <= idxInactive; idx++)
                status.SetState(idx, ((int)Admin.AssetListFilters & (1 << idx)) != 0);
        }

        /// <summary>
        /// Whether an asset of this status shows while the list's status flags are these.
        /// </summary>
        public static bool Passes(AssetStatus assetStatus, int flags)
        {
            // Upload, submit and resubmit stages, queued or not, map to the ToUpload flag,
            // Submitted maps to Waiting, and any status not listed maps to ToEdit.
            int flag = assetStatus switch
            {
                AssetStatus.ToUpload or AssetStatus.ToUploadRelease or AssetStatus.QueuedForUpload or AssetStatus.QueuedForReleaseUpload or AssetStatus.ToSubmit
                    or AssetStatus.QueuedForSubmit or AssetStatus.Revised or AssetStatus.ToResubmit or AssetStatus.QueuedForResubmit => Options.AssetListStatusFlag_ToUpload,
                AssetStatus.Submitted => Options.AssetListStatusFlag_Waiting,
                AssetStatus.Active => Options.AssetListStatusFlag_Active,
                AssetStatus.Rejected or AssetStatus.Deactivated or AssetStatus.Deleted => Options.AssetListStatusFlag_Inactive,
                _ => Options.AssetListStatusFlag_ToEdit,
            };
            // Example: an Active asset tested against flags holding only the ToUpload flag gives
            // false.
            return (flags & flag) != 0;
        }
    }

    public class BatchListStatusVM : VM
    {
        public IMultiChoiceVM status;

        /// <summary>
        /// Segment positions shared by the handler, Localize and ModelToView.
        /// </summary>
        const int idxActive = 0;
        const int idxRevise = 1;
        const int idxClosed = 2;

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnLoad()
        {
            status.SelectionChanged += StatusSelect_SelectionChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnUnload()
        {
            status.SelectionChanged -= StatusSelect_SelectionChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void StatusSelect_SelectionChanged()
        {
            int idx = status.SelectedIndex;
            switch (idx)
            {
                case idxActive:
                    // The Active segment stands for the Open filter.
                    Admin.BatchListFilters = Admin.BatchListFilters.XOr(BatchListFilter.Open, KEY_Any);
                    break;
                case idxRevise:
                    Admin.BatchListFilters = Admin.BatchListFilters.XOr(BatchListFilter.ToRevise, KEY_Any);
                    break;
                case idxClosed:
                    Admin.BatchListFilters = Admin.BatchListFilters.XOr(BatchListFilter.Closed, KEY_Any);
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void Localize()
        {
            status.SetItemText(idxActive, Loc.GetString("Active"));
            status.SetItemText(idxRevise, Loc.GetString("To Revise"));
            status.SetItemText(idxClosed, Loc.GetString("Closed"));
        }

        /// <summary>
        /// ToRevise is tested before Closed and Open, so a filter that has ToRevise together with
        /// another flag shows as To Revise.
        /// </summary>
        /// <summary>
        /// Whether a batch of this status shows while the list's status flags are these.
        /// </summary>
        public static bool Passes(BatchStatus batchStatus, int flags)
        {
            // The four named statuses map to their own flags, and every other batch status maps to
            // NeedsRevision.
            int flag = batchStatus switch
            {
                BatchStatus.ToEdit => Options.BatchListStatusFlag_ToEdit,
                BatchStatus.ToUpload => Options.BatchListStatusFlag_ToUpload,
                BatchStatus.Pending => Options.BatchListStatusFlag_Pending,
                BatchStatus.Closed => Options.BatchListStatusFlag_Closed,
                _ => Options.BatchListStatusFlag_NeedsRevision,
            };
            // Example: a Closed batch passes only when the flags include the Closed flag.
            return (flags & flag) != 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void ModelToView()
        {
            if (Admin.BatchListFilters.IsFlagSet(BatchListFilter.ToRevise))
                status.SelectedIndex = idxRevise;
            else if (Admin.BatchListFilters.IsFlagSet(BatchListFilter.Closed))
                status.SelectedIndex = idxClosed;
            else if (Admin.BatchListFilters.IsFlagSet(BatchListFilter.Open))
                status.SelectedIndex = idxActive;
            // Each segment shows whether its statuses are shown.
            status.SetState(idxActive, Admin.BatchListFilters.IsFlagSet(BatchListFilter.Open));
            status.SetState(idxRevise, Admin.BatchListFilters.IsFlagSet(BatchListFilter.ToRevise));
            status.SetState(idxClosed, Admin.BatchListFilters.IsFlagSet(BatchListFilter.Closed));
        }
    }
}
