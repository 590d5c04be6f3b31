using Foundation;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EldaTro
{
    [Register ("AssetsWindowController")]
    public class AssetsWindowController : AppKit.NSWindowController
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ShowWindow(NSObject sender) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WindowDidLoad() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SliderHandler_PropertyChanged(object sender, PropertyChangedEventArgs e) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssetsFormVM_CountsPanelChanged() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ToggleReleasePanel_Activated(object sender, EventArgs e) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateReleasePaneVisibility(bool initialDisplay) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Export("copy:")]
        public void copy(Foundation.NSObject sender) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReleaseDesignerOutlets() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnControlEvent(object s, EventArgs e) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnSecondaryControlEvent(object s, EventArgs e) {
        }

        [Outlet]
        private AppKit.NSTextField _alternateID { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _briefOrEventID { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _city { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _collection { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _copyright { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _creditLine { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _description { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _descriptionInfo { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _editorialUseOnly { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _exclusiveToGetty { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _generalTab { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _iptcCategory { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _keywords { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _keywordsTab { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _noSelectHelpText { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _parentSource { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _preferredLicense { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _providerName { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _providerTitle { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _provinceState { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _pulledReason { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _rank { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _readyForSale { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _releasesTab { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _riskCategory { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _selectedFileCount { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _shootCountry { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _shootDate { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _shootDateReflect { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _shotSpeed { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _siteDestination { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _source { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _tags { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _terms { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _title { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField _visualColor { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton addKeywords { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton addModelReleases { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton addPropertyReleases { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox alternateID { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView alternateIDStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox briefOrEventID { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView briefOrEventIDStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox city { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView cityStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton close { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSPopUpButton collection { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox collectionPlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView collectionStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox copyright { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView copyrightStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton creativeIllustrationCount { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton creativeImageCount { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton creativeVideoCount { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox creditLine { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView creditLineStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton deleteAllTags { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton deleteAllTerms { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextView description { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView descriptionStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTabView editFormOrEmptySelector { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSSplitView editKeywordSplitter { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton editorialImageCount { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton editorialUseOnly { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton editorialVideoCount { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSSplitView editSplitter { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton exclusiveToGetty { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton hideReleases { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSPopUpButton iptcCategory { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox iptcCategoryPlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView iptcCategoryStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField keywordField { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSSplitView keywordInputSplitter { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSSegmentedControl keywordRefineType { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField lastAction { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSSplitView mainSplitter { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton notShownCount { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSPopUpButton parentSource { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox parentSourcePlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView parentSourceStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSPopUpButton preferredLicense { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox preferredLicensePlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView preferredLicenseStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox providerName { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView providerNameStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSPopUpButton providerTitle { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox providerTitlePlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView providerTitleStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox provinceState { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView provinceStateStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSPopUpButton pulledReason { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox pulledReasonPlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView pulledReasonStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSPopUpButton rank { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox rankPlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView rankStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton readyForSale { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMButton redo { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTableView releaseGrid { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView releaseStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSPopUpButton riskCategory { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox riskCategoryPlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView riskCategoryStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSSearchField searchRelease { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton selectNext { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton selectPrevious { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSPopUpButton shootCountry { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox shootCountryPlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView shootCountryStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox shootDate { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView shootDateStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSPopUpButton shotSpeed { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox shotSpeedPlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView shotSpeedStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton showAllReleases { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton showReleases { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSPopUpButton siteDestination { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox siteDestinationPlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView siteDestinationStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSSlider sizeSlider { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSPopUpButton source { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox sourcePlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView sourceStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSButton suggestionPrefs { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMScrollView tagPanel { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMScrollView termPanel { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView termsStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSImageView thumbnail { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSSlider thumbnailSlider { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTextField thumbnailTimecode { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSScrollView thumbScrollPanel { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSTabView thumbSelector { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private ImageKit.IKImageBrowserView thumbWrapPanel { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox title { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView titleStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMButton undo { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSBox undoPanel { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSPopUpButton visualColor { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private AppKit.NSComboBox visualColorPlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
        [Outlet]
        private NSDMImageView visualColorStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }
    }
}
