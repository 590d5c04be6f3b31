/*
 * Backs the general pane of the asset edit form, which has 26 edit controls, each with a caption
 * label. All but the three check boxes also have a status control. OnLoad ties each control to its
 * FieldDef and status through UIField.Define. Localize sets the captions, gives the choice
 * controls their lists and the combo boxes their completions, then builds the Fields list of
 * UIField wrappers and subscribes each one to AppSettings.AssetLogic. ModelToView and EnableFields
 * work only through Fields, so Localize must run before either of them.
 */
using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
  public class AssetsGeneralPaneVM : VM
  {
    /// <summary>
    /// Created anew by each Localize call and null before the first one; ModelToView and
    /// EnableFields iterate it.
    /// </summary>
    protected List<UIField> Fields;

    #region VM Bound Variables

    /// <summary>
    /// Caption labels, one for each control below; Localize sets their text from the phrase table.
    /// </summary>
    public ILabelVM _title;
    public ILabelVM _description;
    public ILabelVM _descriptionInfo;
    public ILabelVM _shootDate;
    public ILabelVM _shootCountry;
    public ILabelVM _eventID;
    public ILabelVM _provinceState;
    public ILabelVM _city;
    public ILabelVM _preferredLicense;
    public ILabelVM _copyright;
    public ILabelVM _visualColor;
    public ILabelVM _alternateID;
    public ILabelVM _shotSpeed;
    public ILabelVM _siteDestination;
    public ILabelVM _providerTitle;
    public ILabelVM _providerName;
    public ILabelVM _parentSource;
    public ILabelVM _creditLine;
    public ILabelVM _rank;
    public ILabelVM _pulledReason;
    public ILabelVM _collection;
    public ILabelVM _riskCategory;
    public ILabelVM _editorialUseOnly;
    public ILabelVM _exclusiveToGetty;
    public ILabelVM _readyForSale;
    public ILabelVM _iptcCategory;
    public ILabelVM _source;

    /// <summary>
    /// The edit controls: combo boxes take a Completions list, choice controls are bound to a list,
    /// and check boxes take a Label text of their own.
    /// </summary>
    public IComboBoxVM title;
    public ITextBoxVM description;
    public IDateComboVM shootDate;
    public IChoiceVM shootCountry;
    public IComboBoxVM eventID;
    public IComboBoxVM provinceState;
    public IComboBoxVM city;
    public IChoiceVM preferredLicense;
    public IComboBoxVM copyright;
    public IChoiceVM visualColor;
    public IComboBoxVM alternateID;
    public IChoiceVM shotSpeed;
    public IChoiceVM siteDestination;
    public IChoiceVM providerTitle;
    public IComboBoxVM providerName;
    public IChoiceVM parentSource;
    public IComboBoxVM creditLine;
    public IChoiceVM rank;
    public IChoiceVM pulledReason;
    public IChoiceVM collection;
    public IChoiceVM riskCategory;
    public ICheckBoxVM editorialUseOnly;
    public ICheckBoxVM exclusiveToGetty;
    public ICheckBoxVM readyForSale;
    public IChoiceVM iptcCategory;
    public IChoiceVM source;

    /// <summary>
    /// Status controls for 23 of the 26 controls; the three check boxes have none.
    /// </summary>
    public IFieldStatusVM titleStatus;
    public IFieldStatusVM descriptionStatus;
    public IFieldStatusVM shootDateStatus;
    public IFieldStatusVM shootCountryStatus;
    public IFieldStatusVM eventIDStatus;
    public IFieldStatusVM provinceStateStatus;
    public IFieldStatusVM cityStatus;
    public IFieldStatusVM preferredLicenseStatus;
    public IFieldStatusVM copyrightStatus;
    public IFieldStatusVM visualColorStatus;
    public IFieldStatusVM alternateIDStatus;
    public IFieldStatusVM shotSpeedStatus;
    public IFieldStatusVM siteDestinationStatus;
    public IFieldStatusVM providerTitleStatus;
    public IFieldStatusVM providerNameStatus;
    public IFieldStatusVM parentSourceStatus;
    public IFieldStatusVM creditLineStatus;
    public IFieldStatusVM rankStatus;
    public IFieldStatusVM pulledReasonStatus;
    public IFieldStatusVM collectionStatus;
    public IFieldStatusVM riskCategoryStatus;
    public IFieldStatusVM iptcCategoryStatus;
    public IFieldStatusVM sourceStatus;

    #endregion

    /// <summary>
    /// Define links a control, the FieldDef whose value it edits, and the status control for that
    /// field.
    /// </summary>
    protected override void OnLoad()
    {
      // Each control stands for its asset field, with the status that shows the field's errors.
      UIField.Define(title, FieldDef.headline, titleStatus);
      UIField.Define(description, FieldDef.caption, descriptionStatus);
      UIField.Define(shootDate, FieldDef.camera_shot_date, shootDateStatus);
      UIField.Define(shootCountry, FieldDef.country_of_shoot, shootCountryStatus);
      UIField.Define(eventID, FieldDef.event_id, eventIDStatus);
      UIField.Define(provinceState, FieldDef.province_state, provinceStateStatus);
      UIField.Define(city, FieldDef.city, cityStatus);
      UIField.Define(preferredLicense, FieldDef.preferred_license_model, preferredLicenseStatus);
      UIField.Define(copyright, FieldDef.copyright, copyrightStatus);
      UIField.Define(visualColor, FieldDef.visual_color, visualColorStatus);
      UIField.Define(alternateID, FieldDef.alternate_id, alternateIDStatus);
      UIField.Define(shotSpeed, FieldDef.shot_speed, shotSpeedStatus);
      UIField.Define(siteDestination, FieldDef.site_destination, siteDestinationStatus);
      UIField.Define(providerTitle, FieldDef.content_provider_title, providerTitleStatus);
      UIField.Define(providerName, FieldDef.content_provider_name, providerNameStatus);
      UIField.Define(parentSource, FieldDef.parent_source, parentSourceStatus);
      UIField.Define(creditLine, FieldDef.credit_line, creditLineStatus);
      UIField.Define(rank, FieldDef.rank, rankStatus);
      UIField.Define(pulledReason, FieldDef.pulled_reason, pulledReasonStatus);
      UIField.Define(collection, FieldDef.collection_code, collectionStatus);
      UIField.Define(riskCategory, FieldDef.risk_category, riskCategoryStatus);
      // The three check boxes pass null as their status, since none exists for them.
      UIField.Define(editorialUseOnly, FieldDef.editorial_use_only, null);
      UIField.Define(exclusiveToGetty, FieldDef.exclusive_to_getty, null);
      UIField.Define(readyForSale, FieldDef.ready_for_sale, null);
      UIField.Define(iptcCategory, FieldDef.iptc_category, iptcCategoryStatus);
      UIField.Define(source, FieldDef.source, sourceStatus);
    }

    protected override void OnUnload()
    {
    }

    /// <summary>
    /// Besides setting text, this does the setup that ModelToView needs: the choice lists, the
    /// completions and the Fields list itself. Each call rebuilds Fields and subscribes its new
    /// wrappers.
    /// </summary>
    public void Localize()
    {
      #region Language Blocks

      _title.Text = Phrases.Lookup("FieldTitle");
      _description.Text = Phrases.Lookup("FieldDescription");
      _descriptionInfo.Text = Phrases.Lookup("FieldDescriptionInfo");
      _shootDate.Text = Phrases.Lookup("FieldShootDate");
      _shootCountry.Text = Phrases.Lookup("FieldShootCountry");
      _eventID.Text = Phrases.Lookup("FieldEventID");
      _provinceState.Text = Phrases.Lookup("FieldProvinceState");
      _city.Text = Phrases.Lookup("FieldCity");
      _preferredLicense.Text = Phrases.Lookup("FieldPreferredLicense");
      _copyright.Text = Phrases.Lookup("FieldCopyright");
      _visualColor.Text = Phrases.Lookup("FieldVisualColor");
      _alternateID.Text = Phrases.Lookup("FieldAlternateID");
      _shotSpeed.Text = Phrases.Lookup("FieldShotSpeed");
      _siteDestination.Text = Phrases.Lookup("FieldSiteDestination");
      _providerTitle.Text = Phrases.Lookup("FieldProviderTitle");
      _providerName.Text = Phrases.Lookup("FieldProviderName");
      _parentSource.Text = Phrases.Lookup("FieldParentSource");
      _creditLine.Text = Phrases.Lookup("FieldCreditLine");
      _rank.Text = Phrases.Lookup("FieldRank");
      _pulledReason.Text = Phrases.Lookup("FieldPulledReason");
      _collection.Text = Phrases.Lookup("FieldCollection");
      _riskCategory.Text = Phrases.Lookup("FieldRiskCategory");
      _editorialUseOnly.Text = Phrases.Lookup("FieldEditorialUseOnly");
      _exclusiveToGetty.Text = Phrases.Lookup("FieldExclusiveToGetty");
      _readyForSale.Text = Phrases.Lookup("FieldReadyForSale");
      _iptcCategory.Text = Phrases.Lookup("FieldIPTCCategory");
      _source.Text = Phrases.Lookup("FieldSource");

      // Choice controls get their fixed lists through Bind, unlike the combo boxes further down.
      shootCountry.Bind(Completions.Countries);
      preferredLicense.Bind(Completions.PreferredLicenses);
      visualColor.Bind(Completions.VisualColors);
      shotSpeed.Bind(Completions.ShotSpeeds);
      siteDestination.Bind(Completions.SiteDestinations);
      providerTitle.Bind(Completions.ProviderTitles);
      parentSource.Bind(Completions.ParentSources);
      rank.Bind(Completions.Ranks);
      pulledReason.Bind(Completions.PulledReasons);
      collection.Bind(Completions.Collections);
      riskCategory.Bind(Completions.RiskCategories);
      // Each check box carries, as its own label, the same phrase its caption label shows.
      editorialUseOnly.Label = Phrases.Lookup("FieldEditorialUseOnly");
      exclusiveToGetty.Label = Phrases.Lookup("FieldExclusiveToGetty");
      readyForSale.Label = Phrases.Lookup("FieldReadyForSale");
      iptcCategory.Bind(Completions.IPTCCategories);
      source.Bind(Completions.Sources);

      // Combo boxes take their lists through the Completions property rather than Bind.
      title.Completions = Completions.Titles;
      eventID.Completions = Completions.EventIDs;
      provinceState.Completions = Completions.ProvinceStates;
      city.Completions = Completions.Cities;
      preferredLicense.Bind(Completions.PreferredLicenses);
      copyright.Completions = Completions.Copyrights;
      alternateID.Completions = Completions.AlternateIDs;
      providerName.Completions = Completions.ProviderNames;
      creditLine.Completions = Completions.CreditLines;

      // Each wrapper pairs a control with the same caption text its label shows, so the list is
      // built only after the phrases above are in place.
      Fields = new List<UIField>
      {
        new UIField(title, Phrases.Lookup("FieldTitle")),
        new UIField(description, Phrases.Lookup("FieldDescription")),
        new UIField(shootDate, Phrases.Lookup("FieldShootDate")),
        new UIField(shootCountry, Phrases.Lookup("FieldShootCountry")),
        new UIField(eventID, Phrases.Lookup("FieldEventID")),
        new UIField(provinceState, Phrases.Lookup("FieldProvinceState")),
        new UIField(city, Phrases.Lookup("FieldCity")),
        new UIField(preferredLicense, Phrases.Lookup("FieldPreferredLicense")),
        new UIField(copyright, Phrases.Lookup("FieldCopyright")),
        new UIField(visualColor, Phrases.Lookup("FieldVisualColor")),
        new UIField(alternateID, Phrases.Lookup("FieldAlternateID")),
        new UIField(shotSpeed, Phrases.Lookup("FieldShotSpeed")),
        new UIField(siteDestination, Phrases.Lookup("FieldSiteDestination")),
        new UIField(providerTitle, Phrases.Lookup("FieldProviderTitle")),
        new UIField(parentSource, Phrases.Lookup("FieldParentSource")),
        new UIField(providerName, Phrases.Lookup("FieldProviderName")),
        new UIField(creditLine, Phrases.Lookup("FieldCreditLine")),
        new UIField(rank, Phrases.Lookup("FieldRank")),
        new UIField(pulledReason, Phrases.Lookup("FieldPulledReason")),
        new UIField(collection, Phrases.Lookup("FieldCollection")),
        new UIField(riskCategory, Phrases.Lookup("FieldRiskCategory")),
        new UIField(editorialUseOnly, Phrases.Lookup("FieldEditorialUseOnly")),
        new UIField(exclusiveToGetty, Phrases.Lookup("FieldExclusiveToGetty")),
        new UIField(readyForSale, Phrases.Lookup("FieldReadyForSale")),
        new UIField(iptcCategory, Phrases.Lookup("FieldIPTCCategory")),
        new UIField(source, Phrases.Lookup("FieldSource"))
      };

      #endregion

      // Subscribing starts only once the whole list is built, once for each wrapper.
      Fields.ForEach(f => f.Subscribe(AppSettings.AssetLogic));
    }

    /// <summary>
    /// Editable means at least one examinable asset is selected, and this one flag drives both
    /// validation and enabling. For example, an empty selection loads every field from the digest,
    /// validates with false and disables all 26 wrappers.
    /// </summary>
    public void ModelToView(ThrottleReason reason, AssetDigest digest)
    {
      var isEditable = digest.SelectedAssetsExaminable.Count > 0;

      // Every field loads from the new digest before the first Validate call, so no validation
      // runs while part of the pane still shows the previous selection.
      Fields.ForEach(f => f.ModelToView(digest));
      Fields.ForEach(f => f.Validate(isEditable));

      EnableFields(isEditable);
    }

    /// <summary>
    /// Sets Enabled on every wrapper in Fields, check boxes included. It is called both by
    /// ModelToView and by the form's EnableFields.
    /// </summary>
    public void EnableFields(bool enable)
    {
      Fields.ForEach(f => f.Enabled = enable);
    }

    public AssetsGeneralPaneVM()
    {
    }
  }
}
