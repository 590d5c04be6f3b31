using System;
using SkiaSharp;

namespace EldaTro.Shared
{
    /// <summary>
    /// release form
    /// </summary>
    public class ReleaseFormVM : VM
    {
        /// <summary>
        /// Set by ModelToView; the change handlers and Ok_Clicked write into it, so ModelToView
        /// must run before any of them.
        /// </summary>
        protected Release Release;

        public IPanelVM panel;
        public ILabelVM _name;
        public ILabelVM _type;
        public ILabelVM _enhanced;
        public ILabelVM _birthDate;
        public ILabelVM _gender;
        public ILabelVM _ethnicities;
        public ITextBoxVM name;
        public IChoiceVM type;
        public IChoiceVM enhanced;
        public IDateVM birthDate;
        public IChoiceVM gender;
        public IChoiceVM ethnicities;
        public IImageVM previewImage;
        public IFieldStatusVM birthDateStatus;
        public IFieldStatusVM enhancedStatus;
        public IButtonVM enhancedHelp;
        public IButtonVM cancel;
        public IButtonVM ok;

        /// <summary>
        /// Window has completed and can be closed
        /// </summary>
        public event EventHandler Done = () => { };

        /// <summary>
        /// View has been loaded
        /// </summary>
        protected override void OnLoad()
        {
            Localize();
        }

        /// <summary>
        /// View is about to unload
        /// </summary>
        protected override void OnUnload()
        {
        }

        // VM

        /// <summary>
        /// Localize all texts on this VM
        /// </summary>
        public void Localize()
        {
            panel.Title = Loc.Localize("ModelRelease", "Model Release");

            _name.Text = Loc.Localize("Name", "Name");
            _type.Text = Loc.Localize("Type", "Type");
            _enhanced.Text = Loc.Localize("Enhanced", "Enhanced");
            _birthDate.Text = Loc.Localize("BirthDate", "Birth date");
            _gender.Text = Loc.Localize("Gender", "Gender");
            _ethnicities.Text = Loc.Localize("Ethnicities", "Ethnicities");
            birthDateStatus.Text = Loc.Localize("ValidBirthDateRequired", "A valid birth date is required");
            enhancedHelp.Text = Loc.Localize("Help", "Help");
            enhancedStatus.Text = Loc.Localize("FilenameMustContainEnhanced", "Filename must contain the word enhanced");
            cancel.Text = Loc.Localize("Cancel", "Cancel");
            ok.Text = Loc.Localize("OK", "OK");
        }

        /// <summary>
        /// Copy to release
        /// </summary>
        /// <param name="release"></param>
        public void ModelToView(Release release)
        {
            // Only this reference is kept, so edits made by the handlers show up in the caller's
            // Release object.
            Release = release;

            name.Text = release.Name;
            type.SelectedValue = release.Type;
            enhanced.SelectedValue = release.Enhanced;
            birthDate.BirthDate = release.BirthDate;
            gender.SelectedValue = release.Gender;
            ethnicities.SelectedValue = release.Ethnicity;

            SetVisibleStates();
        }

        /// <summary>
        /// Update user interface after setting changes
        /// </summary>
        private void SetVisibleStates()
        {
            DoSilent(() =>
            {
                // A birth date counts as an error here only when it is null; BirthDate_Changed
                // checks ValidDate instead.
                birthDateStatus.RevealError = birthDate.BirthDate == null;
            });
        }

        /// <summary>
        /// User has modified the date
        /// </summary>
        private void BirthDate_Changed()
        {
            BirthDateToModel();

            birthDateStatus.RevealError = !birthDate.ValidDate;
            birthDateStatus.Message = Loc.Localize("ValidBirthDateRequired", "A valid birth date is required");
        }

        /// <summary>
        /// Birth date has changed and should be moved to the data model
        /// </summary>
        private void BirthDateToModel()
        {
            DoSilent(() =>
            {
                // Writes silently so changing the model does not set off further UI events.
                Release.BirthDate = birthDate.BirthDate;
            });
        }

        /// <summary>
        /// Type selector has changed
        /// </summary>
        private void Type_SelectionChanged()
        {
            TypeToModel();

            SetVisibleStates();
        }

        /// <summary>
        /// Type has changed and should be moved to the data model
        /// </summary>
        private void TypeToModel()
        {
            DoSilent(() =>
            {
                Release.Type = (ReleaseType)type.SelectedValue;
            });
        }

        /// <summary>
        /// Enhanced selector has changed
        /// </summary>
        private void Enhanced_SelectionChanged()
        {
            EnhancedToModel();

            SetVisibleStates();
        }

        /// <summary>
        /// Enhanced model property has changed and should be moved to the data model
        /// </summary>
        private void EnhancedToModel()
        {
            DoSilent(() =>
            {
                Release.Enhanced = (ReleaseEnhanced)enhanced.SelectedValue;
            });
        }

        /// <summary>
        /// Help for the type options button has been clicked
        /// </summary>
        private void EnhancedHelp_Clicked()
        {
            Utils.launchLinkInBrowser("http://www.eldatro.example/manual/model-releases/metadata-options.html#enhanced");
        }

        /// <summary>
        /// Accept user changes
        /// </summary>
        private void Ok_Clicked()
        {
            Release.Name = name.Text;
            // A missing type, enhanced flag, gender or ethnicity gets a default before saving, so
            // no saved release is left with one of these unset.
            Release.Enhanced = Release.Enhanced == ReleaseEnhanced.Undefined ? ReleaseEnhanced.No : Release.Enhanced;
            Release.Gender = Release.Gender == ReleaseGender.Undefined ? ReleaseGender.Male : Release.Gender;
            Release.Ethnicity ??= Ethnicity.White;

            // Saves the whole release store, not only this release.
            App.CUR.Releases.Add(Release);
            App.CUR.Releases.PersistIfDirty();

            InfoBox alert = new InfoBox();

            alert.Message = "Release updated/saved:\n" + Release.Name;
            alert.Explanation = Loc.Localize("RetryUploadAfterChanges", "Please retry upload after making any changes to image/video.");

            alert.AddButton("OK");

            alert.RunModal();

            DoEvent(Done);
        }

        public ReleaseFormVM()
        {
            panel = new GenericPanelVM();

            _name = new FormLabel();
            _type = new FormLabel();
            _enhanced = new FormLabel();
            _birthDate = new FormLabel();
            _gender = new FormLabel();
            _ethnicities = new FormLabel();
            name = new GenericTextBoxVM();
            // Type, enhanced, birth date, gender and ethnicity push changes to the model as they
            // happen; the name is written on OK.
            type = new GenericChoiceVM(Release.TypeValues, Type_SelectionChanged);
            enhanced = new GenericChoiceVM(Release.EnhancedValues, Enhanced_SelectionChanged);
            birthDate = new GenericDateVM(BirthDate_Changed);
            gender = new GenericChoiceVM(Release.GenderValues, () => Release.Gender = (ReleaseGender)gender.SelectedValue);
            ethnicities = new GenericChoiceVM(Release.EthnicityValues, () => Release.Ethnicity = (int?)ethnicities.SelectedValue);
            previewImage = new GenericImageVM();
            birthDateStatus = new GenericFieldStatusVM();
            enhancedStatus = new GenericFieldStatusVM();
            enhancedHelp = new GenericButtonVM(EnhancedHelp_Clicked);
            cancel = new GenericButtonVM(() => DoEvent(Done));
            ok = new GenericButtonVM(Ok_Clicked);
        }
    }
}
