/*
 * Edits one batch in a form. OnLoad wires the text boxes and the event-type choice to UpdateUI, to
 * the brief/event label and to LookUpEvent. Localize fills the captions and the two type items.
 * ModelToView copies a stored batch in and locks its name, and ViewToModel copies the edited
 * values back onto a batch. UpdateUI does nothing until initialized is true. After that, it sets
 * the browser panel title from the type and name, and raises Changed only while FieldsAreValid
 * holds.
 */
#nullable enable

using System;

namespace EldaTro.Shared
{
	//--------------------------------------------------------------------------------------------------
	public partial class BatchFormVM : VM
	{
		/// <summary>
		/// Set by ModelToView to the batch being shown; null until then.
		/// </summary>
		protected Batch? Batch;
		/// <summary>
		/// ModelToView clears this, since it shows an existing batch.
		/// </summary>
		protected bool IsNewBatch;
		public ILabelVM _type;
		public ILabelVM _name;
		public ILabelVM _fixedName;
		public ILabelVM _note;
		public ILabelVM _noteOptional;
		public ILabelVM _briefOrEventID;
		public ILabelVM _briefOrEventIDOptional;
		public ILabelVM _briefOrEventIDError;
		public ILabelVM _briefLabel;
		public IPanelVM _briefLabelBox;
		public ILabelVM _eventType;
		public IFieldStatusVM typeStatus;
		public IFieldStatusVM nameStatus;
		public IFieldStatusVM eventIDStatus;
		public BatchTypeVM type;
		public ITextBoxVM name;
		public ITextBoxVM note;
		public ITextBoxVM briefOrEventID;
		public IChoiceVM eventType;
		/// <summary>
		/// UpdateUI raises this only when initialized is true and every field is valid.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// While false, UpdateUI returns at once: no title update and no Changed.
		/// </summary>
		protected bool initialized;
		//--------------------------------------------------------------------------------------------------
		protected void SetBriefOrEventLabel()
		{
			// Index 1 means Event only because Localize adds the Brief item before the Event item;
			// any other index, including -1 for no selection, shows the Brief label.
			_briefLabel.Text = eventType.SelectedIndex == 1 ? Localizer.Batch.Event : Localizer.Batch.Brief;
		}
		//--------------------------------------------------------------------------------------------------
		private void BriefOrEventID_Changed()
		{
			Studio.UpdateOptionalLabel(_briefOrEventIDOptional, _briefOrEventIDError, briefOrEventID.Text);
		}
		//--------------------------------------------------------------------------------------------------
		public bool EventIDIsValid => eventType.SelectedIndex == 0|| briefOrEventID.Text.Length == 4;
		//--------------------------------------------------------------------------------------------------
		public string? SuggestedPanelTitle
		{
			get
			{
				// Concatenating a null Type gives an empty string, so an empty type and name give
				// "." (length 1) and the result is null; type "X" with name "a" gives "X.a".
				string str = type.Type + "." + name.Text;
				return str.Length == 1 ? null : str;
			}
		}
		//--------------------------------------------------------------------------------------------------
		public void SetTypeStatusStr(string str)
		{
			typeStatus.StatusStr = str;
		}
		//--------------------------------------------------------------------------------------------------
		protected override void OnLoad()
		{
			// OnUnload removes this handler.
			OnBecameActive += UpdateUI;
			_fixedName.IsVisible = false;
			_name.IsVisible = true;
			// The name is valid only when Studio.IsValidFilename accepts it.
			name.AddField(nameStatus, Studio.IsValidFilename);
			name.Changed += UpdateUI;
			// The type field's validity comes from TextIsValid on its text.
			type.AddField(typeStatus, field => TextIsValid(field.Text));
			type.Field.SilentValue = string.Empty; // must be set first, in case user-entered value is valid
			type.Changed += UpdateUI;
			eventType.SelectionChanged += Type_SelectionChanged;
			// An ID is valid at exactly 4 characters, the same length EventIDIsValid checks when
			// the Event type is chosen.
			briefOrEventID.AddField(eventIDStatus, str => str.Length == 4);
			briefOrEventID.Placeholder = Localizer.Placeholder.BriefOrEventID;
			briefOrEventID.Changed += UpdateUI;
			// LookUpEvent runs both when the ID text changes and when the event type changes.
			briefOrEventID.Changed += LookUpEvent;
			eventType.SelectionChanged += LookUpEvent;
		}
		//--------------------------------------------------------------------------------------------------
		protected override void OnUnload()
		{
			OnBecameActive -= UpdateUI;
		}
		//--------------------------------------------------------------------------------------------------
		public void Localize()
		{
			_type.Text = $"{Localizer.General.Type}:";
			_name.Text = $"{Localizer.General.Name}:";
			_fixedName.Text = $"{Localizer.General.Name}:";
			_note.Text = $"{Localizer.General.Description}:";
			_noteOptional.Text = $"({Localizer.Batch.Optional})";
			_briefOrEventIDOptional.Text = $"({Localizer.Batch.Optional})";
			_eventType.Text = $"{Localizer.Batch.Type}:";

			// The guard stops repeated Localize calls from adding the items twice; their order
			// fixes which index means Event.
			if (eventType.ItemCount == 0)
			{
				eventType.AddItem(Localizer.Batch.TypeBrief, BatchType.Brief);
				eventType.AddItem(Localizer.Batch.TypeEvent, BatchType.Event);
			}

			// Refreshes the label so it takes the newly localized strings.
			SetBriefOrEventLabel();
		}
		//--------------------------------------------------------------------------------------------------
		public void ModelToView(Batch batch)
		{
			Batch = batch;
			IsNewBatch = false;

			// An existing batch shows its name as a fixed label in place of the editable box.
			// name.Text is still set, so ViewToModel writes the same name back and
			// SuggestedPanelTitle can use it.
			_fixedName.Text = batch.Name;
			_fixedName.IsVisible = true;
			_name.IsVisible = false;
			name.Text = batch.Name;
			note.Text = batch.Note;
			type.Text = batch.Type;
			eventType.SelectedValue = batch.BatchType;
			briefOrEventID.Text = batch.BriefOrEventID;

			SetTypeStatusStr(batch.Type);
		}
		//--------------------------------------------------------------------------------------------------
		public void ViewToModel(Batch batch)
		{
			batch.Name = name.Text;
			batch.Note = note.Text;
			batch.Type = type.Text;
			// With no selection, SelectedValue is null and the batch is saved as Brief.
			batch.BatchType = (BatchType)(eventType.SelectedValue ?? BatchType.Brief);
			batch.BriefOrEventID = briefOrEventID.Text;
		}
		//--------------------------------------------------------------------------------------------------
		protected void UpdateUI()
		{
			if (!initialized) return;

			// Null when both type and name are empty.
			string suggestedTitle = SuggestedPanelTitle;

			// An empty or null suggestion leaves the current panel title unchanged.
			if (!string.IsNullOrEmpty(suggestedTitle))
			{
				Studio.BrowserPanelTitle = suggestedTitle;
			}

			// With any field invalid, listeners hear nothing.
			if (FieldsAreValid())
			{
				Changed?.Invoke();
			}
		}
		//--------------------------------------------------------------------------------------------------
		protected void Type_SelectionChanged()
		{
			// Keeps the label in step with the chosen type.
			SetBriefOrEventLabel();
		}
	}
}
