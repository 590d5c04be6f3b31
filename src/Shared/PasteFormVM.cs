/*
 * Dialog that chooses which fields of one source asset to copy onto one or more target assets.
 * ModelToView stores the source and targets, fills the ID and title labels, and restores each
 * check box from the paste bits saved in App.CUR.Options.PasteFlags. Flags turns the checked boxes
 * back into bits, and PasteEntry turns bits into one UndoAsset of per-field entries. Every box
 * change reruns SetClearEnableStates, so a clear box is disabled while its paste box is checked.
 * ModelToView must run before PasteEntry, which reads SourceAsset and TargetAssets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	//--------------------------------------------------------------------------------------------------
	public class PasteFormVM: VM
	{
		/// <summary>
		/// Set by ModelToView and read by PasteEntry.
		/// </summary>
		protected Asset SourceAsset;
		protected IList<Asset> TargetAssets;
		public IPanelVM panel;
		public ILabelVM _copyFrom;
		public ILabelVM _copyTo;
		public IImageVM sourceImage;
		public IImageVM targetImage;
		public ILabelVM sourceID;
		public ILabelVM targetID;
		public ILabelVM sourceTitle;
		public ILabelVM targetTitle;
		public ILabelVM _whatToCopy;
		public ICheckBoxVM pasteTitle;
		public ICheckBoxVM pasteDescription;
		public ICheckBoxVM pasteKeywords;
		public ICheckBoxVM pasteReleases;
		public ICheckBoxVM pasteShootCountry;
		public ICheckBoxVM pasteShootDate;
		public ICheckBoxVM pasteEventID;
		public ICheckBoxVM pasteColor;
		public ICheckBoxVM pasteCopyright;
		public ICheckBoxVM pasteProvinceState;
		public ICheckBoxVM pasteCity;
		public ICheckBoxVM pasteCategory;
		public ICheckBoxVM pasteShotSpeed;
		public ICheckBoxVM clearDescription;
		public ICheckBoxVM clearKeywords;
		public ICheckBoxVM clearReleases;
		public IProgressBarVM progress;
		public IButtonVM cancel;
		public IButtonVM ok;
		/// <summary>
		/// Raised only by the OK button.
		/// </summary>
		public event EventHandler Done;
		//--------------------------------------------------------------------------------------------------
		protected override void OnLoad()
		{
			// The same 16 boxes FlagBoxes pairs with bits. All of them share one handler, because
			// any change can alter the clear boxes' enabled state.
			var checkBoxes = new [] {pasteTitle, pasteDescription, pasteKeywords, pasteReleases, pasteShootCountry, pasteShootDate,
				pasteEventID, pasteColor, pasteCopyright, pasteProvinceState, pasteCity, pasteCategory, pasteShotSpeed, clearDescription,
				clearKeywords, clearReleases };

			foreach (var checkBox in checkBoxes)
			{
				checkBox.Changed += PasteCheckBox_Changed;
			}

			// Only OK gets a click handler here.
			ok.Clicked += Ok_Clicked;
		}
		//--------------------------------------------------------------------------------------------------
		protected override void OnUnload()
		{
		}
		//--------------------------------------------------------------------------------------------------
		public void Localize()
		{
			_copyFrom.Text = Localizer.Paste.CopyFrom;
			_copyTo.Text = Localizer.Paste.CopyTo;
			_whatToCopy.Text = Localizer.Paste.WhatToCopy;
			// One box covers both title and headline; PasteEntry writes the source title into the
			// headline field.
			pasteTitle.Text = Localizer.Paste.Title + " / " + Localizer.General.Headline;
			pasteDescription.Text = Localizer.Paste.Description;
			pasteKeywords.Text = Localizer.Paste.Keywords;
			pasteReleases.Text = Localizer.Paste.Releases;
			pasteShootCountry.Text = Localizer.Paste.ShootCountry;
			pasteShootDate.Text = Localizer.Paste.ShootDate;
			pasteEventID.Text = Localizer.Paste.EventID;
			pasteColor.Text = Localizer.Paste.Color;
			pasteCopyright.Text = Localizer.Paste.Copyright;
			pasteProvinceState.Text = Localizer.Paste.ProvinceState;
			pasteCity.Text = Localizer.Paste.City;
			pasteCategory.Text = Localizer.Paste.Category;
			pasteShotSpeed.Text = Localizer.Paste.ShotSpeed;
			clearDescription.Text = Localizer.Paste.ClearDescription;
			clearKeywords.Text = Localizer.Paste.ClearKeywords;
			clearReleases.Text = Localizer.Paste.ClearReleases;
			ok.Text = Localizer.General.Ok;
			cancel.Text = Localizer.General.Cancel;
		}
		//--------------------------------------------------------------------------------------------------
		public void ModelToView(Asset sourceAsset, IList<Asset> targetAssets)
		{
			SourceAsset = sourceAsset;
			TargetAssets = targetAssets;
			// Shows only the file name; a null path becomes "", giving an empty label.
			sourceID.Text = System.IO.Path.GetFileName(sourceAsset.FileOrigPath ?? "");
			sourceTitle.Text = sourceAsset.Title ?? "";
			// A single target shows its file name. Otherwise the label shows the count: three
			// targets show "3", and an empty list shows "0".
			targetID.Text = targetAssets.Count == 1 ? System.IO.Path.GetFileName(targetAssets[0].FileOrigPath ?? "") : targetAssets.Count.ToString();
			// A title is shown only for a single target.
			targetTitle.Text = targetAssets.Count == 1 ? targetAssets[0].Title ?? "" : "";
			// The boxes start as the last paste left them.
			foreach (var (box, flag) in FlagBoxes)
				box.Checked = (App.CUR.Options.PasteFlags & flag) != 0;
			// Sets the enabled states straight from the restored boxes.
			SetClearEnableStates();
		}

		/// <summary>
		/// Each box with its Options.PasteFlag_ bit.
		/// </summary>
		protected (ICheckBoxVM, int)[] FlagBoxes => new[] {
			(pasteTitle, Options.PasteFlag_Title), (pasteDescription, Options.PasteFlag_Description), (pasteKeywords, Options.PasteFlag_Keywords),
			(pasteReleases, Options.PasteFlag_Releases), (pasteShootCountry, Options.PasteFlag_ShootCountry), (pasteShootDate, Options.PasteFlag_ShootDate),
			(pasteEventID, Options.PasteFlag_EventID), (pasteColor, Options.PasteFlag_Color), (pasteCopyright, Options.PasteFlag_Copyright),
			(pasteProvinceState, Options.PasteFlag_ProvinceState), (pasteCity, Options.PasteFlag_City), (pasteCategory, Options.PasteFlag_Category),
			(pasteShotSpeed, Options.PasteFlag_ShotSpeed), (clearDescription, Options.PasteFlag_ClearDescription),
			(clearKeywords, Options.PasteFlag_ClearKeywords), (clearReleases, Options.PasteFlag_ClearReleases),
		};

		/// <summary>
		/// The fields chosen, as Options.PasteFlag_ bits; a clear box counts only while enabled.
		/// </summary>
		public int Flags => FlagBoxes.Where(b => b.Item1.Checked).Select(b => b.Item2)
			.Where(f => !(f == Options.PasteFlag_ClearDescription && pasteDescription.Checked)
				&& !(f == Options.PasteFlag_ClearKeywords && pasteKeywords.Checked)
				&& !(f == Options.PasteFlag_ClearReleases && pasteReleases.Checked))
			.Aggregate(0, (all, f) => all | f);

		/// <summary>
		/// The undo entry that pastes the chosen fields of the source on the targets: each chosen
		/// field replaces the targets' value; a chosen clear box empties the field first. As an edit in
		/// the editor does, it makes the targets ready for upload.
		/// </summary>
		public UndoEntry PasteEntry(int flags)
		{
			// Short names for the source and targets used by every entry below.
			Asset s = SourceAsset;
			IList<Asset> t = TargetAssets;
			// True when the given Options.PasteFlag_ bit is set in flags.
			bool has(int flag) => (flags & flag) != 0;
			var entries = new List<UndoEntry>();
			// The source's Title goes into the targets' headline field.
			if (has(Options.PasteFlag_Title)) entries.Add(new UndoAssetGenericField<string>(t, s.Title, FieldDef.headline) { UpdateStatus = true });
			// With both the description and clear-description bits set, the else-if keeps only the
			// paste. Flags already drops a clear bit whose paste box is checked, and this repeats
			// that rule for callers passing their own bits.
			if (has(Options.PasteFlag_Description)) entries.Add(new UndoAssetDescription(t, s.Description, true) { UpdateStatus = true });
			else if (has(Options.PasteFlag_ClearDescription)) entries.Add(new UndoAssetDescription(t, "", true) { UpdateStatus = true });
			// Pastes the source's keyword list with its term IDs; the clear branch passes nulls
			// for both.
			if (has(Options.PasteFlag_Keywords)) entries.Add(new UndoAssetTagTerms(t, s.KeywordList, null, s.TermIDs, null, true) { UpdateStatus = true });
			else if (has(Options.PasteFlag_ClearKeywords)) entries.Add(new UndoAssetTagTerms(t, null, null, null, null, true) { UpdateStatus = true });
			// The clear branch passes an empty Guid array, so the targets end with no releases.
			if (has(Options.PasteFlag_Releases)) entries.Add(new UndoAssetReleases(t, s.ReleaseIDs, true, true) { UpdateStatus = true });
			else if (has(Options.PasteFlag_ClearReleases)) entries.Add(new UndoAssetReleases(t, new Guid[0], true, true) { UpdateStatus = true });
			if (has(Options.PasteFlag_ShootCountry)) entries.Add(new UndoAssetShootCountry(t, s.ShootCountry) { UpdateStatus = true });
			// A null source date is copied as it is.
			if (has(Options.PasteFlag_ShootDate)) entries.Add(new UndoAssetGenericField<DateTime?>(t, s.ShootDate, FieldDef.camera_shot_date) { UpdateStatus = true });
			if (has(Options.PasteFlag_EventID)) entries.Add(new UndoAssetGenericField<string>(t, s.EventID, FieldDef.event_id) { UpdateStatus = true });
			if (has(Options.PasteFlag_Color)) entries.Add(new UndoAssetGenericField<int>(t, s.VisualColor, FieldDef.visual_color) { UpdateStatus = true });
			if (has(Options.PasteFlag_Copyright)) entries.Add(new UndoAssetGenericField<string>(t, s.Copyright, FieldDef.copyright) { UpdateStatus = true });
			if (has(Options.PasteFlag_ProvinceState)) entries.Add(new UndoAssetGenericField<string>(t, s.ProvinceState, FieldDef.province_state) { UpdateStatus = true });
			if (has(Options.PasteFlag_City)) entries.Add(new UndoAssetGenericField<string>(t, s.City, FieldDef.city) { UpdateStatus = true });
			if (has(Options.PasteFlag_Category)) entries.Add(new UndoAssetGenericField<int>(t, s.IptcCategory, FieldDef.iptc_category) { UpdateStatus = true });
			if (has(Options.PasteFlag_ShotSpeed)) entries.Add(new UndoAssetGenericField<int>(t, s.ShotSpeed, FieldDef.shot_speed) { UpdateStatus = true });
			// Flags of 0 give an UndoAsset with no entries.
			return new UndoAsset(entries);
		}
		//--------------------------------------------------------------------------------------------------
		protected void SetClearEnableStates()
		{
			// A clear box can be ticked only while its field is not being pasted.
			clearDescription.Enabled = !pasteDescription.Checked;
			clearKeywords.Enabled = !pasteKeywords.Checked;
			clearReleases.Enabled = !pasteReleases.Checked;
		}
		//--------------------------------------------------------------------------------------------------
		private void PasteCheckBox_Changed()
		{
			SetClearEnableStates();
		}
		//--------------------------------------------------------------------------------------------------
		private void Ok_Clicked()
		{
			Done?.Invoke();
		}
	}
}
