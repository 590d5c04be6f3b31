using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	//--------------------------------------------------------------------------------------------------
	public class PasteFormVM: VM
	{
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
		public event EventHandler Done;
		//--------------------------------------------------------------------------------------------------
		protected override void OnLoad()
		{
			// Every paste and clear box shares one handler that refreshes the enabled state of the
			// clear boxes.
			var checkBoxes = new [] {pasteTitle, pasteDescription, pasteKeywords, pasteReleases, pasteShootCountry, pasteShootDate,
				pasteEventID, pasteColor, pasteCopyright, pasteProvinceState, pasteCity, pasteCategory, pasteShotSpeed, clearDescription,
				clearKeywords, clearReleases };

			foreach (var checkBox in checkBoxes)
			{
				checkBox.Changed += PasteCheckBox_Changed;
			}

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
		}
		//--------------------------------------------------------------------------------------------------
		protected void SetClearEnableStates()
		{
			// A clear box is disabled while the matching paste box is checked, because pasting
			// replaces that field anyway.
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
			// Done is raised to the caller, which applies the paste.
			Done?.Invoke();
		}
	}
}
