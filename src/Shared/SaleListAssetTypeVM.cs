/*
 * Binds a four-segment multi-choice control to the sale list's asset-type flags in the options.
 * OnLoad and OnUnload add and remove the click handler, Localize labels the segments, ModelToView
 * shows each segment's flags, and a click toggles the flags of its segment. FlagOf maps a segment
 * to its flags, the last segment standing for two at once, and Passes tests an asset type against
 * a flag set.
 */
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class SaleListAssetTypeVM : VM
    {
        public IMultiChoiceVM type;

        /// <summary>
        /// The segment indexes run 0 to 3 in label order; FlagOf, ModelToView and the click handler
        /// all rely on them.
        /// </summary>
        const int idxCreativeImage = 0;
        const int idxEditorialImage = (idxCreativeImage + 1);
        const int idxCreativeVideo = (idxEditorialImage + 1);
        const int idxCreaIlluOrEdiVid = (idxCreativeVideo + 1);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad()
        {
            type.SelectionChanged += TypeSelect_SelectionChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnUnload()
        {
            type.SelectionChanged -= TypeSelect_SelectionChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Localize()
        {
            // The labels must keep the order of the index constants, or a segment would show a
            // label for flags it does not toggle.
            type.Labels = new string[] { Phrases.Lookup("CreativeImages"), Phrases.Lookup("EditorialImages"), Phrases.Lookup("CreativeVideos"), Phrases.Lookup("CreaIlluOrEdiVid") };
        }

        /// <summary>
        /// The segment the user clicked turns its asset types' flags on or off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TypeSelect_SelectionChanged()
        {
            int idx = type.SelectedIndex;
            // An index outside the four segments changes nothing. The flags are turned on only
            // when none of the segment's bits is set: for the last segment, with just one of its
            // two bits on, a click clears both.
            if (idx >= idxCreativeImage && idx <= idxCreaIlluOrEdiVid)
                App.CUR.Options.SetSaleListAssetTypeFlag((App.CUR.Options.SaleListAssetTypeFlags & FlagOf(idx)) == 0, FlagOf(idx));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ModelToView()
        {
            for (int idx = idxCreativeImage; idx <= idxCreaIlluOrEdiVid; idx++)
                type.SetState(idx, (App.CUR.Options.SaleListAssetTypeFlags & FlagOf(idx)) != 0);
        }

        /// <summary>
        /// The option flags of a segment; the last covers creative illustrations and editorial videos.
        /// </summary>
        static int FlagOf(int idx) => idx switch
        {
            idxCreativeImage => Options.SaleListAssetTypeFlag_CreativeImage,
            idxEditorialImage => Options.SaleListAssetTypeFlag_EditorialImage,
            idxCreativeVideo => Options.SaleListAssetTypeFlag_CreativeVideo,
            _ => Options.SaleListAssetTypeFlag_CreativeIllustration | Options.SaleListAssetTypeFlag_EditorialVideo,
        };

        /// <summary>
        /// Whether a sale of this asset type shows while the segments hold these flags.
        /// </summary>
        public static bool Passes(AssetType assetType, int flags)
        {
            // Any asset type not listed maps to all bits, so it passes whenever any flag is set:
            // with flags 0 it fails, with only the creative-image flag it passes.
            int flag = assetType switch
            {
                AssetType.CreativeStill => Options.SaleListAssetTypeFlag_CreativeImage,
                AssetType.EditorialStill => Options.SaleListAssetTypeFlag_EditorialImage,
                AssetType.CreativeVideo => Options.SaleListAssetTypeFlag_CreativeVideo,
                AssetType.CreativeIllustration => Options.SaleListAssetTypeFlag_CreativeIllustration,
                AssetType.EditorialVideo => Options.SaleListAssetTypeFlag_EditorialVideo,
                _ => ~0,
            };
            return (flags & flag) != 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SaleListAssetTypeVM()
        {
        }
    }
}
