/*
 * Binds a two-segment control, CV and CT, to the term list's type flags in the options: the
 * handler is added on load and removed on unload, Localize labels the segments, ModelToView shows
 * each flag, and a click toggles the flag of its segment.
 */
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class TermListTypeVM : VM
    {
        public IMultiChoiceVM type;

        const int idxCV = 0;
        const int idxCT = (idxCV + 1);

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
        private void TypeSelect_SelectionChanged()
        {
            // Any index other than idxCT, even one outside the two segments, toggles the CV flag;
            // a flag that is off is turned on and one that is on is turned off.
            int flag = type.SelectedIndex == idxCT ? Options.TermListTypeFlag_CT : Options.TermListTypeFlag_CV;
            App.CUR.Options.SetTermListTypeFlag((App.CUR.Options.TermListTypeFlags & flag) == 0, flag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Localize()
        {
            // The label order must match idxCV and idxCT.
            type.Labels = new string[] { Phrases.Lookup("CV"), Phrases.Lookup("CT") };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ModelToView()
        {
            type.SetState(idxCV, (App.CUR.Options.TermListTypeFlags & Options.TermListTypeFlag_CV) != 0);
            type.SetState(idxCT, (App.CUR.Options.TermListTypeFlags & Options.TermListTypeFlag_CT) != 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TermListTypeVM()
        {
        }
    }
}
