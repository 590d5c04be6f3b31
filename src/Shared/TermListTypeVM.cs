using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// View-model for choosing the term-list type through a multi-choice control.
    /// </summary>
    public class TermListTypeVM : VM
    {
        public IMultiChoiceVM type;

        /// <summary>
        /// Choice indexes follow the control's item order; idxCV is 0 and idxCT is 1.
        /// </summary>
        const int idxCV = 0;
        const int idxCT = (idxCV + 1);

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
        private void TypeSelect_SelectionChanged()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Localize()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ModelToView()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TermListTypeVM()
        {
        }
    }
}
