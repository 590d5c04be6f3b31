using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// View-model for choosing asset types in sale lists.
    /// </summary>
    public class SaleListAssetTypeVM : VM
    {
        public IMultiChoiceVM type;

        /// <summary>
        /// Indexes run 0 to 3 in this order and must match the control's item order: creative
        /// image, editorial image, creative video, then the combined last choice.
        /// </summary>
        const int idxCreativeImage = 0;
        const int idxEditorialImage = (idxCreativeImage + 1);
        const int idxCreativeVideo = (idxEditorialImage + 1);
        const int idxCreaIlluOrEdiVid = (idxCreativeVideo + 1);

        /// <summary>
        /// Load and unload pair up; whatever load attaches, unload should detach.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnUnload()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Localize()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TypeSelect_SelectionChanged()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ModelToView()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SaleListAssetTypeVM()
        {
        }
    }
}
