using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.IO;
using System.Diagnostics;
using System.Text.Json;
using AppKit;
using Foundation;
using CoreFoundation;
using SkiaSharp;

namespace EldaTro.Shared
{
    /// <summary>
    /// Edit Preferences
    /// </summary>
    public partial class PreferencesVM : VM
	{
        public IPanelVM panel;

        public ILabelVM tabGeneral;
        public ILabelVM _credentialsESP;
        public ILabelVM _descriptionESP; // rich text
        public IButtonVM loginButtonESP;
        public IButtonVM cancelButtonESP;
        public IButtonVM helpESP;
        public IImageVM loginStatusImgESP;
        public ILabelVM loginStatusTextESP;
        public IProgressBarVM loginProgressESP;
        public ILabelVM loginResultESP;
        public ICheckBoxVM rememberPasswordESP;

        public ILabelVM _attentionIST;
        public ILabelVM _onlyForBoardsIST;
        public ILabelVM _credentialsIST;
        public ILabelVM _usernameIST;
        public ITextBoxVM usernameIST;
        public ILabelVM _passwordIST;
        public ITextBoxVM passwordIST;
        public ICheckBoxVM rememberPasswordIST;
        public IProgressBarVM verificationProgressIST;
        public ILabelVM verificationResultIST;
        public IButtonVM verifyCredentialsIST;
        public IButtonVM helpIST;

        public ILabelVM _attentionGTY;
        public ILabelVM _onlyForBoardsGTY;
        public ILabelVM _credentialsGTY;
        public ILabelVM _usernameGTY;
        public ITextBoxVM usernameGTY;
        public ILabelVM _passwordGTY;
        public ITextBoxVM passwordGTY;
        public ICheckBoxVM rememberPasswordGTY;
        public IProgressBarVM verificationProgressGTY;
        public ILabelVM verificationResultGTY;
        public IButtonVM verifyCredentialsGTY;
        public IButtonVM helpGTY;

        public ILabelVM _language;
        public ILabelVM _keywordLanguage;
        public IChoiceVM keywordLanguage;
        public ILabelVM _uiLanguage;
        public IChoiceVM uiLanguage;

        public ILabelVM _country;
        public ILabelVM _defaultCountry;
        public IChoiceVM defaultCountry;
        public ILabelVM _uploadRegion;
        public IChoiceVM uploadRegion;

        public ILabelVM _fileHandling;
        public ICheckBoxVM copyImages;
        public ICheckBoxVM copyIllustrations;
        public ICheckBoxVM copyVideo;
        public ILabelVM _upload;
        public ICheckBoxVM submit;

        public ILabelVM tabAdvanced;
        public ILabelVM _system;
        public ILabelVM _netVersion;
        public ILabelVM netVersion;
        public ILabelVM _localDbsDir;
        public ILabelVM localDbsDir;
        public IButtonVM openLocalDbsDir;
        public IButtonVM clearPreferences;
        public IButtonVM clearLocalDbs;
        public ILabelVM _portfolioImport;
        public ILabelVM _portfolioImported;
        public ILabelVM portfolioImported;
        public IButtonVM importPortfolio;
        /// <summary>
        /// Advanced: delete the legacy (v2) data, or import it now.
        /// </summary>
        public IButtonVM deleteV2Data;
        public IButtonVM importV2DataNow;
        public ICheckBoxVM darkTheme;

        public ILabelVM tabKeywords;
        public ILabelVM _suggestionTypes;
        public ILabelVM _textualSuggestions;
        public ICheckBoxVM textualSuggestions;
        public ILabelVM _visualSuggestions;
        public ICheckBoxVM visualSuggestions;
        public ILabelVM _colorSuggestions;
        public ICheckBoxVM colorSuggestions;
        public ILabelVM _suggestionCueCards;
        public ILabelVM _cueCardIntro;
        public ILabelVM _age;
        public ICheckBoxVM age;
        public ILabelVM _femaleGender;
        public ICheckBoxVM femaleGender;
        public ILabelVM _maleGender;
        public ICheckBoxVM maleGender;
        public ILabelVM _numberOfPeople;
        public ICheckBoxVM numberOfPeople;
        public ILabelVM _composition;
        public ICheckBoxVM composition;
        public ILabelVM _viewpoint;
        public ICheckBoxVM viewpoint;
        public ILabelVM _imageTechnique;
        public ICheckBoxVM imageTechnique;
        public ILabelVM _videoImageTechnique;
        public ICheckBoxVM videoImageTechnique;
        public ILabelVM _positiveEmotions;
        public ICheckBoxVM positiveEmotions;
        public ILabelVM _negativeEmotions;
        public ICheckBoxVM negativeEmotions;
        public ILabelVM _corona;
        public ICheckBoxVM corona;
        public ILabelVM _suggestionOptions;
        public ILabelVM _showPopularity;
        public ICheckBoxVM showPopularity;
        public ILabelVM _useShowMoreButtons;
        public ICheckBoxVM useShowMoreButtons;

        public ILabelVM tabUpdates;
        public ILabelVM _softwareUpdates;
        public ILabelVM updateStatus;
        public ILabelVM updateDetails;
        public ICheckBoxVM updateCheckBeta;
        public IButtonVM installNow;

        public AccountSelectVM accountSelectVM;
        public IButtonVM ok;

        /// <summary>
        /// Window has completed and can be closed
        /// </summary>
        public event EventHandler Done = () => { };

        /// <summary>
        /// Result text of the last ESP login, empty while none is known
        /// </summary>
        protected string LoginResultESP = "";

        /// <summary>
        /// View has been loaded
        /// </summary>
        protected override void OnLoad()
		{
            // Init general tab

            loginButtonESP.Clicked += LoginButtonESP_Clicked;
            cancelButtonESP.Clicked += CancelButtonESP_Clicked;
            helpESP.Clicked += Help_Clicked;
            verifyCredentialsIST.Clicked += VerifyCredentialsIST_Clicked;
            helpIST.Clicked += Help_Clicked;
            verifyCredentialsGTY.Clicked += VerifyCredentialsGTY_Clicked;
            helpGTY.Clicked += Help_Clicked;
            ok.Clicked += Ok_Clicked;
            if (Macros.FormLogin != null)
            {
                Macros.FormLogin.Progressed += LoginESP_Progressed;
                Macros.FormLogin.StatusChanged += LoginESP_StatusChanged;
            }

            // The choices are the languages and countries of the reference data and the upload
            // regions.
            foreach (Language language in App.CUR.Refs?.Languages ?? new Languages())
            {
                keywordLanguage.AddItem(language.Name);
                uiLanguage.AddItem(language.Name);
            }
            foreach (Country country in App.CUR.Refs?.Countries?.List ?? new System.Collections.Generic.List<Country>())
                defaultCountry.AddItem(country.Name);
            foreach (string region in App.CUR.Options.UploadRegions)
                uploadRegion.AddItem(region);

			// Localize runs before ModelToView so labels and checked states are both set before
			// Silent is cleared.
			Localize();
			ModelToView();
			// The login state shows as it is now, not only once a sign-in starts or ends.
			LoginESP_StatusChanged(Macros.FormLogin?.Running == true);

			// OnLoad runs inside DoSilent from Load, which restores the earlier Silent value
			// afterwards, so this line has no lasting effect there.
			Silent = false;

            // The accounts load with the window, so its account buttons work as soon as it shows.
            accountSelectVM.Load();

            // Init advanced tab

            netVersion.Text = ".NET " + Environment.Version;
            localDbsDir.Text = App.CUR.DbsPath;
            openLocalDbsDir.Clicked += OpenLocalDbsDir_Clicked;
            clearPreferences.Clicked += ClearPreferences_Clicked;
            clearLocalDbs.Clicked += ClearLocalDbs_Clicked;
            importPortfolio.Clicked += ImportPortfolio_Clicked;
            deleteV2Data.Clicked += DeleteV2Data_Clicked;
            importV2DataNow.Clicked += ImportV2DataNow_Clicked;

            darkTheme.Checked = Theming.WantDarkTheme;

            // Init keywords tab

            textualSuggestions.Checked = IsKeywordSuggestionOn(KeywordSuggestionType.TextualKeywords);
            visualSuggestions.Checked = IsKeywordSuggestionOn(KeywordSuggestionType.VisualKeywords);

            // Init updates tab

            updateCheckBeta.Changed += UpdateCheckBeta_Changed;
            installNow.Clicked += InstallNow_Clicked;
        }

        /// <summary>
        /// View is about to unload
        /// </summary>
        protected override void OnUnload()
		{
            // The handlers added in OnLoad are detached again.
            loginButtonESP.Clicked -= LoginButtonESP_Clicked;
            cancelButtonESP.Clicked -= CancelButtonESP_Clicked;
            helpESP.Clicked -= Help_Clicked;
            verifyCredentialsIST.Clicked -= VerifyCredentialsIST_Clicked;
            helpIST.Clicked -= Help_Clicked;
            verifyCredentialsGTY.Clicked -= VerifyCredentialsGTY_Clicked;
            helpGTY.Clicked -= Help_Clicked;
            ok.Clicked -= Ok_Clicked;
            if (Macros.FormLogin != null)
            {
                Macros.FormLogin.Progressed -= LoginESP_Progressed;
                Macros.FormLogin.StatusChanged -= LoginESP_StatusChanged;
            }
            openLocalDbsDir.Clicked -= OpenLocalDbsDir_Clicked;
            clearPreferences.Clicked -= ClearPreferences_Clicked;
            clearLocalDbs.Clicked -= ClearLocalDbs_Clicked;
            importPortfolio.Clicked -= ImportPortfolio_Clicked;
            deleteV2Data.Clicked -= DeleteV2Data_Clicked;
            importV2DataNow.Clicked -= ImportV2DataNow_Clicked;
			updateCheckBeta.Changed -= UpdateCheckBeta_Changed;
			installNow.Clicked -= InstallNow_Clicked;

			accountSelectVM.Unload();
        }

        // VM

        /// <summary>
        /// Localize all texts on this VM
        /// </summary>
        public void Localize()
        {
            panel.Text = Loc.Localize("ProgramSettings", "Program Settings");
            
            tabGeneral.Text = Loc.Localize("GeneralTabTitle", "General");
            tabAdvanced.Text = Loc.Localize("TabAdvancedTitle", "Advanced");
            tabKeywords.Text = Loc.Localize("TabKeywordsTitle", "Keywords");
            tabUpdates.Text = Loc.Localize("TabUpdatesTitle", "Updates");

            _credentialsESP.Text = Loc.Localize("ESPCredentials", "Adobe Stock account");
            _descriptionESP.Text = Loc.Localize("PrefCredentialsESP", "Log in to the Adobe Stock account below. You can also select from one of your recently used logins. See the <a href=\"https://stock.adobe.com/eu/license-terms\">Adobe Stock Terms</a> for usage.");
            loginButtonESP.Text = Loc.Localize("LogIn", "Log In");
            loginStatusTextESP.Text = Loc.Localize("PleaseLogin", "Please Log In");
            loginResultESP.Text = "";
            cancelButtonESP.Text = Loc.Localize("CancelLogin", "Cancel");
            helpESP.Text = Loc.Localize("Help", "Help");
            accountSelectVM.Localize();
            rememberPasswordESP.Text = Loc.Localize("RememberPassword", "Remember password");

            _attentionIST.Text = Loc.Localize("Attention", "Attention");
            _onlyForBoardsIST.Text = Loc.Localize("IST_OnlyForBoards", "Support dataset websites only");
            _credentialsIST.Text = Loc.Localize("IST_Credentials", "DataSetSeller.com account");
            _usernameIST.Text = Loc.Localize("Username", "Username");
            _passwordIST.Text = Loc.Localize("Password", "Password");
            rememberPasswordIST.Text = Loc.Localize("RememberPassword", "Remember password");
            verificationResultIST.Text = "";
            verifyCredentialsIST.Text = Loc.Localize("VerifyCredentials", "Verify Credentials");
            helpIST.Text = Loc.Localize("Help", "Help");

            _attentionGTY.Text = Loc.Localize("Attention", "Attention");
            _onlyForBoardsGTY.Text = Loc.Localize("GTY_OnlyForBoards", "Support dataset websites only");
            _credentialsGTY.Text = Loc.Localize("GTY_Credentials", "DataSetSeller.com account");
            _usernameGTY.Text = Loc.Localize("Username", "Username");
            _passwordGTY.Text = Loc.Localize("Password", "Password");
            rememberPasswordGTY.Text = Loc.Localize("RememberPassword", "Remember password");
            verificationResultGTY.Text = "";
            verifyCredentialsGTY.Text = Loc.Localize("VerifyCredentials", "Verify Credentials");
            helpGTY.Text = Loc.Localize("Help", "Help");

            _language.Text = Loc.Localize("Language", "Language");
            _keywordLanguage.Text = Loc.Localize("KeywordLanguage", "Keyword language");
            _uiLanguage.Text = Loc.Localize("InterfaceLanguage", "User Interface");
            _country.Text = Loc.Localize("LocalInstance", "Local instance");
            _defaultCountry.Text = Loc.Localize("DefaultCountry", "Default country");
            _uploadRegion.Text = Loc.Localize("UploadRegion", "Website region");
            _fileHandling.Text = Loc.Localize("FileHandling", "After upload");
            copyImages.Text = Loc.Localize("CopyImages", "Copy photos");
            copyIllustrations.Text = Loc.Localize("CopyIllustrations", "Copy Illus/Vectors");
            copyVideo.Text = Loc.Localize("CopyVideo", "Copy Videos");
            _upload.Text = Loc.Localize("Upload", "Upload");
            submit.Text = Loc.Localize("Submit", "Auto-submit");

            _portfolioImport.Text = Loc.Localize("PortfolioImport", "Import from elsewhere");
            importPortfolio.Text = Loc.Localize("ImportPortfolio", "Import metadata from other programs");
            _system.Text = Loc.Localize("SystemInfo", "Your system");
            _netVersion.Text = Loc.Localize("DotNetVersion", ".NET Core version");
            _localDbsDir.Text = Loc.Localize("LocalDBsDir", "Local files");
            openLocalDbsDir.Text = Loc.Localize("OpenLocalDbsDir", "Open");
            clearPreferences.Text = Loc.Localize("ClearPreferences", "Clear Preferences");
            clearLocalDbs.Text = Loc.Localize("ClearLocalDBs", "Clear Local Files");
            darkTheme.Text = Loc.Localize("DarkTheme", "Dark theme");

            _suggestionTypes.Text = Loc.Localize("SuggestionTypes", "Types of suggestions");
            _textualSuggestions.Text = Loc.Localize("TextualSuggestions", "Textual");
            _visualSuggestions.Text = Loc.Localize("AISuggestions", "AI");
            _colorSuggestions.Text = Loc.Localize("ColorSuggestions", "Color");

            _suggestionCueCards.Text = Loc.Localize("SuggestionCueCards", "AI suggestions cue card");
            _cueCardIntro.Text = Loc.Localize("CueCardIntro", "AI suggestions allow users more control over the AI by limiting suggestion choices to specified terms.");

            _age.Text = Loc.Localize("Age", "Age");
            femaleGender.Text = Loc.Localize("FemaleGender", "Female");
            maleGender.Text = Loc.Localize("MaleGender", "Male");
            numberOfPeople.Text = Loc.Localize("NumberOfPeople", "Number of persons");
            composition.Text = Loc.Localize("Composition", "Composition");
            viewpoint.Text = Loc.Localize("ViewPoint", "View Point");
            imageTechnique.Text = Loc.Localize("ImageTechnique", "Image technique");
            videoImageTechnique.Text = Loc.Localize("VideoImageTechnique", "Video movement");
            positiveEmotions.Text = Loc.Localize("PositiveEmotions", "Positive emotions");
            negativeEmotions.Text = Loc.Localize("NegativeEmotions", "Negative emotions");
            corona.Text = Loc.Localize("Corona", "Covid-19");

            _suggestionOptions.Text = Loc.Localize("SuggestionOptions", "AI suggestions options");
            _showPopularity.Text = Loc.Localize("ShowPopularity", "Show popular keywords");
            _useShowMoreButtons.Text = Loc.Localize("UseShowMoreButtons", "Enable 'more AI suggestions' button");

            _softwareUpdates.Text = Loc.Localize("SoftwareUpdates", "Software updates");
            installNow.Text = Loc.Localize("InstallUpdateNow", "Install update now");
            updateCheckBeta.Text = Loc.Localize("UpdateCheckBeta", "Download beta versions when available");

            ok.Text = Loc.Localize("Done", "Done");

            // The update tab title and status are rebuilt here as well, so a language change also
            // refreshes the update texts.
            SetUpdateStatusAndDetailsField();
        }

        /// <summary>
        /// Put settings into the UI
        /// </summary>
        public void ModelToView()
        {
            // Runs silently so setting the checkboxes does not fire their change handlers and
            // write the same values back to the settings.
            DoSilent(() =>
            {
                copyImages.Checked = App.CUR.Admin.CreativeStill.HasFlag(AdminTypeFlags.CopyFileOnImport);
                copyIllustrations.Checked = App.CUR.Admin.CreativeIllustration.HasFlag(AdminTypeFlags.CopyFileOnImport);
                copyVideo.Checked = App.CUR.Admin.CreativeVideo.HasFlag(AdminTypeFlags.CopyFileOnImport);
                textualSuggestions.Checked = IsKeywordSuggestionOn(KeywordSuggestionType.TextualKeywords);
                visualSuggestions.Checked = IsKeywordSuggestionOn(KeywordSuggestionType.VisualKeywords);
                updateCheckBeta.Checked = App.CUR.Options.CheckForBetaDownloads;
                submit.Checked = App.CUR.Options.SubmitAfterUpload;

                // An unknown saved language or region leaves the selection empty.
                var languages = App.CUR.Refs?.Languages ?? new Languages();
                keywordLanguage.SelectedIndex = App.CUR.Options.TagLanguage == null ? -1 : languages.FindIndex(l => l.Index == App.CUR.Options.TagLanguage.Index);
                uiLanguage.SelectedIndex = languages.FindIndex(l => l.Locale == App.CUR.Options.UILanguage);
                uploadRegion.SelectedIndex = Array.IndexOf(App.CUR.Options.UploadRegions, App.CUR.Options.UploadRegion.ToString());
                var countries = App.CUR.Refs?.Countries?.List ?? new System.Collections.Generic.List<Country>();
                defaultCountry.SelectedIndex = App.CUR.Admin.ShootCountry == null ? -1 : countries.FindIndex(c => c.Index == App.CUR.Admin.ShootCountry.Index);

                // The stored iStock and Getty credentials show in their fields, so Done keeps them.
                foreach (var (creds, username, password, remember) in new[] { (App.CUR.Admin.ISTOCKCredentials, usernameIST, passwordIST, rememberPasswordIST), (App.CUR.Admin.GETTYCredentials, usernameGTY, passwordGTY, rememberPasswordGTY) })
                {
                    username.Text = creds?.Username ?? "";
                    password.Text = creds?.Password ?? "";
                    remember.Checked = creds?.ForgetPassword != true;
                }
            });
        }

        /// <summary>
        /// Whether the account's keyword suggestions include the given type
        /// </summary>
        private bool IsKeywordSuggestionOn(KeywordSuggestionType type)
        {
            return ((App.CUR.Admin.KeywordSuggestions?.Types ?? 0) & (int)type) != 0;
        }

        // Update

        /// <summary>
        /// Update the display with the current update status and details text
        /// </summary>
        protected void SetUpdateStatusAndDetailsField()
        {
            // No update status or details are known here, so both stay hidden and the tab keeps
            // its plain title.
            updateStatus.Visible = false; // Don't show "No updates available" to avoid flicker

			updateDetails.Visible = false;

            tabUpdates.Text = Loc.Localize("Updates", "Updates");
        }

		/// <summary>
		/// The state of the beta selector checkbox has changed
		/// </summary>
        protected void UpdateCheckBeta_Changed()
        {
            App.CUR.Options.CheckForBetaDownloads = updateCheckBeta.Checked;

            App.CUR.Options.Persist();
        }

        private void Help_Clicked()
        {
            Env.Platform.ShowInBrowser("http://www.eldatro.example/manual/settings/updates.html");
        }

		/// <summary>
		/// Install now: the update is downloaded and unpacked, and the user told to quit and install.
		/// </summary>
		protected void InstallNow_Clicked()
		{
			Macros.DownloadSoftUpdate.Request();
		}

		/// <summary>
		/// Exit the app and launch the self-updater
		/// </summary>
		protected void LaunchSoftUpdateAndExit()
		{
			// Done is raised first so the window can close before the app terminates.
			DoEvent(Done);

			Task.Run(() => 
			{
				// The half-second delay gives the window time to close; termination is then sent
				// back to the main queue because AppKit calls must run there.
				Task.Delay(500).Wait();
				DispatchQueue.MainQueue.DispatchAsync(() => NSApplication.SharedApplication.Terminate(new NSObject()));
			});
		}

        // Advanced tab

        /// <summary>
        /// Clear all Preferences
        /// </summary>
        private void ClearPreferences_Clicked()
        {
            // Runs silently so clearing persistent data does not set off UI change handlers.
            DoSilent(() =>
            {
                App.CUR.Options.Reset();
                App.CUR.Options.Persist();
            });

            NSAlert alert = new NSAlert();

            alert.MessageText = Loc.Localize("PreferencesCleared", "Preferences Cleared");
            alert.InformativeText = Loc.Localize("PreferencesHaveBeenCleared", "The Preferences file has been cleared, returning all settings to their defaults.\n\nEldaTro will now exit. Please restart the program for the changes to take effect.");

            alert.AddButton(Loc.Localize("Quit", "Quit"));

            // 1000 is the return value for the first button added, here Quit.
            int result = (int)alert.RunModal();

            // Quit program so Save() doesn't overwrite changes
            if (result == 1000)
            {
                // Quitting at once keeps a later Save from writing the old in-memory
                // settings back over the cleared file.
                NSApplication.SharedApplication.Terminate(new NSObject());
            }
        }

        /// <summary>
        /// Open local files folder in Finder
        /// </summary>
        private void OpenLocalDbsDir_Clicked()
        {
            Env.Platform.ShowInOS("{0}", App.CUR.DbsPath);
        }

        /// <summary>
        /// Clear all batches
        /// </summary>
        private void ClearLocalDbs_Clicked()
        {
            // The confirmation appears only when batches exist; with no batches the reset runs at
            // once without asking.
            if (App.CUR.Batches.Count > 0)
            {
                // We have a dirty db - ask user if s/he really wants to trash all work

                string msg = Loc.Localize("ThisWillClearEverything", "This will clear all the metadata saved locally in batches. If you proceed you will lose all metadata not currently on the server.");

                msg = msg + "\n\n" + Loc.Localize("CannotBeUndone", "This cannot be undone, but it will let you work with new data rather than continuing with the current dataset.");

                msg = msg + "\n\n" + Loc.Localize("WillClearAllLocalData", "This will clear all the metadata saved to local files.");

                msg = msg + "\n\n" + Loc.Localize("CompleteBatchDBResetNotice", "This will do a complete reset equivalent to when the tool is first installed.");

                NSAlert alert = new NSAlert();

                alert.MessageText = Loc.Localize("IrreversibleDataLoss", "Doing this will cause IRREVERSIBLE DATA LOSS");
                alert.InformativeText = msg;

                alert.AddButton(Loc.Localize("OK", "OK"));
                alert.AddButton(Loc.Localize("Cancel", "Cancel"));

                int result = (int)alert.RunModal();

                // 1000 means the first button, OK; Cancel leaves all data untouched.
                if (result == 1000)
                {
                    // Every root file of the account is reset together: the dbs folder is removed
                    // and made again as on the account's first run, so no file is left pointing at
                    // cleared data.
                    Directory.Delete(App.CUR.DbsPath, true);
                    App.CUR.LoadAccount();

                    NSAlert alert2 = new NSAlert();

                    alert2.MessageText = Loc.Localize("DataCleared", "Local files cleared");
                    alert2.InformativeText = Loc.Localize("LocalDataCleared", "Local files have been cleared.\n\nEldaTro will now exit. Please restart the program.");

                    alert2.AddButton(Loc.Localize("Quit", "Quit"));

                    alert2.RunModal();

                    // The app exits after a reset so no in-memory state from before the reset can
                    // be saved back.
                    NSApplication.SharedApplication.Terminate(new NSObject());
                }
                else
                {
                    return;
                }
            }
            else
            {
                Directory.Delete(App.CUR.DbsPath, true);
                App.CUR.LoadAccount();

                NSAlert alert = new NSAlert();

                alert.MessageText = Loc.Localize("DataCleared", "Local files cleared");
                alert.InformativeText = Loc.Localize("LocalDataCleared", "Local files have been cleared.\n\nEldaTro will now exit. Please restart the program.");

                alert.AddButton(Loc.Localize("Quit", "Quit"));

                alert.RunModal();

                NSApplication.SharedApplication.Terminate(new NSObject());
            }
        }

        // The legacy (v2) data is deleted or imported by Macros.ImportV2Data; the portfolio import
        // runs Macros.GetPortfolio.
        private void DeleteV2Data_Clicked()
        {
            Macros.ImportV2Data.DeleteV2Data();
        }

        private void ImportV2DataNow_Clicked()
        {
            Macros.ImportV2Data.Request();
        }

        private void ImportPortfolio_Clicked()
        {
            Macros.GetPortfolio.Request();
        }

        // ESP

        /// <summary>
        /// User has clicked the Log In button
        /// </summary>
        protected void LoginButtonESP_Clicked()
        {
            // A second click while a login is running is ignored, so two logins never run at once.
            if (Macros.FormLogin == null || Macros.FormLogin.IsBusy)
                return;

            loginResultESP.Text = "";
            LoginResultESP = "";

            // The credentials are entered in the login window the login opens, so none are
            // checked here.

            // The button turns into Cancel while the login runs; LoginESP_Progressed restores it
            // once a result is shown.
            loginButtonESP.Text = Loc.Localize("Cancel", "Cancel");

            // Wait for the login/permit to happen
            Macros.FormLogin.Request();
        }

        /// <summary>
        /// User has clicked the Cancel button
        /// </summary>
        protected void CancelButtonESP_Clicked()
        {
            DoEvent(Done);
        }

        /// <summary>
        /// Progress bar has updated
        /// </summary>
        /// <param name="value"></param>
        private void LoginESP_Progressed(int value)
        {
            loginProgressESP.Value = value;

            // At 100 the result becomes "OK_User=" plus the user name the portal reported for the
            // account.
            if (value == 100)
            {
                LoginResultESP = "OK_User=" + App.CUR.Admin.ReportedUsername;
            }

            loginResultESP.Text = LoginResultESP.Trim();

            // Any non-empty result, success or failure, ends the attempt and brings back the Log
            // In label.
            if (!string.IsNullOrEmpty(LoginResultESP.Trim()))
            {
                loginButtonESP.Text = Loc.Localize("LogIn", "Log In");
            }
        }

        /// <summary>
        /// Running status has changed
        /// </summary>
        /// <param name="running">Thread running if true</param>
        private void LoginESP_StatusChanged(bool running)
        { 
            helpESP.Enabled = !running;

            // The status image shows only whether an auth token exists, not whether a login is
            // running.
            loginStatusImgESP.Path = ESP.SoftAuthToken == null ?
                Theming.Path("Status_AuthError") : 
                Theming.Path("Status_AuthOK");

            // The status text shows only whether the account holds a valid login, not whether a
            // login is running.
            loginStatusTextESP.Text = App.CUR.Admin.ESPLoginData?.LoginIsOk != true ?
                Loc.Localize("PleaseLogin", "Please Log In") :
                App.CUR.Admin.ReportedUsername ?? "";

            cancelButtonESP.Visible = running;

            // A refused login shows the service's error in place of a result.
            if (!running && Macros.FormLogin?.LoginError != null)
            {
                LoginResultESP = Macros.FormLogin.LoginError;
                loginResultESP.Text = LoginResultESP;
                loginButtonESP.Text = Loc.Localize("LogIn", "Log In");
            }
        }

        // IST

        /// <summary>
        /// Verify IST credentials
        /// </summary>
        protected void VerifyCredentialsIST_Clicked()
        {
            Credentials newCreds = App.CUR.Admin.ISTOCKCredentials;

            // The typed values are copied into the account's iStock credentials before the check,
            // so the check tests what the user entered.
            newCreds.SetAndReportChange(usernameIST.Text, passwordIST.Text);
            newCreds.ForgetPassword = !rememberPasswordIST.Checked;

            // The check runs off the main thread; every UI change is dispatched back to the main
            // queue.
            Task.Run(async () =>
            {
                DispatchQueue.MainQueue.DispatchAsync(() =>
                {
                    verificationResultIST.Visible = true;
                    verificationResultIST.Text = "";
                    verificationProgressIST.Value = 0;
                    verificationProgressIST.Visible = true;
                });

                bool ok = await IST.DoCheckCreds();

                DispatchQueue.MainQueue.DispatchAsync(() =>
                {
                    verificationResultIST.Visible = true;
                    // The "Not verified." text is not passed through Loc, so it shows in English
                    // in every language.
                    verificationResultIST.Text = ok ? Loc.Localize("VerificationOK", "Verification OK.") : "Not verified.";
                    verificationProgressIST.Visible = false;
                });
            });
        }

		// GTY

		/// <summary>
		/// Verify GTY credentials
		/// </summary>
		protected void VerifyCredentialsGTY_Clicked()
		{
			Credentials newCreds = App.CUR.Admin.GETTYCredentials;

            // Same flow as the IST check, using the GTY fields.
            newCreds.SetAndReportChange(usernameGTY.Text, passwordGTY.Text);
            newCreds.ForgetPassword = !rememberPasswordGTY.Checked;

            Task.Run(async () =>
            {
                DispatchQueue.MainQueue.DispatchAsync(() =>
                {
                    verificationResultGTY.Visible = true;
                    verificationResultGTY.Text = "";
                    verificationProgressGTY.Value = 0;
                    verificationProgressGTY.Visible = true;
                });

                bool ok = await GTY.DoCheckCreds();

                DispatchQueue.MainQueue.DispatchAsync(() =>
                {
                    verificationResultGTY.Visible = true;
                    verificationResultGTY.Text = ok ? Loc.Localize("VerificationOK", "Verification OK.") : "Not verified.";
                    verificationProgressGTY.Visible = false;
                });
            });
        }

		// General Tab

		/// <summary>
		/// User has pressed OK to finish
		/// </summary>
		protected void Ok_Clicked()
        {
			DoEvent(Done);
		}

		/// <summary>
		/// Save settings
		/// </summary>
		public void Save() // Called by MainMenu
        {
            // The ESP login keeps its own credentials (see LoginButtonESP_Clicked); iStock and
            // Getty credentials are saved only when both username and password are filled in.
            Credentials creds = App.CUR.Admin.ISTOCKCredentials;

            if ((!string.IsNullOrEmpty(creds.Username)) && (!string.IsNullOrEmpty(creds.Password)))
            {
                // creds was already dereferenced on the line above, so this check cannot reach a
                // null value.
                if (creds != null)
                {
                    creds.ForgetPassword = !rememberPasswordIST.Checked;

                    // creds is the account's iStock credentials itself, so the checkbox and text
                    // field values are written straight into it; Admin is saved below.
                    creds.SetAndReportChange(usernameIST.Text, passwordIST.Text);
                }
            }

            creds = App.CUR.Admin.GETTYCredentials;

            if ((!string.IsNullOrEmpty(creds.Username)) && (!string.IsNullOrEmpty(creds.Password)))
            {
                if (creds != null)
                {
                    creds.ForgetPassword = !rememberPasswordGTY.Checked;

                    creds.SetAndReportChange(usernameGTY.Text, passwordGTY.Text);
                }
            }

            // Silent is set here and not restored, so DoEvent calls made afterwards are skipped.
            Silent = true;

            // general tab

            // An empty selection leaves the stored language, region or country as it was.
            var languages = App.CUR.Refs?.Languages ?? new Languages();
            if (uiLanguage.SelectedIndex >= 0)
                App.CUR.Options.UILanguage = languages[uiLanguage.SelectedIndex].Locale;

            // Keyword language is stored as the language itself, taken at the same index.
            if (keywordLanguage.SelectedIndex >= 0)
                App.CUR.Options.TagLanguage = languages[keywordLanguage.SelectedIndex];

            // Photos and videos cover both the creative and the editorial types.
            App.CUR.Admin.SetCopyFileOnImport(BatchType.CreativeStill, copyImages.Checked);
            App.CUR.Admin.SetCopyFileOnImport(BatchType.EditorialStill, copyImages.Checked);
            App.CUR.Admin.SetCopyFileOnImport(BatchType.CreativeIllustration, copyIllustrations.Checked);
            App.CUR.Admin.SetCopyFileOnImport(BatchType.CreativeVideo, copyVideo.Checked);
            App.CUR.Admin.SetCopyFileOnImport(BatchType.EditorialVideo, copyVideo.Checked);
            
            App.CUR.Options.SubmitAfterUpload = submit.Checked;
            Theming.WantDarkTheme = darkTheme.Checked;

			if (uploadRegion.SelectedIndex >= 0)
				App.CUR.Options.UploadRegion = Enum.Parse<UploadRegion>(App.CUR.Options.UploadRegions[uploadRegion.SelectedIndex]);

            // The chosen country becomes the account's fixed shoot country.
            if (defaultCountry.SelectedIndex >= 0 && App.CUR.Refs?.Countries != null)
                App.CUR.Admin.SetFixedShootCountry(App.CUR.Refs.Countries[defaultCountry.SelectedIndex]);

            DoSilent(() =>
            {
                App.CUR.Admin.KeywordSuggestions?.SetType(KeywordSuggestionType.TextualKeywords, textualSuggestions.Checked);
                App.CUR.Admin.KeywordSuggestions?.SetType(KeywordSuggestionType.VisualKeywords, visualSuggestions.Checked);
            });

            App.CUR.Options.Persist();
            App.CUR.Admin.Persist();
        }

        public PreferencesVM()
		{
            // The controls are made and bound by the platform's window before Load, which also
            // fills the choices and attaches the handlers; only the account part is made here.
            accountSelectVM = new AccountSelectVM { Mode = AccountSelectMode.Preferences };
        }
    }
}
