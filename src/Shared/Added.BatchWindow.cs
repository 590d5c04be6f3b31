using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	/// <summary>
	/// What the batch window last changed on a batch: type, name, note (remark), event type, or a
	/// move of briefs into it.
	/// </summary>
	public enum BatchLastChangeType { None, BT, BN, RE, ET, BMOVED }

	/// <summary>
	/// The codes that head the parts of a moved batch's description (the comment of the batch
	/// window gives 5 for the brief IDs).
	/// </summary>
	public enum BatchListChangedType { AllBriefIDs = 5, AllMatchIDs = 6 }

	/// <summary>
	/// A field of a form, read and written as text.
	/// </summary>
	public interface IFieldVM
	{
		string Text { get; set; }
	}

	/// <summary>
	/// A text box seen as a field.
	/// </summary>
	public class TextBoxField : IFieldVM
	{
		readonly ITextBoxVM Box;

		public TextBoxField(ITextBoxVM box) { Box = box; }

		public string Text { get => Box.Text; set => Box.Text = value; }
	}

	/// <summary>
	/// A part of a form that keeps its text and whether it shows; its named panels are the part
	/// itself.
	/// </summary>
	public class FormPanel : IPanelVM, IControlVM
	{
		public string Text { get; set; }
		public bool Visible { get; set; }
		public bool Enabled { get; set; }

		public T Widget<T>(string name) where T : class => this as T;
	}

	/// <summary>
	/// The checked briefs of a briefs grid; a grid that is set counts as true.
	/// </summary>
	public class BriefGridSelection
	{
		public IEnumerable<Brief> Checked { get; set; } = Enumerable.Empty<Brief>();

		public static implicit operator bool(BriefGridSelection grid) => grid != null;
	}

	/// <summary>
	/// A value that can be set and read later.
	/// </summary>
	public class CtxValue<T>
	{
		public T Value { get; set; }
	}

	/// <summary>
	/// A check that runs on demand: ExecCheck raises Check.
	/// </summary>
	public class ChangeWatch
	{
		public event VM.EventHandler Check;

		public void ExecCheck() => Check?.Invoke();
	}

	/// <summary>
	/// The batch list page: it watches for the last changed batch.
	/// </summary>
	public class BatchListPageVM
	{
		public ChangeWatch watchLastChangedWV = new ChangeWatch();
	}

	/// <summary>
	/// A batch list that lights the batches made for given briefs.
	/// </summary>
	public class BatchListVM
	{
		/// <summary>
		/// The batches lit by the last match.
		/// </summary>
		public List<Batch> Highlighted { get; } = new List<Batch>();

		/// <summary>
		/// Raised after Highlighted changed.
		/// </summary>
		public event VM.EventHandler HighlightChanged;

		/// <summary>
		/// Lights the batches whose brief is one of the checked briefs; batches null looks in all
		/// the catalogue's batches.
		/// </summary>
		public void HighlightMatchingForScenarios(BriefGridSelection briefs, IEnumerable<Batch> batches)
		{
			var briefIDs = new HashSet<string>((briefs?.Checked ?? Enumerable.Empty<Brief>()).Select(b => b.ESPID).Where(id => !string.IsNullOrEmpty(id)));
			Highlighted.Clear();
			Highlighted.AddRange((batches ?? App.CUR?.Batches?.AsList ?? Enumerable.Empty<Batch>()).Where(b => b.BriefID != null && briefIDs.Contains(b.BriefID)));
			HighlightChanged?.Invoke();
		}
	}

	/// <summary>
	/// The batch panel: the active batch (the program's selected batch) and the list that shows it.
	/// </summary>
	public static class BatchPanelVM
	{
		public static Batch ActiveBatch
		{
			get => Admin.SelectedBatch;
			set => Admin.SelectedBatch = value;
		}

		/// <summary>
		/// The list view model of the batch panel, or null.
		/// </summary>
		public static object ActiveBatchPanelVM { get; set; }
	}

	/// <summary>
	/// The running program's state as the batch and brief windows reach it.
	/// </summary>
	public static partial class Ctx
	{
		/// <summary>
		/// The batches of the open account.
		/// </summary>
		public static Batches Batches => App.CUR?.Batches;

		/// <summary>
		/// The briefs grid being edited, or null.
		/// </summary>
		public static BriefGridSelection BriefsDataGridEditing { get; set; }

		/// <summary>
		/// The main briefs grid.
		/// </summary>
		public static CtxValue<BriefGridSelection> BriefsDataGridVM { get; } = new CtxValue<BriefGridSelection>();

		/// <summary>
		/// The batch being edited, or null.
		/// </summary>
		public static CtxValue<object> EditBatch { get; } = new CtxValue<object>();

		/// <summary>
		/// The ID and name of the batch briefs are moved to.
		/// </summary>
		public static object MoveToBatchID { get; set; }
		public static object MoveToBatchName { get; set; }

		/// <summary>
		/// The page the main window shows.
		/// </summary>
		public static object NavigationContainer { get; set; }

		/// <summary>
		/// Has the briefs list reload.
		/// </summary>
		public static void ReloadWhatsNewASAP() => App.CUR?.Briefs?.NotifyReset(false);

		/// <summary>
		/// Has the batch, asset and brief lists show their items again.
		/// </summary>
		public static void PublishAllLists()
		{
			App.CUR?.Batches?.NotifyReset(false);
			App.CUR?.Assets?.NotifyReset(false);
			App.CUR?.Briefs?.NotifyReset(false);
		}
	}

	public partial class BatchFormVM
	{
		/// <summary>
		/// The name box, as the batch window reads its field.
		/// </summary>
		public ITextBoxVM nameForm => name;

		/// <summary>
		/// The form's name area: shown while the form is for a new batch (the name can be typed).
		/// </summary>
		public FormPanel batchName => new FormPanel { Visible = IsNew };

		/// <summary>
		/// Shows the batch; a brief, when given, fills the brief/event ID field with its ID.
		/// </summary>
		public void ModelToView(Batch batch, Brief brief)
		{
			ModelToView(batch);
			if (brief != null)
				briefOrEventID.Text = brief.ESPID;
		}

		/// <summary>
		/// The event the batch's event ID names, as the service knows it; null while none is known.
		/// </summary>
		public ESP_Event Event { get; private set; }

		/// <summary>
		/// With the event type chosen and a full event ID typed, fetches the event (ESPCmd.GetMarkEvent)
		/// and shows its headline after the event label.
		/// </summary>
		async void LookUpEvent()
		{
			string id = briefOrEventID.Text ?? "";
			Event = null;
			SetBriefOrEventLabel();
			if (eventType.SelectedIndex != 1 || id.Length != 4)
				return;
			ESP_Event found = null;
			try { found = await ESPCmd.GetMarkEvent(id, System.Threading.CancellationToken.None); }
			catch (System.Exception e) { Debug.Log("GetEvents", id, e.Message); }
			UIThread.Invoke(() =>
			{
				if (briefOrEventID.Text != id || eventType.SelectedIndex != 1)
					return;
				Event = found;
				if (found?.Headline is string headline)
					_briefLabel.Text = Localizer.Batch.Event + " " + headline;
			});
		}
	}

	/// <summary>
	/// Members the batch window reads on panels and event types.
	/// </summary>
	public static class BatchWindowExtensions
	{
		extension(IPanelVM panel)
		{
			/// <summary>
			/// Whether the panel shows; panels that do not keep it count as shown.
			/// </summary>
			public bool Visible { get => (panel as FormPanel)?.Visible ?? true; set { if (panel is IControlVM control) control.Visible = value; } }
		}

		extension(BatchEventType eventType)
		{
			/// <summary>
			/// The event type as a choice value.
			/// </summary>
			public BatchEventType? AddEventType => eventType;
		}
	}
}
