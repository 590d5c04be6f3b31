using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using ImageKit;
using EldaTro.Shared;

namespace EldaTro
{
	public static partial class AppManager
	{
		/// <summary>
		/// The assets the editor shows now (its last digest; none before it showed one).
		/// </summary>
		public static Task<AssetDigest> CurrentAssets => Task.FromResult(AssetSelection.Digest ?? new AssetDigest(new List<Asset>()));

		/// <summary>
		/// The application delegate, which holds the main menu.
		/// </summary>
		public static AppDelegate GUI => NSApplication.SharedApplication.Delegate as AppDelegate;
	}

	public partial class AppDelegate
	{
		/// <summary>
		/// The main menu's File menu.
		/// </summary>
		public NSMenuItem FileMenu => menuFile;
	}

	/// <summary>
	/// The release pane's table: one row per release the pane shows, its name, and a box ticked
	/// where the edited assets refer to it; ticking the box assigns the release (or takes it off).
	/// </summary>
	public class ReleasePaneSource : NSTableViewDataSource
	{
		readonly Shared.AssetsReleasePaneVM Pane;

		public ReleasePaneSource(Shared.AssetsReleasePaneVM pane) => Pane = pane;

		public override nint GetRowCount(NSTableView tableView) => Pane.Items.Count;

		/// <summary>
		/// The box column (identifier "IsSelected") gives the tick, the others the release's name.
		/// </summary>
		[Export("tableView:objectValueForTableColumn:row:")]
		public NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			Release release = Pane.Items[(int)row];
			return tableColumn?.Identifier == nameof(Release.IsSelected) ? new NSNumber(Pane.Selected(release) ? 1 : 0) : new NSString(release.Name ?? "");
		}

		[Export("tableView:setObjectValue:forTableColumn:row:")]
		public void SetObjectValue(NSTableView tableView, NSObject value, NSTableColumn tableColumn, nint row)
		{
			if (row >= 0 && row < Pane.Items.Count)
				Pane.ToggleSelection(Pane.Items[(int)row]);
		}
	}

	/// <summary>
	/// A drop-down whose first item is the empty placeholder: the general pane's choices keep it
	/// when their items are bound again.
	/// </summary>
	public class PlaceholderChoiceVM : IChoiceVM
	{
		readonly NSPopUpButton PopUp;
		readonly IChoiceVM Choice;

		public PlaceholderChoiceVM(NSPopUpButton popUp, NSComboBox placeholder)
		{
			PopUp = popUp;
			Choice = new DropDownVM<object>(popUp, placeholder);
			Clear();
		}

		public int SelectedIndex { get => Choice.SelectedIndex; set => Choice.SelectedIndex = value; }
		public object SelectedValue { get => Choice.SelectedValue; set => Choice.SelectedValue = value; }
		public void AddItem(string txt) => Choice.AddItem(txt);
		public void AddItem(string txt, object value) => Choice.AddItem(txt, value);
		public int ItemCount => Choice.ItemCount;
		public bool Enabled { set => PopUp.Enabled = value; }
		public bool Visible { set => PopUp.Hidden = !value; }
		public event VM.EventHandler SelectionChanged { add => Choice.SelectionChanged += value; remove => Choice.SelectionChanged -= value; }

		/// <summary>
		/// Empties the list but for the placeholder.
		/// </summary>
		public void Clear()
		{
			Choice.Clear();
			PopUp.AddItem("");
		}
	}

	/// <summary>
	/// Makes the asset edit form of the Assets section's pane and of the Assets window from their
	/// outlets (the two nibs give the controls the same names).
	/// </summary>
	public static class AssetsForms
	{
		/// <summary>
		/// The form, its panes and their controls, loaded and localized; the release pane is
		/// loaded while it shows.
		/// </summary>
		public static AssetsFormVM MakeAssetsForm(this NSObject owner)
		{
			T O<T>(string name) where T : class => owner.Outlet<T>(name);
			ILabelVM Label(string name) => owner.Label(name);
			IPanelVM Panel(string name) => O<NSButton>(name) is NSButton button ? new ButtonVM(button) : new TextPanelVM();
			IComboBoxVM Combo(string name) => new ComboBoxVM<string>(O<NSComboBox>(name));
			IChoiceVM Choice(string name) => new PlaceholderChoiceVM(O<NSPopUpButton>(name), O<NSComboBox>(name + "Placeholder"));
			IFieldStatusVM Status(string name) => O<NSDMImageView>(name) is NSDMImageView view ? new FieldStatusVM(view) : null;
			ICheckBoxVM Check(string name) => new CheckBoxVM(O<NSButton>(name));
			IButtonVM Button(string name) => owner.Button(name);

			var shootDate = new DateComboVM(O<NSComboBox>("shootDate"), O<NSTextField>("_shootDateReflect"));
			NSControl.Notifications.ObserveTextDidEndEditing(O<NSComboBox>("shootDate"), (s, e) => shootDate.Commit());
			var general = new AssetsGeneralPaneVM
			{
				_title = Label("_title"), _description = Label("_description"), _descriptionInfo = Label("_descriptionInfo"),
				_shootDate = Label("_shootDate"), _shootCountry = Label("_shootCountry"), _eventID = Label("_briefOrEventID"),
				_provinceState = Label("_provinceState"), _city = Label("_city"), _preferredLicense = Label("_preferredLicense"),
				_copyright = Label("_copyright"), _visualColor = Label("_visualColor"), _alternateID = Label("_alternateID"),
				_shotSpeed = Label("_shotSpeed"), _siteDestination = Label("_siteDestination"), _providerTitle = Label("_providerTitle"),
				_providerName = Label("_providerName"), _parentSource = Label("_parentSource"), _creditLine = Label("_creditLine"),
				_rank = Label("_rank"), _pulledReason = Label("_pulledReason"), _collection = Label("_collection"),
				_riskCategory = Label("_riskCategory"), _editorialUseOnly = Label("_editorialUseOnly"),
				_exclusiveToGetty = O<NSTextField>("_exclusiveToGetty") != null ? Label("_exclusiveToGetty") : Label("_exclusiveToTaldalia"),
				_readyForSale = Label("_readyForSale"), _iptcCategory = Label("_iptcCategory"), _source = Label("_source"),

				title = Combo("title"), description = new TextViewVM(O<NSTextView>("description")), shootDate = shootDate,
				shootCountry = Choice("shootCountry"), eventID = Combo("briefOrEventID"), provinceState = Combo("provinceState"),
				city = Combo("city"), preferredLicense = Choice("preferredLicense"), copyright = Combo("copyright"),
				visualColor = Choice("visualColor"), alternateID = Combo("alternateID"), shotSpeed = Choice("shotSpeed"),
				siteDestination = Choice("siteDestination"), providerTitle = Choice("providerTitle"), providerName = Combo("providerName"),
				parentSource = Choice("parentSource"), creditLine = Combo("creditLine"), rank = Choice("rank"),
				pulledReason = Choice("pulledReason"), collection = Choice("collection"), riskCategory = Choice("riskCategory"),
				editorialUseOnly = Check("editorialUseOnly"),
				exclusiveToGetty = Check(O<NSButton>("exclusiveToGetty") != null ? "exclusiveToGetty" : "exclusiveToTaldalia"),
				readyForSale = Check("readyForSale"), iptcCategory = Choice("iptcCategory"), source = Choice("source"),

				titleStatus = Status("titleStatus"), descriptionStatus = Status("descriptionStatus"), shootDateStatus = Status("shootDateStatus"),
				shootCountryStatus = Status("shootCountryStatus"), eventIDStatus = Status("briefOrEventIDStatus"),
				provinceStateStatus = Status("provinceStateStatus"), cityStatus = Status("cityStatus"),
				preferredLicenseStatus = Status("preferredLicenseStatus"), copyrightStatus = Status("copyrightStatus"),
				visualColorStatus = Status("visualColorStatus"), alternateIDStatus = Status("alternateIDStatus"),
				shotSpeedStatus = Status("shotSpeedStatus"), siteDestinationStatus = Status("siteDestinationStatus"),
				providerTitleStatus = Status("providerTitleStatus"), providerNameStatus = Status("providerNameStatus"),
				parentSourceStatus = Status("parentSourceStatus"), creditLineStatus = Status("creditLineStatus"),
				rankStatus = Status("rankStatus"), pulledReasonStatus = Status("pulledReasonStatus"),
				collectionStatus = Status("collectionStatus"), riskCategoryStatus = Status("riskCategoryStatus"),
				iptcCategoryStatus = Status("iptcCategoryStatus"), sourceStatus = Status("sourceStatus"),
			};
			var releases = new AssetsReleasePaneVM
			{
				grid = O<NSTableView>("releaseGrid"), showAll = Check("showAllReleases"), search = new TextFieldVM(O<NSSearchField>("searchRelease")),
				status = Status("releaseStatus"), addModelReleases = Button("addModelReleases"), addPropertyReleases = Button("addPropertyReleases"),
			};
			releases.grid.DataSource = new ReleasePaneSource(releases);
			var thumbnail = new ThumbVM
			{
				image = new ImageViewVM(O<NSImageView>("thumbnail")), timecodeBox = new TextPanelVM(),
				timecodeText = new LabelVM(O<NSTextField>("thumbnailTimecode")), slider = new SliderVM(O<NSSlider>("thumbnailSlider")),
			};
			var form = new AssetsFormVM
			{
				sliderHandler = new SliderHandlerVM(),
				editFormOrEmptySelector = new TabContainerVM(O<NSTabView>("editFormOrEmptySelector")),
				selectedFileCount = Panel("selectedFileCount"), creativeImageCount = Panel("creativeImageCount"),
				editorialImageCount = Panel("editorialImageCount"), creativeVideoCount = Panel("creativeVideoCount"),
				editorialVideoCount = Panel("editorialVideoCount"), creativeIllustrationCount = Panel("creativeIllustrationCount"),
				notShownCount = Panel("notShownCount"),
				_selectedFileCount = Label("_selectedFileCount"), _creativeImageCount = Label("_creativeImageCount"),
				_editorialImageCount = Label("_editorialImageCount"), _creativeVideoCount = Label("_creativeVideoCount"),
				_editorialVideoCount = Label("_editorialVideoCount"), _creativeIllustrationCount = Label("_creativeIllustrationCount"),
				_notShownCount = Label("_notShownCount"), _noSelectHelpText = Label("_noSelectHelpText"),
				tabContainer = new TabContainerVM(O<NSTabView>("tabPanel") ?? new NSTabView()),
				_generalTab = Label("_generalTab"), _keywordsTab = Label("_keywordsTab"), _releasesTab = Label("_releasesTab"),
				thumbSelector = new TabContainerVM(O<NSTabView>("thumbSelector")),
				thumbWrapPanel = new ListVM(O<IKImageBrowserView>("thumbWrapPanel")),
				thumbnail = thumbnail,
				generalPaneVM = general,
				keywordPaneVM = owner.MakeKeywordPane(),
				releasePaneVM = releases,
			};
			thumbnail.Load();
			general.Load();
			form.keywordPaneVM.Load();
			form.Load();
			form.Localize();
			// The form shows no assets until it is given some.
			form.ModelToView(ThrottleReason.ModelToView, new AssetDigest(new List<Asset>()));
			return form;
		}

		/// <summary>
		/// The keyword pane of the form: the keyword field, the term and tag panels and their
		/// buttons.
		/// </summary>
		public static AssetsKeywordPaneVM MakeKeywordPane(this NSObject owner) => new AssetsKeywordPaneVM
		{
			suggestionPanel = new FlowPanelListVM<string> { NewItem = key => new SuggestBoxVM().Shown(key) },
			_keywords = owner.Label("_keywords"), _terms = owner.Label("_terms"), _tags = owner.Label("_tags"),
			keywordField = new TextFieldVM(owner.Outlet<NSTextField>("keywordField")),
			addKeywords = owner.Button("addKeywords"),
			termPanel = new ScrollPanelVM<Term>(owner.Outlet<NSDMScrollView>("termPanel")).WithTermBoxes(),
			tagPanel = new ScrollPanelVM<string>(owner.Outlet<NSDMScrollView>("tagPanel")).WithTagsBoxes(),
			deleteAllTerms = owner.Button("deleteAllTerms"), deleteAllTags = owner.Button("deleteAllTags"),
			suggestionPrefs = owner.Button("suggestionPrefs"),
			termsStatus = new FieldStatusVM(owner.Outlet<NSDMImageView>("termsStatus")),
			keywordRefineType = new KeywordRefineTypeVM().ShownBy(owner.Outlet<NSSegmentedControl>("keywordRefineType")),
		};

		/// <summary>
		/// The refine type shown by the pane's segmented control: a click on a segment chooses its
		/// type, and a chosen listed type selects its segment.
		/// </summary>
		static KeywordRefineTypeVM ShownBy(this KeywordRefineTypeVM refineType, NSSegmentedControl control)
		{
			if (control == null)
				return refineType;
			control.Activated += (s, e) =>
			{
				if (control.SelectedSegment >= 0 && control.SelectedSegment < refineType.Choice.ItemCount)
					refineType.Type = refineType.TypeAt((int)control.SelectedSegment);
			};
			refineType.Choice.SelectionChanged += () => control.SelectedSegment = refineType.Choice.SelectedIndex;
			return refineType;
		}

		/// <summary>
		/// The outlet of that name (a window's or pane's [Outlet] property), or null.
		/// </summary>
		static T Outlet<T>(this NSObject owner, string name) where T : class =>
			owner.GetType().GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)?.GetValue(owner) as T;

		/// <summary>
		/// The label of the outlet: a text field or a tab; one that only keeps its text where the
		/// nib has none.
		/// </summary>
		static ILabelVM Label(this NSObject owner, string name) => owner.Outlet<NSObject>(name) switch
		{
			NSTextField field => new LabelVM(field),
			NSTabViewItem tab => new TabViewItemVM(tab),
			_ => new FormLabel(),
		};

		static IButtonVM Button(this NSObject owner, string name) => owner.Outlet<NSButton>(name) is NSButton button ? new ButtonVM(button) : null;
	}
}
