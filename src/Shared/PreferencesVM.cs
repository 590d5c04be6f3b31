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
        /// View has been loaded
        /// </summary>
        protected override void OnLoad()
		{
            // Init general tab

            Prefs.OnCopyImagesChanged += () => copyImages.Checked = Prefs.CopyImages;
			// Each lambda here is a new delegate, so the matching removals in OnUnload do not
			// detach these handlers; they stay on Prefs after the view unloads.
			Prefs.OnCopyIllustrationsChanged += () => copyIllustrations.Checked = Prefs.CopyIllustrations;
			Prefs.OnCopyVideoChanged += () => copyVideo.Checked = Prefs.CopyVideo;

			// Localize runs before ModelToView so labels and checked states are both set before
			// Silent is cleared.
			Localize();
			ModelToView();

			// OnLoad runs inside DoSilent from Load, which restores the earlier Silent value
			// afterwards, so this line has no lasting effect there.
			Silent = false;

            Task.Run(() =>
            {
                // Accounts load off the main thread so opening the window does not wait on them.
                LoadAccounts();
            });

            // Init advanced tab

            netVersion.Text = ".NET " + Environment.Version;
            localDbsDir.Text = Config.LocalDbsPath;
            openLocalDbsDir.Clicked = OpenLocalDbsDir_Clicked;
            clearPreferences.Clicked = ClearPreferences_Clicked;
            clearLocalDbs.Clicked = ClearLocalDbs_Clicked;
            importPortfolio.Clicked = ImportPortfolio_Clicked;

            darkTheme.Checked = Theming.WantDarkTheme;

            // Init keywords tab

            textualSuggestions.Checked = Prefs.KeywordsFromFilenames;
            visualSuggestions.Checked = Prefs.KeywordsFromImageAnalysis;

            // Init updates tab

            Updates.UpdatingImminent += LaunchSoftUpdateAndExit;
        }

        /// <summary>
        /// View is about to unload
        /// </summary>
        protected override void OnUnload()
		{
            // These remove new lambda instances, not the ones added in OnLoad, so nothing is
            // actually detached.
            Prefs.OnCopyImagesChanged -= () => copyImages.Checked = Prefs.CopyImages;
			Prefs.OnCopyIllustrationsChanged -= () => copyIllustrations.Checked = Prefs.CopyIllustrations;
			Prefs.OnCopyVideoChanged -= () => copyVideo.Checked = Prefs.CopyVideo;

			Updates.UpdatingImminent -= LaunchSoftUpdateAndExit;

			accountSelectVM.Unload();
        }

        // VM

        /// <summary>
        /// Localize all texts on this VM
        /// </summary>
        public void Localize()
        {
            panel.Title = Loc.Localize("ProgramSettings", "Program Settings");
            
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
            // write the same values back to Prefs.
            DoSilent(() =>
            {
                copyImages.Checked = Prefs.CopyImages;
                copyIllustrations.Checked = Prefs.CopyIllustrations;
                copyVideo.Checked = Prefs.CopyVideo;
                submit.Checked = Prefs.Submit;
                textualSuggestions.Checked = Prefs.KeywordsFromFilenames;
                visualSuggestions.Checked = Prefs.KeywordsFromImageAnalysis;
            });
        }

        // Update

        /// <summary>
        /// Update the display with the current update status and details text
        /// </summary>
        protected void SetUpdateStatusAndDetailsField()
        {
            updateStatus.Text = Updates.StatusText;
            updateStatus.CustomColor = Updates.IsWarningText ? Theming.Color("SettingsUpdateWarning") : Theming.Color("Settings.Text");
            // An empty status hides the label; DetailsText is tested against null instead, so an
            // empty details string still shows.
            updateStatus.Visible = Updates.StatusText != ""; // Don't show "No updates available" to avoid flicker

			updateDetails.Text = Updates.DetailsText;
			updateDetails.Visible = Updates.DetailsText != null;
			// The height is refit after the text is set because the details text can span several
			// lines.
			updateDetails.Bounds = updateDetails.Bounds.SetHeight(updateDetails.GetSizeToFit().Height);

            tabUpdates.Text = Updates.StatusText != "" ? Loc.Localize("Updates!", "Updates!") : Loc.Localize("Updates", "Updates");

            tabUpdates.CustomColor = Updates.IsWarningText ?
				Theming.Color("SettingsUpdateWarning") :  // Highlight in colour on the Updates tab so user sees that new updates are ready!
				Theming.Color("Settings.Text");            // Standard colour
        }

		/// <summary>
		/// The state of the beta selector checkbox has changed
		/// </summary>
        protected void UpdateCheckBeta_Changed()
        {
            Prefs.UpdateCheckBeta = updateCheckBeta.Checked;

            // Both branches restart the check, so the new beta setting takes effect either way.
            if (updateCheckBeta.Checked)
                Updates.DoCheckForUpdates(); // Restart the check since we're now checking for the beta versions too
            else
                Updates.DoCheckForUpdates();

            Prefs.Save();
        }

        private void Help_Clicked()
        {
            Utils.launchLinkInBrowser("http://www.eldatro.example/manual/settings/updates.html");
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
                Config.ClearAllPersistentData();
            });

            InfoBox alert = new InfoBox();

            alert.Message = Loc.Localize("PreferencesCleared", "Preferences Cleared");
            alert.Explanation = Loc.Localize("PreferencesHaveBeenCleared", "The Preferences file has been cleared, returning all settings to their defaults.\n\nEldaTro will now exit. Please restart the program for the changes to take effect.");

            alert.AddButton(Loc.Localize("Quit", "Quit"));

            // 1000 is the return value for the first button added, here Quit.
            int result = alert.RunModal();

            // Quit program so Prefs.Save() doesn't overwrite changes
            if (result == 1000)
            {
                // Quitting at once keeps a later Prefs.Save from writing the old in-memory
                // settings back over the cleared file.
                NSApplication.SharedApplication.Terminate(new NSObject());
            }
        }

        /// <summary>
        /// Open local files folder in Finder
        /// </summary>
        private void OpenLocalDbsDir_Clicked()
        {
            System.Diagnostics.Process.Start(Config.LocalDbsPath);
        }

        /// <summary>
        /// Clear all batches
        /// </summary>
        private void ClearLocalDbs_Clicked()
        {
            // The confirmation appears only when batches exist; with no batches the reset runs at
            // once without asking.
            if (BatchDB.BatchCount() > 0)
            {
                // We have a dirty db - ask user if s/he really wants to trash all work

                string msg = Loc.Localize("ThisWillClearEverything", "This will clear all the metadata saved locally in batches. If you proceed you will lose all metadata not currently on the server.");

                msg = msg + "\n\n" + Loc.Localize("CannotBeUndone", "This cannot be undone, but it will let you work with new data rather than continuing with the current dataset.");

                msg = msg + "\n\n" + Loc.Localize("WillClearAllLocalData", "This will clear all the metadata saved to local files.");

                msg = msg + "\n\n" + Loc.Localize("CompleteBatchDBResetNotice", "This will do a complete reset equivalent to when the tool is first installed.");

                InfoBox alert = new InfoBox();

                alert.Message = Loc.Localize("IrreversibleDataLoss", "Doing this will cause IRREVERSIBLE DATA LOSS");
                alert.Explanation = msg;

                alert.AddButton(Loc.Localize("OK", "OK"));
                alert.AddButton(Loc.Localize("Cancel", "Cancel"));

                int result = alert.RunModal();

                // 1000 means the first button, OK; Cancel leaves all data untouched.
                if (result == 1000)
                {
                    // Every local store is reset together, and the SR catalog is replaced with an
                    // empty one and saved, so no store is left pointing at cleared data.
                    BatchDB.Reset();
                    ReleaseDB.Reset();
                    ImageDB.Reset();
                    VideoDB.Reset();
                    KeywordDB.Reset();
                    SuppDB.Reset();
                    WordPressDB.Reset();
                    SR.Catalog = new();
                    SR.Save();

                    InfoBox alert2 = new InfoBox();

                    alert2.Message = Loc.Localize("DataCleared", "Local files cleared");
                    alert2.Explanation = Loc.Localize("LocalDataCleared", "Local files have been cleared.\n\nEldaTro will now exit. Please restart the program.");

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
                BatchDB.Reset();
                ReleaseDB.Reset();
                ImageDB.Reset();
                VideoDB.Reset();
                KeywordDB.Reset();
                SuppDB.Reset();
                WordPressDB.Reset();
                SR.Catalog = new();
                SR.Save();

                InfoBox alert = new InfoBox();

                alert.Message = Loc.Localize("DataCleared", "Local files cleared");
                alert.Explanation = Loc.Localize("LocalDataCleared", "Local files have been cleared.\n\nEldaTro will now exit. Please restart the program.");

                alert.AddButton(Loc.Localize("Quit", "Quit"));

                alert.RunModal();

                NSApplication.SharedApplication.Terminate(new NSObject());
            }
        }

        private void DeleteV2Data_Clicked()
        {
            V2DB.Reset();
        }

        private void ImportV2DataNow_Clicked()
        {
            V2DB.DoImport();
        }

        private void ImportPortfolio_Clicked()
        {
            Portfolios.Instance.DoImport();
        }

        // ESP

        /// <summary>
        /// User has clicked the Log In button
        /// </summary>
        protected void LoginButtonESP_Clicked()
        {
            // A second click while a login is running is ignored, so two logins never run at once.
            if (ESP.LoginProgress.IsRunning)
                return;

            loginResultESP.Text = "";

            Credentials creds = accountSelectVM.Credentials;

            // An empty username stops here with a message and no login is attempted.
            if (string.IsNullOrEmpty(creds.Username))
            {
                loginResultESP.Text = Loc.Localize("EnterCredentials", "Please enter your credentials");

                return;
            }

            // Stop if trying the same username that has just failed login
            if ((creds.Username == ESP.Credentials.Username) && (!string.IsNullOrEmpty(ESP.LoginResult.Trim())))
            {
                InfoBox alert = new InfoBox();

                alert.Message = Loc.Localize("DuplicateLogin", "Duplicate login attempt");
                alert.Explanation = Loc.Localize("AttemptingLoginWithSameCreds", "You are attempting to log in with the same credentials just used but that failed. Please check your username and password.");

                alert.AddButton(Loc.Localize("OK", "OK"));

                alert.RunModal();

                return;
            }

            // The credentials are copied into ESP and saved before the login starts, so the login
            // uses what the user entered.
            ESP.Credentials.Assign(accountSelectVM.Credentials);

            // The button turns into Cancel while the login runs; LoginESP_Progressed restores it
            // once a result is shown.
            loginButtonESP.Text = Loc.Localize("Cancel", "Cancel");

            ESP.Credentials.Save();

            // Wait for the login/permit to happen
            ESP.LoginProgress.ExecAsync(ESP.GetAuthToken);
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

            // At 100 the result becomes "OK_User=" plus the credential file name without its
            // extension; for example, a file named "anna.json" gives "OK_User=anna".
            if (value == 100)
            {
                ESP.LoginResult = "OK_User=" + Path.GetFileNameWithoutExtension(ESP.Credentials.FilenameUNSECURE);
            }

            loginResultESP.Text = ESP.LoginResult.Trim();

            // Any non-empty result, success or failure, ends the attempt and brings back the Log
            // In label.
            if (!string.IsNullOrEmpty(loginResultESP.Text))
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

            loginStatusTextESP.Text = ESP.StatusMessage;

            cancelButtonESP.Visible = running;
        }

        // IST

        /// <summary>
        /// Verify IST credentials
        /// </summary>
        protected void VerifyCredentialsIST_Clicked()
        {
            Credentials newCreds = new Credentials(usernameIST.Text, passwordIST.Text, GetUnsecureIST(), GetSecureIST(), rememberPasswordIST.Checked);

            // The typed values are copied into IST.Credentials before the check, so DoCheckCreds
            // tests what the user entered.
            Credentials.Assign(IST.Credentials, newCreds);

            IST.Credentials.femail = usernameIST.Text;
            IST.Credentials.password = passwordIST.Text;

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
			Credentials newCreds = new Credentials(usernameGTY.Text, passwordGTY.Text, GetUnsecureGTY(), GetSecureGTY(), rememberPasswordGTY.Checked);

            // Same flow as the IST check, using the GTY fields.
            Credentials.Assign(GTY.Credentials, newCreds);

            GTY.Credentials.femail = usernameGTY.Text;
            GTY.Credentials.password = passwordGTY.Text;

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
            Credentials creds = accountSelectVM.Credentials;

            // ESP credentials are saved only when both username and password are filled in, so a
            // half-filled form never overwrites stored ones.
            if ((!string.IsNullOrEmpty(creds.Username)) && (!string.IsNullOrEmpty(creds.Password)))
            {
                ESP.Credentials.Assign(accountSelectVM.Credentials);
                ESP.Credentials.Save();
            }

            creds = IST.Credentials;

            if ((!string.IsNullOrEmpty(creds.Username)) && (!string.IsNullOrEmpty(creds.Password)))
            {
                // creds was already dereferenced on the line above, so this check cannot reach a
                // null value.
                if (creds != null)
                {
                    creds.rememberPW = rememberPasswordIST.Checked;

                    creds.femail = usernameIST.Text;
                    creds.password = passwordIST.Text;

                    // creds is IST.Credentials itself, so this assigns the object to itself; the
                    // checkbox and text field values were already written into it above.
                    Credentials.Assign(IST.Credentials, creds);
                    IST.Credentials.Save();
                }
            }

            creds = GTY.Credentials;

            if ((!string.IsNullOrEmpty(creds.Username)) && (!string.IsNullOrEmpty(creds.Password)))
            {
                if (creds != null)
                {
                    creds.rememberPW = rememberPasswordGTY.Checked;

                    creds.femail = usernameGTY.Text;
                    creds.password = passwordGTY.Text;

                    Credentials.Assign(GTY.Credentials, creds);
                    GTY.Credentials.Save();
                }
            }

            // Silent is set here and not restored, so DoEvent calls made afterwards are skipped.
            Silent = true;

            // general tab

            Prefs.UILanguage = LocalizationSupport.LanguageNames[uiLanguage.SelectedIndex];

            // Keyword language is stored as a three-letter code, converted from the two-letter
            // code at the same index, for example "en" to "eng".
            Prefs.KeywordLanguage = ISO639.Code1To3(LocalizationSupport.LanguageCodes[keywordLanguage.SelectedIndex]);

            Prefs.CopyImages = copyImages.Checked;
            Prefs.CopyIllustrations = copyIllustrations.Checked;
            Prefs.CopyVideo = copyVideo.Checked;
            Prefs.Submit = submit.Checked;
            
			ESP.RegionCode = uploadRegion.SelectedValue;

            ESP.DefaultCountry = defaultCountry.SelectedValue;
            // IST and GTY take the same country as ESP; they have no picker of their own here.
            IST.Country = ESP.DefaultCountry;
			GTY.Country = ESP.DefaultCountry;

            DoSilent(() =>
            {
                Prefs.KeywordsFromFilenames = textualSuggestions.Checked;
                Prefs.KeywordsFromImageAnalysis = visualSuggestions.Checked;
            });

            Prefs.Save();
        }

        public PreferencesVM()
		{
            panel = new GenericPanelVM();

            tabGeneral = new GenericLabelVM();
            _credentialsESP = new GenericLabelVM();
            _descriptionESP = new GenericLabelVM(); // rich text
            loginButtonESP = new GenericButtonVM(LoginButtonESP_Clicked);
            cancelButtonESP = new GenericButtonVM(CancelButtonESP_Clicked);
            helpESP = new GenericButtonVM(Help_Clicked);
            loginStatusImgESP = new GenericImageVM();
            loginStatusTextESP = new GenericLabelVM();
            loginProgressESP = new GenericProgressBarVM();
            loginResultESP = new GenericLabelVM();
            rememberPasswordESP = new GenericCheckBoxVM(); // Legacy only; not used

            _attentionIST = new GenericLabelVM("Attention");
            _onlyForBoardsIST = new GenericLabelVM("Only find boards sites");
            _credentialsIST = new GenericLabelVM();
            _usernameIST = new GenericLabelVM();
            usernameIST = new GenericTextBoxVM();
            _passwordIST = new GenericLabelVM();
            passwordIST = new GenericTextBoxVM();
            rememberPasswordIST = new GenericCheckBoxVM();
            verificationProgressIST = new GenericProgressBarVM();
            verificationResultIST = new GenericLabelVM();
            verifyCredentialsIST = new GenericButtonVM(VerifyCredentialsIST_Clicked);
            helpIST = new GenericButtonVM(Help_Clicked);

			_attentionGTY = new GenericLabelVM("Attention");
			_onlyForBoardsGTY = new GenericLabelVM("Only find boards sites");
            _credentialsGTY = new GenericLabelVM();
            _usernameGTY = new GenericLabelVM();
			usernameGTY = new GenericTextBoxVM();
            _passwordGTY = new GenericLabelVM();
			passwordGTY = new GenericTextBoxVM();
			rememberPasswordGTY = new GenericCheckBoxVM();
            verificationProgressGTY = new GenericProgressBarVM();
            verificationResultGTY = new GenericLabelVM();
			verifyCredentialsGTY = new GenericButtonVM(VerifyCredentialsGTY_Clicked);
            helpGTY = new GenericButtonVM(Help_Clicked);

            _language = new GenericLabelVM();
            _keywordLanguage = new GenericLabelVM();
            keywordLanguage = new GenericChoiceVM(LocalizationSupport.LanguageNames);
            _uiLanguage = new GenericLabelVM();
            uiLanguage = new GenericChoiceVM(LocalizationSupport.LanguageNames);

            // IndexOf gives -1 for an unknown saved code, which leaves the selection empty.
            if (keywordLanguage.SelectedIndex == -1)
                keywordLanguage.SelectedIndex = Prefs.KeywordLanguage.NullIfEmpty() == null ? LocalizationSupport.LanguageNames.IndexOf("English") : LocalizationSupport.LanguageCodes.IndexOf(ISO639.Code3To1(Prefs.KeywordLanguage));

            if (uiLanguage.SelectedIndex == -1)
                uiLanguage.SelectedIndex = Prefs.UILanguage.NullIfEmpty() == null ? LocalizationSupport.LanguageNames.IndexOf("English") : LocalizationSupport.LanguageNames.IndexOf(Prefs.UILanguage);

            _country = new GenericLabelVM();
            _defaultCountry = new GenericLabelVM();
            defaultCountry = new GenericChoiceVM(CountriesAndRegions.WebsiteNames());
            _uploadRegion = new GenericLabelVM();
            uploadRegion = new GenericChoiceVM(CountriesAndRegions.RegionNames());

            // An empty saved country picks the first website entry; an unknown one gives -1.
            if (defaultCountry.SelectedIndex == -1)
                defaultCountry.SelectedIndex = string.IsNullOrEmpty(ESP.DefaultCountry) ? 0 : CountriesAndRegions.WebsiteCodes().IndexOfString(ESP.DefaultCountry);
            if (uploadRegion.SelectedIndex == -1)
                uploadRegion.SelectedIndex = CountriesAndRegions.RegionCodes().IndexOfString(ESP.RegionCode);

            _fileHandling = new GenericLabelVM();
            copyImages = new GenericCheckBoxVM();
            copyIllustrations = new GenericCheckBoxVM();
            copyVideo = new GenericCheckBoxVM();
            _upload = new GenericLabelVM();
            submit = new GenericCheckBoxVM();

            tabAdvanced = new GenericLabelVM();
            _system = new GenericLabelVM();
            _netVersion = new GenericLabelVM();
            netVersion = new GenericLabelVM();
            _localDbsDir = new GenericLabelVM();
            localDbsDir = new GenericLabelVM();
            openLocalDbsDir = new GenericButtonVM(OpenLocalDbsDir_Clicked);
            clearPreferences = new GenericButtonVM(ClearPreferences_Clicked);
            clearLocalDbs = new GenericButtonVM(ClearLocalDbs_Clicked);
            _portfolioImport = new GenericLabelVM();
            _portfolioImported = new GenericLabelVM();
            portfolioImported = new GenericLabelVM();
            importPortfolio = new GenericButtonVM(ImportPortfolio_Clicked);

            darkTheme = new GenericCheckBoxVM();

            tabKeywords = new GenericLabelVM();
            _suggestionTypes = new GenericLabelVM();
            _textualSuggestions = new GenericLabelVM();
            textualSuggestions = new GenericCheckBoxVM();
            _visualSuggestions = new GenericLabelVM();
            visualSuggestions = new GenericCheckBoxVM();
            _colorSuggestions = new GenericLabelVM();
            colorSuggestions = new GenericCheckBoxVM();

            _suggestionCueCards = new GenericLabelVM();
            _cueCardIntro = new GenericLabelVM();
            _age = new GenericLabelVM();

            age = new GenericCheckBoxVM();
            femaleGender = new GenericCheckBoxVM();
            maleGender = new GenericCheckBoxVM();
            numberOfPeople = new GenericCheckBoxVM();
            composition = new GenericCheckBoxVM();
            viewpoint = new GenericCheckBoxVM();
            imageTechnique = new GenericCheckBoxVM();
            videoImageTechnique = new GenericCheckBoxVM();
            positiveEmotions = new GenericCheckBoxVM();
            negativeEmotions = new GenericCheckBoxVM();
            corona = new GenericCheckBoxVM();

            _suggestionOptions = new GenericLabelVM();
            _showPopularity = new GenericLabelVM();
            showPopularity = new GenericCheckBoxVM();
            _useShowMoreButtons = new GenericLabelVM();
            useShowMoreButtons = new GenericCheckBoxVM();

            tabUpdates = new GenericLabelVM();
            _softwareUpdates = new GenericLabelVM();
            updateStatus = new GenericLabelVM();
            updateDetails = new GenericLabelVM();
            updateCheckBeta = new GenericCheckBoxVM(UpdateCheckBeta_Changed);
            installNow = new GenericButtonVM(LaunchSoftUpdateAndExit);

            // Also set in OnLoad and ModelToView, so the latest Prefs values are applied when the
            // view loads.
            textualSuggestions.Checked = Prefs.KeywordsFromFilenames;
            visualSuggestions.Checked = Prefs.KeywordsFromImageAnalysis;

            accountSelectVM = new AccountSelectVM();
            ok = new GenericButtonVM(Ok_Clicked);
        }
    }
}
