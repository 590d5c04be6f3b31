/*
 * Binds the Preferences window's controls from its interface file to a PreferencesVM and controls
 * how the window closes. When AppKit loads the window, WindowDidLoad makes sure the tab view has
 * five items and wraps every outlet in an adapter stored on the VM under the same name.
 * NewDropDown first empties each pop-up down to a single blank item. The eight account buttons and
 * their companion controls go to the VM's account selection. Both Done events are then subscribed,
 * and Load is called last. Both Done paths close through the Close override, which unloads the VM
 * before the window goes; only the VM's own Done also saves, and it saves after the window has
 * closed.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;
using EldaTro.Shared;

namespace EldaTro
{
	/// <summary>
	/// The Preferences window: its controls are bound to a PreferencesVM, whose Accounts tab is the
	/// account selection in its Preferences mode.
	/// </summary>
	[Register ("PreferencesController")]
	public partial class PreferencesController : NSWindowController
	{
		/// <summary>
		/// The window's view model; its account part works in the Preferences mode.
		/// </summary>
		public readonly PreferencesVM VM = new PreferencesVM();

		/// <summary>
		/// The tabs in PreferencesTab order.
		/// </summary>
		const int TAB_COUNT = 5;
		/// <summary>
		/// Outlets are filled from the interface file when the window loads, so each is null until
		/// Window has been read; WindowDidLoad wraps each one into the VM member of the same name.
		/// </summary>
		[Outlet]
		AppKit.NSBox panel { get; set; }
		/// <summary>
		/// The ESP group has login and cancel buttons, a status image and a progress indicator
		/// rather than username and password fields; its status image is an NSButton and is wrapped
		/// as a ButtonVM.
		/// </summary>
		[Outlet]
		AppKit.NSBox _credentialsESP { get; set; }
		[Outlet]
		AppKit.NSBox _descriptionESP { get; set; }
		[Outlet]
		AppKit.NSButton loginButtonESP { get; set; }
		[Outlet]
		AppKit.NSButton cancelButtonESP { get; set; }
		[Outlet]
		AppKit.NSButton helpESP { get; set; }
		[Outlet]
		AppKit.NSButton loginStatusImgESP { get; set; }
		[Outlet]
		AppKit.NSBox loginStatusTextESP { get; set; }
		[Outlet]
		AppKit.NSProgressIndicator loginProgressESP { get; set; }
		[Outlet]
		AppKit.NSBox loginResultESP { get; set; }
		[Outlet]
		AppKit.NSButton rememberPasswordESP { get; set; }
		/// <summary>
		/// The IST and GTY groups have the same set of members and are bound in the same order in
		/// WindowDidLoad, so a change to one group's binding has a matching place in the other.
		/// </summary>
		[Outlet]
		AppKit.NSBox _attentionIST { get; set; }
		[Outlet]
		AppKit.NSBox _onlyForBoardsIST { get; set; }
		[Outlet]
		AppKit.NSBox _credentialsIST { get; set; }
		[Outlet]
		AppKit.NSBox _usernameIST { get; set; }
		[Outlet]
		AppKit.NSTextField usernameIST { get; set; }
		[Outlet]
		AppKit.NSBox _passwordIST { get; set; }
		[Outlet]
		AppKit.NSTextField passwordIST { get; set; }
		[Outlet]
		AppKit.NSButton rememberPasswordIST { get; set; }
		[Outlet]
		AppKit.NSProgressIndicator verificationProgressIST { get; set; }
		[Outlet]
		AppKit.NSBox verificationResultIST { get; set; }
		[Outlet]
		AppKit.NSButton verifyCredentialsIST { get; set; }
		[Outlet]
		AppKit.NSButton helpIST { get; set; }
		[Outlet]
		AppKit.NSBox _attentionGTY { get; set; }
		[Outlet]
		AppKit.NSBox _onlyForBoardsGTY { get; set; }
		[Outlet]
		AppKit.NSBox _credentialsGTY { get; set; }
		[Outlet]
		AppKit.NSBox _usernameGTY { get; set; }
		[Outlet]
		AppKit.NSTextField usernameGTY { get; set; }
		[Outlet]
		AppKit.NSBox _passwordGTY { get; set; }
		[Outlet]
		AppKit.NSTextField passwordGTY { get; set; }
		[Outlet]
		AppKit.NSButton rememberPasswordGTY { get; set; }
		[Outlet]
		AppKit.NSProgressIndicator verificationProgressGTY { get; set; }
		[Outlet]
		AppKit.NSBox verificationResultGTY { get; set; }
		[Outlet]
		AppKit.NSButton verifyCredentialsGTY { get; set; }
		[Outlet]
		AppKit.NSButton helpGTY { get; set; }
		/// <summary>
		/// Each pop-up outlet here is wrapped through NewDropDown, so any items the interface file
		/// gives it are discarded when the window loads.
		/// </summary>
		[Outlet]
		AppKit.NSBox _language { get; set; }
		[Outlet]
		AppKit.NSBox _keywordLanguage { get; set; }
		[Outlet]
		AppKit.NSPopUpButton keywordLanguage { get; set; }
		[Outlet]
		AppKit.NSBox _uiLanguage { get; set; }
		[Outlet]
		AppKit.NSPopUpButton uiLanguage { get; set; }
		[Outlet]
		AppKit.NSBox _country { get; set; }
		[Outlet]
		AppKit.NSBox _defaultCountry { get; set; }
		[Outlet]
		AppKit.NSPopUpButton defaultCountry { get; set; }
		[Outlet]
		AppKit.NSBox _uploadRegion { get; set; }
		[Outlet]
		AppKit.NSPopUpButton uploadRegion { get; set; }
		[Outlet]
		AppKit.NSBox _fileHandling { get; set; }
		[Outlet]
		AppKit.NSButton copyImages { get; set; }
		[Outlet]
		AppKit.NSButton copyIllustrations { get; set; }
		[Outlet]
		AppKit.NSButton copyVideo { get; set; }
		[Outlet]
		AppKit.NSBox _upload { get; set; }
		[Outlet]
		AppKit.NSButton submit { get; set; }
		[Outlet]
		AppKit.NSBox _system { get; set; }
		[Outlet]
		AppKit.NSBox _netVersion { get; set; }
		[Outlet]
		AppKit.NSBox netVersion { get; set; }
		[Outlet]
		AppKit.NSBox _localDbsDir { get; set; }
		[Outlet]
		AppKit.NSBox localDbsDir { get; set; }
		[Outlet]
		AppKit.NSButton openLocalDbsDir { get; set; }
		[Outlet]
		AppKit.NSButton clearPreferences { get; set; }
		[Outlet]
		AppKit.NSButton clearLocalDbs { get; set; }
		[Outlet]
		AppKit.NSBox _portfolioImport { get; set; }
		[Outlet]
		AppKit.NSBox _portfolioImported { get; set; }
		[Outlet]
		AppKit.NSBox portfolioImported { get; set; }
		[Outlet]
		AppKit.NSButton importPortfolio { get; set; }
		[Outlet]
		AppKit.NSButton deleteV2Data { get; set; }
		[Outlet]
		AppKit.NSButton importV2DataNow { get; set; }
		[Outlet]
		AppKit.NSButton darkTheme { get; set; }
		/// <summary>
		/// The suggestion controls come in pairs: an underscore-named NSBox beside a same-named
		/// button, each wrapped separately, the box as a BoxVM and the button as a CheckBoxVM.
		/// </summary>
		[Outlet]
		AppKit.NSBox _suggestionTypes { get; set; }
		[Outlet]
		AppKit.NSBox _textualSuggestions { get; set; }
		[Outlet]
		AppKit.NSButton textualSuggestions { get; set; }
		[Outlet]
		AppKit.NSBox _visualSuggestions { get; set; }
		[Outlet]
		AppKit.NSButton visualSuggestions { get; set; }
		[Outlet]
		AppKit.NSBox _colorSuggestions { get; set; }
		[Outlet]
		AppKit.NSButton colorSuggestions { get; set; }
		[Outlet]
		AppKit.NSBox _suggestionCueCards { get; set; }
		[Outlet]
		AppKit.NSBox _cueCardIntro { get; set; }
		[Outlet]
		AppKit.NSBox _age { get; set; }
		[Outlet]
		AppKit.NSButton age { get; set; }
		[Outlet]
		AppKit.NSBox _femaleGender { get; set; }
		[Outlet]
		AppKit.NSButton femaleGender { get; set; }
		[Outlet]
		AppKit.NSBox _maleGender { get; set; }
		[Outlet]
		AppKit.NSButton maleGender { get; set; }
		[Outlet]
		AppKit.NSBox _numberOfPeople { get; set; }
		[Outlet]
		AppKit.NSButton numberOfPeople { get; set; }
		[Outlet]
		AppKit.NSBox _composition { get; set; }
		[Outlet]
		AppKit.NSButton composition { get; set; }
		[Outlet]
		AppKit.NSBox _viewpoint { get; set; }
		[Outlet]
		AppKit.NSButton viewpoint { get; set; }
		[Outlet]
		AppKit.NSBox _imageTechnique { get; set; }
		[Outlet]
		AppKit.NSButton imageTechnique { get; set; }
		[Outlet]
		AppKit.NSBox _videoImageTechnique { get; set; }
		[Outlet]
		AppKit.NSButton videoImageTechnique { get; set; }
		[Outlet]
		AppKit.NSBox _positiveEmotions { get; set; }
		[Outlet]
		AppKit.NSButton positiveEmotions { get; set; }
		[Outlet]
		AppKit.NSBox _negativeEmotions { get; set; }
		[Outlet]
		AppKit.NSButton negativeEmotions { get; set; }
		[Outlet]
		AppKit.NSBox _corona { get; set; }
		[Outlet]
		AppKit.NSButton corona { get; set; }
		[Outlet]
		AppKit.NSBox _suggestionOptions { get; set; }
		[Outlet]
		AppKit.NSBox _showPopularity { get; set; }
		[Outlet]
		AppKit.NSButton showPopularity { get; set; }
		[Outlet]
		AppKit.NSBox _useShowMoreButtons { get; set; }
		[Outlet]
		AppKit.NSButton useShowMoreButtons { get; set; }
		/// <summary>
		/// updateCheckBeta is wrapped as a check box and installNow as a plain button; both are
		/// bound right after the fourth tab item.
		/// </summary>
		[Outlet]
		AppKit.NSBox _softwareUpdates { get; set; }
		[Outlet]
		AppKit.NSBox updateStatus { get; set; }
		[Outlet]
		AppKit.NSBox updateDetails { get; set; }
		[Outlet]
		AppKit.NSButton updateCheckBeta { get; set; }
		[Outlet]
		AppKit.NSButton installNow { get; set; }
		[Outlet]
		AppKit.NSButton ok { get; set; }
		/// <summary>
		/// Exactly eight account buttons; WindowDidLoad lists them in this order, so account0
		/// becomes list index 0 and account7 index 7.
		/// </summary>
		[Outlet]
		AppKit.NSButton account0 { get; set; }
		[Outlet]
		AppKit.NSButton account1 { get; set; }
		[Outlet]
		AppKit.NSButton account2 { get; set; }
		[Outlet]
		AppKit.NSButton account3 { get; set; }
		[Outlet]
		AppKit.NSButton account4 { get; set; }
		[Outlet]
		AppKit.NSButton account5 { get; set; }
		[Outlet]
		AppKit.NSButton account6 { get; set; }
		[Outlet]
		AppKit.NSButton account7 { get; set; }
		[Outlet]
		AppKit.NSButton addAccount { get; set; }
		[Outlet]
		AppKit.NSButton restart { get; set; }
		[Outlet]
		AppKit.NSButton showAtStartup { get; set; }
		[Outlet]
		AppKit.NSBox accountsBox { get; set; }
		/// <summary>
		/// Items of this tab view are reached by fixed index: by the PreferencesTab value in
		/// SelectTab, and by indices 0 to 3 in WindowDidLoad.
		/// </summary>
		[Outlet]
		AppKit.NSTabView tabView { get; set; }
		/// <summary>
		/// Shows the given tab; the window loads first if it has not yet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SelectTab(PreferencesTab tab)
		{
			// If loading gives no window, tabView and the VM bindings were never set up, so the
			// method returns without selecting anything.
			if (Window == null)
				return;
			// The enum value is used directly as the item index, so a tab whose value is 3 selects
			// the fourth item; this holds only while PreferencesTab values follow the item order
			// and stay below TAB_COUNT, otherwise SelectAt gets an index with no item.
			tabView.SelectAt((int)tab);
		}

		/// <summary>
		/// Runs once, when the window first loads, after every outlet has been set; the event
		/// handlers are attached here, so they are attached once per controller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void WindowDidLoad()
		{
			// Every control of the window is bound to the view model, then the view model loads.
			base.WindowDidLoad();
			// The tab items come from the interface file; any that are missing are added.
			while (tabView.TabViewItems.Length < TAB_COUNT)
				tabView.Add(new NSTabViewItem());
			// The fixed indices 0 to 3 used below need at least four tab items, and the loop above
			// guarantees five; an item added by that loop is blank.
			VM.panel = new BoxVM(panel);
			// Tab items and their controls are interleaved: item 0, then its controls, and so on
			// up to item 3 at tabUpdates; the fifth item is not wrapped here.
			VM.tabGeneral = new TabViewItemVM(tabView.TabViewItems[0]);
			VM._credentialsESP = new BoxVM(_credentialsESP);
			VM._descriptionESP = new BoxVM(_descriptionESP);
			VM.loginButtonESP = new ButtonVM(loginButtonESP);
			VM.cancelButtonESP = new ButtonVM(cancelButtonESP);
			VM.helpESP = new ButtonVM(helpESP);
			VM.loginStatusImgESP = new ButtonVM(loginStatusImgESP);
			VM.loginStatusTextESP = new BoxVM(loginStatusTextESP);
			VM.loginProgressESP = new ProgressBarVM(loginProgressESP);
			VM.loginResultESP = new BoxVM(loginResultESP);
			// The rememberPassword buttons are wrapped as check boxes, like copyImages and submit
			// further down, while other NSButton outlets get a ButtonVM; the outlet type alone
			// does not decide the wrapper.
			VM.rememberPasswordESP = new CheckBoxVM(rememberPasswordESP);
			VM._attentionIST = new BoxVM(_attentionIST);
			VM._onlyForBoardsIST = new BoxVM(_onlyForBoardsIST);
			VM._credentialsIST = new BoxVM(_credentialsIST);
			VM._usernameIST = new BoxVM(_usernameIST);
			VM.usernameIST = new TextFieldVM(usernameIST);
			VM._passwordIST = new BoxVM(_passwordIST);
			VM.passwordIST = new TextFieldVM(passwordIST);
			VM.rememberPasswordIST = new CheckBoxVM(rememberPasswordIST);
			VM.verificationProgressIST = new ProgressBarVM(verificationProgressIST);
			VM.verificationResultIST = new BoxVM(verificationResultIST);
			VM.verifyCredentialsIST = new ButtonVM(verifyCredentialsIST);
			VM.helpIST = new ButtonVM(helpIST);
			VM._attentionGTY = new BoxVM(_attentionGTY);
			VM._onlyForBoardsGTY = new BoxVM(_onlyForBoardsGTY);
			VM._credentialsGTY = new BoxVM(_credentialsGTY);
			VM._usernameGTY = new BoxVM(_usernameGTY);
			VM.usernameGTY = new TextFieldVM(usernameGTY);
			VM._passwordGTY = new BoxVM(_passwordGTY);
			VM.passwordGTY = new TextFieldVM(passwordGTY);
			VM.rememberPasswordGTY = new CheckBoxVM(rememberPasswordGTY);
			VM.verificationProgressGTY = new ProgressBarVM(verificationProgressGTY);
			VM.verificationResultGTY = new BoxVM(verificationResultGTY);
			VM.verifyCredentialsGTY = new ButtonVM(verifyCredentialsGTY);
			VM.helpGTY = new ButtonVM(helpGTY);
			VM._language = new BoxVM(_language);
			VM._keywordLanguage = new BoxVM(_keywordLanguage);
			// NewDropDown empties the pop-up first, so the VM starts from a list holding only the
			// blank item 0.
			VM.keywordLanguage = NewDropDown(keywordLanguage);
			VM._uiLanguage = new BoxVM(_uiLanguage);
			VM.uiLanguage = NewDropDown(uiLanguage);
			VM._country = new BoxVM(_country);
			VM._defaultCountry = new BoxVM(_defaultCountry);
			VM.defaultCountry = NewDropDown(defaultCountry);
			VM._uploadRegion = new BoxVM(_uploadRegion);
			VM.uploadRegion = NewDropDown(uploadRegion);
			VM._fileHandling = new BoxVM(_fileHandling);
			VM.copyImages = new CheckBoxVM(copyImages);
			VM.copyIllustrations = new CheckBoxVM(copyIllustrations);
			VM.copyVideo = new CheckBoxVM(copyVideo);
			VM._upload = new BoxVM(_upload);
			VM.submit = new CheckBoxVM(submit);
			VM.tabAdvanced = new TabViewItemVM(tabView.TabViewItems[1]);
			VM._system = new BoxVM(_system);
			VM._netVersion = new BoxVM(_netVersion);
			VM.netVersion = new BoxVM(netVersion);
			VM._localDbsDir = new BoxVM(_localDbsDir);
			VM.localDbsDir = new BoxVM(localDbsDir);
			VM.openLocalDbsDir = new ButtonVM(openLocalDbsDir);
			VM.clearPreferences = new ButtonVM(clearPreferences);
			VM.clearLocalDbs = new ButtonVM(clearLocalDbs);
			VM._portfolioImport = new BoxVM(_portfolioImport);
			VM._portfolioImported = new BoxVM(_portfolioImported);
			VM.portfolioImported = new BoxVM(portfolioImported);
			VM.importPortfolio = new ButtonVM(importPortfolio);
			VM.deleteV2Data = new ButtonVM(deleteV2Data);
			VM.importV2DataNow = new ButtonVM(importV2DataNow);
			VM.darkTheme = new CheckBoxVM(darkTheme);
			VM.tabKeywords = new TabViewItemVM(tabView.TabViewItems[2]);
			VM._suggestionTypes = new BoxVM(_suggestionTypes);
			VM._textualSuggestions = new BoxVM(_textualSuggestions);
			VM.textualSuggestions = new CheckBoxVM(textualSuggestions);
			VM._visualSuggestions = new BoxVM(_visualSuggestions);
			VM.visualSuggestions = new CheckBoxVM(visualSuggestions);
			VM._colorSuggestions = new BoxVM(_colorSuggestions);
			VM.colorSuggestions = new CheckBoxVM(colorSuggestions);
			VM._suggestionCueCards = new BoxVM(_suggestionCueCards);
			VM._cueCardIntro = new BoxVM(_cueCardIntro);
			VM._age = new BoxVM(_age);
			VM.age = new CheckBoxVM(age);
			VM._femaleGender = new BoxVM(_femaleGender);
			VM.femaleGender = new CheckBoxVM(femaleGender);
			VM._maleGender = new BoxVM(_maleGender);
			VM.maleGender = new CheckBoxVM(maleGender);
			VM._numberOfPeople = new BoxVM(_numberOfPeople);
			VM.numberOfPeople = new CheckBoxVM(numberOfPeople);
			VM._composition = new BoxVM(_composition);
			VM.composition = new CheckBoxVM(composition);
			VM._viewpoint = new BoxVM(_viewpoint);
			VM.viewpoint = new CheckBoxVM(viewpoint);
			VM._imageTechnique = new BoxVM(_imageTechnique);
			VM.imageTechnique = new CheckBoxVM(imageTechnique);
			VM._videoImageTechnique = new BoxVM(_videoImageTechnique);
			VM.videoImageTechnique = new CheckBoxVM(videoImageTechnique);
			VM._positiveEmotions = new BoxVM(_positiveEmotions);
			VM.positiveEmotions = new CheckBoxVM(positiveEmotions);
			VM._negativeEmotions = new BoxVM(_negativeEmotions);
			VM.negativeEmotions = new CheckBoxVM(negativeEmotions);
			VM._corona = new BoxVM(_corona);
			VM.corona = new CheckBoxVM(corona);
			VM._suggestionOptions = new BoxVM(_suggestionOptions);
			VM._showPopularity = new BoxVM(_showPopularity);
			VM.showPopularity = new CheckBoxVM(showPopularity);
			VM._useShowMoreButtons = new BoxVM(_useShowMoreButtons);
			VM.useShowMoreButtons = new CheckBoxVM(useShowMoreButtons);
			VM.tabUpdates = new TabViewItemVM(tabView.TabViewItems[3]);
			VM._softwareUpdates = new BoxVM(_softwareUpdates);
			VM.updateStatus = new BoxVM(updateStatus);
			VM.updateDetails = new BoxVM(updateDetails);
			VM.updateCheckBeta = new CheckBoxVM(updateCheckBeta);
			VM.installNow = new ButtonVM(installNow);
			VM.ok = new ButtonVM(ok);

			// The Accounts tab: the eight account buttons and the account controls.
			VM.accountSelectVM.accountButtons = new List<IButtonVM> {
				new ButtonVM(account0), new ButtonVM(account1), new ButtonVM(account2), new ButtonVM(account3),
				new ButtonVM(account4), new ButtonVM(account5), new ButtonVM(account6), new ButtonVM(account7),
			};
			// The account selection gets its controls from this same window; the list above is
			// built in account0 to account7 order, which fixes which button each index means.
			VM.accountSelectVM.addAccount = new ButtonVM(addAccount);
			VM.accountSelectVM.restart = new ButtonVM(restart);
			VM.accountSelectVM.showAtStartup = new CheckBoxVM(showAtStartup);
			VM.accountSelectVM.accountsBox = new BoxVM(accountsBox);
			// Mode is set after all of the selection's controls are assigned and before VM.Load
			// runs.
			VM.accountSelectVM.Mode = AccountSelectMode.Preferences;

			// Done saves the settings and closes; after moving into another account the window
			// closes without saving, since its controls show the account that was left.
			VM.Done += Done;
			// Close here is the override below, so this path unloads the VM but never reaches the
			// Save that Done adds.
			VM.accountSelectVM.Done += Close;
			// Handlers run in the order they were added, so AppDelegate.CompanyBound runs only
			// after the window has closed and the VM has been unloaded.
			VM.accountSelectVM.Done += AppDelegate.CompanyBound;
			// Load comes after every wrapper and every handler is in place, so a Done raised while
			// loading already reaches the handlers above.
			VM.Load();
		}

		/// <summary>
		/// Handles only the VM's Done; every other way of closing ends with Unload and no Save.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Done()
		{
			// Save leaves the view model silent, so the window is closed (and the view model
			// unloaded) first.
			Close();
			// If Save throws, the window is already closed and the VM already unloaded.
			VM.Save();
		}

		/// <summary>
		/// Each close that the controller starts itself passes through here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Close()
		{
			// Unload runs while the window and its controls still exist, before base.Close takes
			// the window down.
			VM.Unload();
			base.Close();
		}

		/// <summary>
		/// A dropdown over the popup button; item 0 is the placeholder DropDownVM expects.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static DropDownVM<string> NewDropDown(NSPopUpButton popUpButton)
		{
			// Items set in the interface file are dropped, so the list always starts from the same
			// state.
			popUpButton.RemoveAllItems();
			// The blank title becomes item 0; any items added later follow it.
			popUpButton.AddItem("");
			return new DropDownVM<string>(popUpButton);
		}
	}
}
