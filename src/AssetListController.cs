using System;
using System.CodeDom.Compiler;
using System.Runtime.Versioning;
using AppKit;
using Foundation;
using ImageKit;
using ObjCRuntime;
using EldaTro.Shared;
using SkiaSharp;
using WebKit;
using System.ComponentModel;
using CoreGraphics;
using NReco.VideoConverter;
using System.Runtime.CompilerServices;

namespace EldaTro
{
    /// <summary>
    /// The registered name is what Objective-C and the nib see, so it must stay
    /// "AssetListController" even if the C# class is renamed, or the nib will not find this
    /// controller.
    /// </summary>
    [Register("AssetListController")]
    public class AssetListController : NSDMViewController
    {
        /// <summary>
        /// NoInlining keeps each method as a separate call target.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReleaseDesignerOutlets()
        {
        }

        /// <summary>
        /// Signature matches a standard .NET event handler, so it can be attached to any
        /// EventHandler event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void avw(object s, EventArgs e) { }

        #region Event Handling
        /// <summary>
        /// Handlers in this region are wired to view-model and control events, so their parameter
        /// lists must keep matching those event delegates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Grid_Changed()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Grid_SelectionChanged()
        {
        }

        /// <summary>
        /// Runs once the nib has connected the outlets, so outlet values can be relied on from this
        /// point but not before it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAwakeFromNib()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnUnload()
        {
        }

        /// <summary>
        /// Overrides the base controller's refresh entry point; callers reach it through
        /// NSDMViewController.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Refresh()
        {
        }

        /// <summary>
        /// Takes the base PersistableObject type because the override signature is fixed by
        /// NSDMViewController.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SelectItem(PersistableObject item)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ViewSelectorVM_Changed()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Phrases_LanguageChanged()
        {
        }

        /// <summary>
        /// Standard INotifyPropertyChanged handler; e.PropertyName identifies which slider property
        /// changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SliderHandler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssetsFormVM_CountsPanelChanged()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RepositionFilterButtons()
        {
        }

        /// <summary>
        /// The argument is a tab index, so its range follows the number of tabs in the edit panel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetEditMode(int tabIdx)
        {
        }

        /// <summary>
        /// The selector "event:" is how Objective-C reaches this method; renaming the C# method is
        /// harmless, but changing the Export string breaks any sender that uses the selector.
        /// </summary>
        [Export("event:")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void event_(NSString message)
        {
        }

        /// <summary>
        /// "copy:" is the standard AppKit copy action; Edit menu items and Command-C reach it
        /// through the responder chain while this controller is in that chain.
        /// </summary>
        [Export("copy:")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void copy(NSObject sender)
        {
        }

        /// <summary>
        /// "paste:" is the standard AppKit paste action, routed through the responder chain like
        /// copy:.
        /// </summary>
        [Export("paste:")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void paste(NSObject sender)
        {
        }

        /// <summary>
        /// Exporting "keyDown:" makes this the NSResponder key handler for this controller; key
        /// events it takes here are not passed further along the chain by AppKit.
        /// </summary>
        [Export("keyDown:")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void keyDown(NSEvent theEvent)
        {
        }
        #endregion

        #region Outlets
        /// <summary>
        /// Outlet names are matched by string to the nib's connections, so renaming one without
        /// updating the nib leaves that connection unset when the nib loads.
        /// </summary>
        [Outlet]
        private NSTextField _alternateID { set { } }

        [Outlet]
        private NSTextField _briefOrEventID { set { } }

        [Outlet]
        private NSTextField _city { set { } }

        [Outlet]
        private NSTextField _collection { set { } }

        [Outlet]
        private NSTextField _copyright { set { } }

        [Outlet]
        private NSTextField _creditLine { set { } }

        [Outlet]
        private NSTextField _description { set { } }

        [Outlet]
        private NSTextField _descriptionInfo { set { } }

        [Outlet]
        private NSTextField _editorialUseOnly { set { } }

        [Outlet]
        private NSTextField _exclusiveToTaldalia { set { } }

        /// <summary>
        /// Tab items are outlets too, so the tab view's tab set must keep containing them for these
        /// connections to resolve.
        /// </summary>
        [Outlet]
        private NSTabViewItem _generalTab { set { } }

        [Outlet]
        private NSTextField _iptcCategory { set { } }

        [Outlet]
        private NSTextField _keywords { set { } }

        [Outlet]
        private NSTabViewItem _keywordsTab { set { } }

        [Outlet]
        private NSTextField _noSelectHelpText { set { } }

        [Outlet]
        private NSTextField _parentSource { set { } }

        [Outlet]
        private NSTextField _preferredLicense { set { } }

        [Outlet]
        private NSTextField _providerName { set { } }

        [Outlet]
        private NSTextField _providerTitle { set { } }

        [Outlet]
        private NSTextField _provinceState { set { } }

        [Outlet]
        private NSTextField _pulledReason { set { } }

        [Outlet]
        private NSTextField _rank { set { } }

        [Outlet]
        private NSTextField _readyForSale { set { } }

        [Outlet]
        private NSTabViewItem _releasesTab { set { } }

        [Outlet]
        private NSTextField _riskCategory { set { } }

        [Outlet]
        private NSTextField _selectedFileCount { set { } }

        [Outlet]
        private NSTextField _shootCountry { set { } }

        [Outlet]
        private NSTextField _shootDate { set { } }

        [Outlet]
        private NSTextField _shootDateReflect { set { } }

        [Outlet]
        private NSTextField _shotSpeed { set { } }

        [Outlet]
        private NSTextField _siteDestination { set { } }

        [Outlet]
        private NSTextField _source { set { } }

        [Outlet]
        private NSTextField _tags { set { } }

        [Outlet]
        private NSTextField _terms { set { } }

        [Outlet]
        private NSTextField _title { set { } }

        [Outlet]
        private NSTextField _visualColor { set { } }

        /// <summary>
        /// Outlets from here on are the editable controls; most text fields above act as labels for
        /// a control of the same name without the leading underscore.
        /// </summary>
        [Outlet]
        private NSButton addKeywords { set { } }

        [Outlet]
        private NSComboBox alternateID { set { } }

        /// <summary>
        /// Each "Status" image view sits beside the field of the same base name, one per field.
        /// </summary>
        [Outlet]
        private NSDMImageView alternateIDStatus { set { } }

        [Outlet]
        private NSComboBox briefOrEventID { set { } }

        [Outlet]
        private NSDMImageView briefOrEventIDStatus { set { } }

        [Outlet]
        private NSComboBox city { set { } }

        [Outlet]
        private NSDMImageView cityStatus { set { } }

        /// <summary>
        /// Fields with a fixed choice list are NSPopUpButtons paired with a "Placeholder" combo box
        /// of the same base name.
        /// </summary>
        [Outlet]
        private NSPopUpButton collection { set { } }

        [Outlet]
        private NSComboBox collectionPlaceholder { set { } }

        [Outlet]
        private NSDMImageView collectionStatus { set { } }

        [Outlet]
        private NSComboBox copyright { set { } }

        [Outlet]
        private NSDMImageView copyrightStatus { set { } }

        [Outlet]
        private NSButton creativeIllustrationCount { set { } }

        [Outlet]
        private NSButton creativeImageCount { set { } }

        [Outlet]
        private NSButton creativeVideoCount { set { } }

        [Outlet]
        private NSComboBox creditLine { set { } }

        [Outlet]
        private NSDMImageView creditLineStatus { set { } }

        [Outlet]
        private NSButton deleteAllTags { set { } }

        [Outlet]
        private NSButton deleteAllTerms { set { } }

        /// <summary>
        /// The description is an NSTextView rather than a combo box, so it does not share the
        /// combo-box API the other text fields use.
        /// </summary>
        [Outlet]
        private NSTextView description { set { } }

        [Outlet]
        private NSDMImageView descriptionStatus { set { } }

        /// <summary>
        /// A tab view switching between the edit form and an empty-selection view.
        /// </summary>
        [Outlet]
        private NSTabView editFormOrEmptySelector { set { } }

        [Outlet]
        private NSSplitView editKeywordSplitter { set { } }

        [Outlet]
        private NSButton editorialImageCount { set { } }

        [Outlet]
        private NSButton editorialUseOnly { set { } }

        [Outlet]
        private NSButton editorialVideoCount { set { } }

        [Outlet]
        private NSSplitView editSplitter { set { } }

        [Outlet]
        private NSView editView { set { } }

        [Outlet]
        private NSButton exclusiveToTaldalia { set { } }

        /// <summary>
        /// NSDMTableView is the asset list; grid events feed Grid_Changed and
        /// Grid_SelectionChanged.
        /// </summary>
        [Outlet]
        private NSDMTableView grid { set { } }

        [Outlet]
        private NSPopUpButton iptcCategory { set { } }

        [Outlet]
        private NSComboBox iptcCategoryPlaceholder { set { } }

        [Outlet]
        private NSDMImageView iptcCategoryStatus { set { } }

        [Outlet]
        private NSTextField itemCount { set { } }

        [Outlet]
        private NSTextField keywordField { set { } }

        [Outlet]
        private NSSplitView keywordInputSplitter { set { } }

        [Outlet]
        private NSSegmentedControl keywordRefineType { set { } }

        [Outlet]
        private NSSplitView mainSplitter { set { } }

        [Outlet]
        private NSSegmentedControl mode { set { } }

        [Outlet]
        private NSButton notShownCount { set { } }

        [Outlet]
        private NSPopUpButton parentSource { set { } }

        [Outlet]
        private NSComboBox parentSourcePlaceholder { set { } }

        [Outlet]
        private NSDMImageView parentSourceStatus { set { } }

        [Outlet]
        private NSPopUpButton preferredLicense { set { } }

        [Outlet]
        private NSComboBox preferredLicensePlaceholder { set { } }

        [Outlet]
        private NSDMImageView preferredLicenseStatus { set { } }

        [Outlet]
        private NSTabView previewSelector { set { } }

        [Outlet]
        private NSSlider previewSlider { set { } }

        [Outlet]
        private NSComboBox providerName { set { } }

        [Outlet]
        private NSDMImageView providerNameStatus { set { } }

        [Outlet]
        private NSPopUpButton providerTitle { set { } }

        [Outlet]
        private NSComboBox providerTitlePlaceholder { set { } }

        [Outlet]
        private NSDMImageView providerTitleStatus { set { } }

        [Outlet]
        private NSComboBox provinceState { set { } }

        [Outlet]
        private NSDMImageView provinceStateStatus { set { } }

        [Outlet]
        private NSPopUpButton pulledReason { set { } }

        [Outlet]
        private NSComboBox pulledReasonPlaceholder { set { } }

        [Outlet]
        private NSDMImageView pulledReasonStatus { set { } }

        [Outlet]
        private NSPopUpButton rank { set { } }

        [Outlet]
        private NSComboBox rankPlaceholder { set { } }

        [Outlet]
        private NSDMImageView rankStatus { set { } }

        [Outlet]
        private NSButton readyForSale { set { } }

        /// <summary>
        /// The release grid is a plain NSTableView, unlike the main grid.
        /// </summary>
        [Outlet]
        private NSTableView releaseGrid { set { } }

        [Outlet]
        private NSDMImageView releaseStatus { set { } }

        [Outlet]
        private NSPopUpButton riskCategory { set { } }

        [Outlet]
        private NSComboBox riskCategoryPlaceholder { set { } }

        [Outlet]
        private NSDMImageView riskCategoryStatus { set { } }

        [Outlet]
        private NSSearchField searchRelease { set { } }

        [Outlet]
        private NSPopUpButton shootCountry { set { } }

        [Outlet]
        private NSComboBox shootCountryPlaceholder { set { } }

        [Outlet]
        private NSDMImageView shootCountryStatus { set { } }

        [Outlet]
        private NSComboBox shootDate { set { } }

        [Outlet]
        private NSDMImageView shootDateStatus { set { } }

        [Outlet]
        private NSPopUpButton shotSpeed { set { } }

        [Outlet]
        private NSComboBox shotSpeedPlaceholder { set { } }

        [Outlet]
        private NSDMImageView shotSpeedStatus { set { } }

        [Outlet]
        private NSButton showAllReleases { set { } }

        [Outlet]
        private NSPopUpButton siteDestination { set { } }

        [Outlet]
        private NSComboBox siteDestinationPlaceholder { set { } }

        [Outlet]
        private NSDMImageView siteDestinationStatus { set { } }

        [Outlet]
        private NSPopUpButton source { set { } }

        [Outlet]
        private NSComboBox sourcePlaceholder { set { } }

        [Outlet]
        private NSDMImageView sourceStatus { set { } }

        [Outlet]
        private NSSegmentedControl status { set { } }

        [Outlet]
        private NSButton suggestionPrefs { set { } }

        [Outlet]
        private NSTabView tabPanel { set { } }

        [Outlet]
        private NSDMScrollView tagPanel { set { } }

        [Outlet]
        private NSDMScrollView termPanel { set { } }

        [Outlet]
        private NSDMImageView termsStatus { set { } }

        [Outlet]
        private NSImageView thumbnail { set { } }

        [Outlet]
        private NSSlider thumbnailSlider { set { } }

        [Outlet]
        private NSTextField thumbnailTimecode { set { } }

        [Outlet]
        private NSScrollView thumbScrollPanel { set { } }

        [Outlet]
        private NSTabView thumbSelector { set { } }

        /// <summary>
        /// ImageKit browser view used for the wrapped thumbnail layout; the scroll panel above
        /// holds the other layout, and thumbSelector chooses between the two.
        /// </summary>
        [Outlet]
        private IKImageBrowserView thumbWrapPanel { set { } }

        [Outlet]
        private NSComboBox title { set { } }

        [Outlet]
        private NSDMImageView titleStatus { set { } }

        [Outlet]
        private NSSegmentedControl type { set { } }

        [Outlet]
        private NSSegmentedControl viewSelector { set { } }

        [Outlet]
        private NSPopUpButton visualColor { set { } }

        [Outlet]
        private NSComboBox visualColorPlaceholder { set { } }

        [Outlet]
        private NSDMImageView visualColorStatus { set { } }

        /// <summary>
        /// Two WebKit WebViews hold HTML info and stats panels.
        /// </summary>
        [Outlet]
        private WebView webViewInfo { set { } }

        [Outlet]
        private WebView webViewStats { set { } }
        #endregion
    }
}
