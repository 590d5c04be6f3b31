using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AppKit;
using EldaTro.Shared;

namespace EldaTro
{
	/// <summary>
	/// The metadata fields of the Assets section's inline editor and of the Assets window, joined
	/// to the digest of the selected assets: each field shows the shared value of the selection
	/// (empty when the assets differ), each change is checked (the asset field checks, shown on the
	/// field's status icon) and goes through the undo history as its UndoAsset entry.
	/// </summary>
	public class AssetEditPane
	{
		public NSComboBox title, city, provinceState, copyright, creditLine, briefOrEventID, shootDate;
		public NSTextView description;
		public NSTextField keywordField, thumbnailTimecode;
		public NSPopUpButton shootCountry;
		public NSButton deleteAllTags;
		public NSDMImageView titleStatus, descriptionStatus, shootDateStatus, shootCountryStatus, briefOrEventIDStatus, termsStatus;
		public NSTabView editFormOrEmptySelector;

		ITextBoxVM titleVM, descriptionVM, keywordVM, cityVM, provinceStateVM, copyrightVM, creditLineVM, eventIDVM, shootDateVM, timecodeVM;
		List<Country> countries = new List<Country>();
		bool showing;

		/// <summary>
		/// The digest of the assets the pane edits.
		/// </summary>
		public AssetDigest Digest { get; private set; }

		/// <summary>
		/// Joins the controls; called once the outlets are set.
		/// </summary>
		public void Load()
		{
			titleVM = Commit(new TextFieldVM(title), true, text => new UndoAssetGenericField<string>(Digest.EditableAssets, text, FieldDef.headline));
			descriptionVM = Commit(new TextViewVM(description), false, text => new UndoAssetDescription(Digest.EditableAssets, text));
			cityVM = Commit(new TextFieldVM(city), true, text => new UndoAssetGenericField<string>(Digest.EditableAssets, text, FieldDef.city));
			provinceStateVM = Commit(new TextFieldVM(provinceState), true, text => new UndoAssetGenericField<string>(Digest.EditableAssets, text, FieldDef.province_state));
			copyrightVM = Commit(new TextFieldVM(copyright), true, text => new UndoAssetGenericField<string>(Digest.EditableAssets, text, FieldDef.copyright));
			creditLineVM = Commit(new TextFieldVM(creditLine), true, text => new UndoAssetGenericField<string>(Digest.EditableAssets, text, FieldDef.credit_line));
			eventIDVM = Commit(new TextFieldVM(briefOrEventID), true, text => new UndoAssetGenericField<string>(Digest.EditableAssets, text, FieldDef.event_id));
			shootDateVM = Commit(new TextFieldVM(shootDate), true, text => DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime date)
				? new UndoAssetGenericField<DateTime?>(Digest.EditableAssets, date.Date, FieldDef.camera_shot_date) : null);
			timecodeVM = Commit(new TextFieldVM(thumbnailTimecode), true, text => new UndoAssetPosterTimecode(Digest.EditableAssets,
				TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out TimeSpan t) ? t : null));
			keywordVM = Commit(new TextFieldVM(keywordField), true, AddKeywords);
			deleteAllTags.Activated += (s, e) => Push(new UndoAssetTagDeleteAll(Digest.EditableAssets));
			countries = App.CUR.Refs?.Countries?.SortedCountries ?? new List<Country>();
			shootCountry.RemoveAllItems();
			shootCountry.AddItem("");
			foreach (Country country in countries)
				shootCountry.AddItem(country.Name);
			shootCountry.Activated += (s, e) => {
				if (!showing && Digest?.EditableAssetCount > 0 && shootCountry.IndexOfSelectedItem > 0)
					Push(new UndoAssetShootCountry(Digest.EditableAssets, countries[(int)shootCountry.IndexOfSelectedItem - 1]));
			};
		}

		/// <summary>
		/// Commits the field's text as the entry made of it, when the field is left (onEnter) or
		/// at each change; an entry of null (a value that cannot be read) only shows its error.
		/// </summary>
		ITextBoxVM Commit(ITextBoxVM field, bool onEnter, Func<string, UndoEntry> entry)
		{
			Action commit = () => {
				if (showing || Digest == null || Digest.EditableAssetCount == 0)
					return;
				UndoEntry made = entry(field.Text.Trim());
				if (made != null)
					Push(made);
				else
					ShowErrors();
			};
			if (onEnter)
				field.Entered += () => commit();
			else
				field.Changed += () => commit();
			return field;
		}

		/// <summary>
		/// The typed keywords (comma-separated) are added to the assets, and the field empties.
		/// </summary>
		UndoEntry AddKeywords(string text)
		{
			string[] keywords = text.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
			if (keywords.Length == 0)
				return null;
			keywordVM.SilentText = "";
			return new UndoAssetTagTerms(Digest.EditableAssets, keywords, null);
		}

		/// <summary>
		/// Removes the keywords from the edited assets.
		/// </summary>
		public void RemoveKeywords(params string[] keywords)
		{
			if (Digest?.EditableAssetCount > 0)
				Push(new UndoAssetTagTerms(Digest.EditableAssets, null, keywords));
		}

		void Push(UndoEntry entry)
		{
			UndoHandler.Default.PushAndDo(entry);
			ModelToView(Digest.EditableAssets.Concat(Digest.IgnoredAssets).ToList());
		}

		/// <summary>
		/// Shows the assets: the shared value of each field, or an empty one where they differ, with
		/// the errors of the fields; with no editable asset the form gives way to its empty page.
		/// </summary>
		public void ModelToView(IList<Asset> assets)
		{
			Digest = new AssetDigest(assets);
			showing = true;
			try {
				titleVM.SilentText = Shared(Digest.Title);
				descriptionVM.SilentText = Shared(Digest.Description);
				cityVM.SilentText = Shared(Digest.City);
				provinceStateVM.SilentText = Shared(Digest.ProvinceState);
				copyrightVM.SilentText = Shared(Digest.Copyright);
				creditLineVM.SilentText = Shared(Digest.CreditLine);
				eventIDVM.SilentText = Shared(Digest.EventID);
				shootDateVM.SilentText = Digest.ShootDate.Single && Digest.ShootDate.Values[0].Value == Digest.EditableAssetCount
					? Digest.ShootDate.Value.ToString("d", CultureInfo.CurrentCulture) : "";
				timecodeVM.SilentText = Digest.EditableAssetCount == 1 ? Digest.EditableAsset.PosterFrame?.ToString() ?? "" : "";
				Country country = Digest.ShootCountry.Single && Digest.ShootCountry.Values[0].Value == Digest.EditableAssetCount ? Digest.ShootCountry.Value : null;
				shootCountry.SelectItem(country == null ? 0 : countries.IndexOf(country) + 1);
				// Where the assets differ, the placeholder says how many values there are.
				title.PlaceholderString = Digest.Title.Multiple ? Digest.Title.Count.ToString() : "";
				bool editable = Digest.EditableAssetCount > 0;
				foreach (NSControl control in new NSControl[] { title, city, provinceState, copyright, creditLine, briefOrEventID, shootDate, keywordField, thumbnailTimecode, shootCountry, deleteAllTags })
					control.Enabled = editable;
				description.Editable = editable;
				editFormOrEmptySelector.SelectAt(editable ? 0 : 1);
				ShowErrors();
			}
			finally {
				showing = false;
			}
		}

		/// <summary>
		/// The value all editable assets share, or empty where they differ.
		/// </summary>
		string Shared(DigestMulti<string> digest) => digest.Single ? digest.Value : "";

		/// <summary>
		/// Each checked field's status icon carries the errors of the edited assets in its tooltip.
		/// </summary>
		void ShowErrors()
		{
			Show(titleStatus, FieldDef.headline);
			Show(descriptionStatus, FieldDef.caption);
			Show(shootDateStatus, FieldDef.camera_shot_date);
			Show(shootCountryStatus, FieldDef.country_of_shoot);
			Show(briefOrEventIDStatus, FieldDef.event_id);
			Show(termsStatus, FieldDef.keywords);
		}

		void Show(NSDMImageView status, FieldDef field)
		{
			string[] errors = Digest.EditableAssets.SelectMany(a => a.FieldErrors(field)).Distinct().ToArray();
			status.ToolTip = string.Join("\n", errors);
			status.Hidden = errors.Length == 0;
		}
	}
}
