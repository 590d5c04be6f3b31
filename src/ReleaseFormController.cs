using System;

using AppKit;
using Foundation;
using CoreGraphics;
using EldaTro.Shared;

using System.Runtime.CompilerServices;

namespace EldaTro
{
	/// <summary>
	/// This class defines the Release form controller.
	/// </summary>
	[Register("ReleaseFormController")]
	public class ReleaseFormController : NSWindowController
	{
		#region Outlets

		/// <summary>
		/// The underscore-prefixed fields are captions for the inputs that share their name without
		/// the prefix, for example _birthDate with birthDate.
		/// </summary>
		[Outlet]
		NSTextField _birthDate { get; set; }

		[Outlet]
		NSTextField _enhanced { get; set; }

		[Outlet]
		NSTextField _ethnicities { get; set; }

		[Outlet]
		NSTextField _gender { get; set; }

		[Outlet]
		NSTextField _name { get; set; }

		[Outlet]
		NSTextField _type { get; set; }

		[Outlet]
		NSTextField birthDate { get; set; }

		[Outlet]
		NSTextField birthDateInfo { get; set; }

		/// <summary>
		/// Birth date and enhanced each have a status image view, so their checks can mark the
		/// result beside the input.
		/// </summary>
		[Outlet]
		NSDMImageView birthDateStatus { get; set; }

		[Outlet]
		NSButton cancel { get; set; }

		[Outlet]
		NSSegmentedControl enhanced { get; set; }

		[Outlet]
		NSButton enhancedHelp { get; set; }

		[Outlet]
		NSDMImageView enhancedStatus { get; set; }

		[Outlet]
		NSPopUpButton ethnicities { get; set; }

		[Outlet]
		NSPopUpButton gender { get; set; }

		/// <summary>
		/// The split view holds the form on one side and the preview image on the other.
		/// </summary>
		[Outlet]
		NSSplitView mainSplitter { get; set; }

		[Outlet]
		NSTextField name { get; set; }

		[Outlet]
		NSButton ok { get; set; }

		[Outlet]
		NSImageView previewImage { get; set; }

		[Outlet]
		NSSegmentedControl type { get; set; }

		#endregion
		#region Public methods

		/// <summary>
		/// Sets the release data file (leave NULL for new or file for edit).
		/// </summary>
		public Release Release { get; set; } = null;

		/// <summary>
		/// The form's view model, once the window is loaded.
		/// </summary>
		public ReleaseFormVM VM { get; private set; }

		/// <summary>
		/// Shows the window.
		/// </summary>
		public override void ShowWindow(NSObject sender)
		{
			// Call the parent
			base.ShowWindow(sender);
		}

		/// <summary>
		/// Raised when the window is loaded.
		/// </summary>
		public override void WindowDidLoad()
		{
			// Call the parent
			base.WindowDidLoad();

			VM = new ReleaseFormVM();
			VM.Load();
			VM.ModelToView(Release ??= new Release());
			ShowModel();
			VM.Done += CloseForm;
			ok.Activated += OnOkClicked;
			cancel.Activated += OnCancelClicked;
			enhancedHelp.Activated += (s, e) => ((GenericButtonVM)VM.enhancedHelp).Click();
		}

		/// <summary>
		/// The controls show the view model's values: one segment per type and enhanced value, one
		/// pop-up item per gender and ethnicity.
		/// </summary>
		void ShowModel()
		{
			name.StringValue = VM.name.Text ?? "";
			birthDate.StringValue = ((GenericDateVM)VM.birthDate).Text ?? "";
			type.SegmentCount = VM.type.ItemCount;
			type.SelectedSegment = VM.type.SelectedIndex;
			enhanced.SegmentCount = VM.enhanced.ItemCount;
			enhanced.SelectedSegment = VM.enhanced.SelectedIndex;
			foreach (object value in ((GenericChoiceVM)VM.gender).Values)
				gender.AddItem(value.ToString());
			gender.SelectItem(VM.gender.SelectedIndex);
			foreach (string ethnicity in Release.EthnicityUINames)
				ethnicities.AddItem(ethnicity);
			ethnicities.SelectItem(VM.ethnicities.SelectedIndex);
			previewImage.Image = new NSImage(Release.LargeThumbFilePath);
		}

		/// <summary>
		/// OK takes the controls' values into the view model. A model release needs a valid birth
		/// date: without one the form shows the check's message and stays open; else the view
		/// model saves the release and the form closes.
		/// </summary>
		void OnOkClicked(object s, EventArgs e)
		{
			VM.name.Text = name.StringValue;
			VM.type.SelectedIndex = (int)type.SelectedSegment;
			VM.enhanced.SelectedIndex = (int)enhanced.SelectedSegment;
			VM.gender.SelectedIndex = (int)gender.IndexOfSelectedItem;
			VM.ethnicities.SelectedIndex = (int)ethnicities.IndexOfSelectedItem;
			((GenericDateVM)VM.birthDate).Text = birthDate.StringValue;
			bool birthDateError = Release.Type == ReleaseType.Model && VM.birthDateStatus.HasError;
			birthDateInfo.StringValue = birthDateError ? VM.birthDateStatus.Message ?? "" : "";
			birthDateStatus.Hidden = !birthDateError;
			if (birthDateError)
				return;
			((GenericButtonVM)VM.ok).Click();
		}

		#endregion
		#region Hidden methods

		/// <summary>
		/// Releases the unmanaged resources used.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			// Dispose of objects
			ok?.Dispose();
			// Each outlet is disposed and then cleared, so a second call finds nulls and disposes
			// nothing twice.
			ok = null;
			cancel?.Dispose();
			cancel = null;
			birthDate?.Dispose();
			birthDate = null;
			birthDateInfo?.Dispose();
			birthDateInfo = null;
			birthDateStatus?.Dispose();
			birthDateStatus = null;
			enhanced?.Dispose();
			enhanced = null;
			enhancedHelp?.Dispose();
			enhancedHelp = null;
			enhancedStatus?.Dispose();
			enhancedStatus = null;
			ethnicities?.Dispose();
			ethnicities = null;
			gender?.Dispose();
			gender = null;
			mainSplitter?.Dispose();
			mainSplitter = null;
			name?.Dispose();
			name = null;
			previewImage?.Dispose();
			previewImage = null;
			type?.Dispose();
			type = null;
			// The caption fields come last, but the order does not matter because no outlet here
			// depends on another being disposed.
			_birthDate?.Dispose();
			_birthDate = null;
			_enhanced?.Dispose();
			_enhanced = null;
			_ethnicities?.Dispose();
			_ethnicities = null;
			_gender?.Dispose();
			_gender = null;
			// Every declared outlet appears in this list once; an outlet that is added later must
			// also be released here.
			_name?.Dispose();
			_name = null;
			_type?.Dispose();
			_type = null;
		}

		/// <summary>
		/// Occurs when the user clicks the Cancel button.
		/// </summary>
		/// <param name="s">The sender of the event.</param>
		/// <param name="e">The parameter is not used for this event.</param>
		private void OnCancelClicked(object s, EventArgs e) => CloseForm();
		/// <summary>
		/// Closes this form.
		/// </summary>
		private void CloseForm()
		{
			// Close this window
			Window.Close();
		}
		#endregion
	}
}
