using System;

using AppKit;
using EldaTro.Shared;
using Foundation;

namespace EldaTro
{
	/// <summary>
	/// This class defines the Batch form controller.
	/// </summary>
	[Register("BatchFormController")]
	public class BatchFormController : NSWindowController
	{
		#region Outlets

		/// <summary>
		/// Outlets are bound by name from the window's interface file, so renaming one or its type
		/// requires the matching change there, or the link is not set and the property stays null.
		/// </summary>
		[Outlet]
		NSTextField _briefLabel { get; set; }

		/// <summary>
		/// The underscore-prefixed text fields are captions paired with the control of the same
		/// name without the prefix, for example this one with briefOrEventID below.
		/// </summary>
		[Outlet]
		NSTextField _briefOrEventID { get; set; }

		[Outlet]
		NSTextField _briefOrEventIDError { get; set; }

		[Outlet]
		NSTextField _briefOrEventIDOptional { get; set; }

		[Outlet]
		NSTextField _eventType { get; set; }

		[Outlet]
		NSTextField _fixedName { get; set; }

		[Outlet]
		NSTextField _name { get; set; }

		[Outlet]
		NSTextField _note { get; set; }

		[Outlet]
		NSTextField _noteOptional { get; set; }

		[Outlet]
		NSTextField _type { get; set; }

		[Outlet]
		NSTextField briefOrEventID { get; set; }

		[Outlet]
		NSButton cancel { get; set; }

		[Outlet]
		NSTextField errors { get; set; }

		/// <summary>
		/// Three status image views share one type, so name, type and event checks can show their
		/// results in the same way.
		/// </summary>
		[Outlet]
		NSDMImageView eventIDStatus { get; set; }

		[Outlet]
		NSPopUpButton eventType { get; set; }

		[Outlet]
		NSImageView exclusive { get; set; }

		[Outlet]
		NSButton move { get; set; }

		[Outlet]
		NSTextField name { get; set; }

		[Outlet]
		NSDMImageView nameStatus { get; set; }

		[Outlet]
		NSTextView note { get; set; }

		[Outlet]
		NSButton ok { get; set; }

		[Outlet]
		NSTextField selectedRights { get; set; }

		[Outlet]
		NSTextField selectedType { get; set; }

		[Outlet]
		NSSegmentedControl type { get; set; }

		[Outlet]
		NSDMImageView typeStatus { get; set; }

		#endregion
		#region Public methods

		/// <summary>
		/// Sets the batch data file (leave NULL for new or file for edit).
		/// </summary>
		public Batch Batch { get; set; } = null;

		/// <summary>
		/// The brief a new batch is made for, or null.
		/// </summary>
		public Brief Brief { get; set; }

		/// <summary>
		/// The media a new batch is for, or Undefined.
		/// </summary>
		public MediaType MediaType { get; set; }

		/// <summary>
		/// The form's view model, once the window is loaded.
		/// </summary>
		public BatchFormVM VM { get; private set; }

		/// <summary>
		/// The batch types of the type segments, by SegmentsSingleVM's item indexes: item 3 has no
		/// segment, the fourth segment is item 4.
		/// </summary>
		static readonly BatchType[] TypeChoices = { BatchType.CreativeImage, BatchType.EditorialImage, BatchType.CreativeVideo, BatchType.EditorialVideo, BatchType.CreaIlluOrEdiVid };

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

			var typeChoice = new SegmentsSingleVM<object>(type);
			foreach (BatchType batchType in TypeChoices)
				typeChoice.AddItem("", batchType);
			var eventTypeChoice = new DropDownVM<object>(eventType);
			VM = new BatchFormVM {
				_type = new LabelVM(_type),
				_name = new LabelVM(_name),
				_fixedName = new LabelVM(_fixedName),
				_note = new LabelVM(_note),
				_noteOptional = new LabelVM(_noteOptional),
				_briefOrEventID = new LabelVM(_briefOrEventID),
				_briefOrEventIDOptional = new LabelVM(_briefOrEventIDOptional),
				_briefOrEventIDError = new LabelVM(_briefOrEventIDError),
				_briefLabel = new LabelVM(_briefLabel),
				_briefLabelBox = new ViewVM(_briefLabel),
				_eventType = new LabelVM(_eventType),
				typeStatus = new FieldStatusVM(typeStatus),
				nameStatus = new FieldStatusVM(nameStatus),
				eventIDStatus = new FieldStatusVM(eventIDStatus),
				type = new BatchTypeVM {
					type = typeChoice,
					selectedType = new LabelVM(selectedType),
					selectedRights = new LabelVM(selectedRights),
					exclusive = new ImageViewVM(exclusive),
				},
				name = new TextFieldVM(name),
				note = new TextViewVM(note),
				briefOrEventID = new TextFieldVM(briefOrEventID),
				eventType = eventTypeChoice,
			};
			VM.errors.Target = new LabelVM(errors);
			VM.type.Load();
			VM.Load();
			VM.Localize();
			// The pop-up's first item is its placeholder, before the event types Localize added.
			eventType.InsertItem("", 0);
			if (Batch != null)
			{
				// BatchTypeVM.ModelToView selects by its own indexes; the batch's type is then chosen by value.
				VM.type.ModelToView(Batch.Type);
				VM.ModelToView(Batch);
			}
			else
			{
				VM.eventType.SelectedValue = new Batch().BatchType;
				// A batch for a brief starts with the brief's id.
				if (Brief != null)
					VM.briefOrEventID.Text = Brief.ESPID;
				// ... and the type of its media.
				if (MediaType != MediaType.Undefined)
					VM.type.Text = MediaType == MediaType.Video ? BatchType.CreativeVideo : MediaType == MediaType.Illustration ? BatchType.CreaIlluOrEdiVid : BatchType.CreativeImage;
			}
			VM.Initialized = true;

			ok.Activated += OnOkClicked;
			cancel.Activated += OnCloseClicked;
		}

		/// <summary>
		/// OK checks the fields: with an error the form stays open and shows it; else a new batch is
		/// added to the catalogue, or the edited one saved, and the form closes.
		/// </summary>
		void OnOkClicked(object s, EventArgs e)
		{
			if (!VM.FieldsAreValid())
				return;
			Batch batch = Batch ?? new Batch();
			VM.ViewToModel(batch);
			App.CUR.Batches.Add(batch);
			CloseForm();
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
			// Each outlet is disposed and then set to null, so calling this method a second time
			// only hits the null checks and does not dispose a native object twice.
			ok = null;
			cancel?.Dispose();
			cancel = null;
			briefOrEventID?.Dispose();
			briefOrEventID = null;
			eventType?.Dispose();
			eventType = null;
			errors?.Dispose();
			errors = null;
			eventIDStatus?.Dispose();
			eventIDStatus = null;
			// Every outlet declared above is released here; a newly added outlet must be added to
			// this list as well, or its native object is not disposed by this method.
			_fixedName?.Dispose();
			_fixedName = null;
			move?.Dispose();
			move = null;
			_name?.Dispose();
			_name = null;
			name?.Dispose();
			name = null;
			nameStatus?.Dispose();
			nameStatus = null;
			note?.Dispose();
			note = null;
			_briefLabel?.Dispose();
			_briefLabel = null;
			_briefOrEventID?.Dispose();
			_briefOrEventID = null;
			_briefOrEventIDError?.Dispose();
			_briefOrEventIDError = null;
			_briefOrEventIDOptional?.Dispose();
			_briefOrEventIDOptional = null;
			_eventType?.Dispose();
			_eventType = null;
			_type?.Dispose();
			_type = null;
			exclusive?.Dispose();
			exclusive = null;
			selectedRights?.Dispose();
			selectedRights = null;
			selectedType?.Dispose();
			selectedType = null;
			type?.Dispose();
			type = null;
			typeStatus?.Dispose();
			typeStatus = null;
			_noteOptional?.Dispose();
			_noteOptional = null;
			_note?.Dispose();
			_note = null;
		}

		/// <summary>
		/// Occurs when the close button is pressed.
		/// </summary>
		/// <param name="s">The sender of the event.</param>
		/// <param name="e">The parameter is not used for this event.</param>
		private void OnCloseClicked(object s, EventArgs e) => CloseForm();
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
