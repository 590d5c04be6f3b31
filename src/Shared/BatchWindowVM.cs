/*
 * Edits one batch in a window. ModelToView saves the batch's type, name, note and event type,
 * wires the buttons and fills the form. OK copies the form back onto the batch, marks what changed
 * and saves only when something did. Move records on the batch being edited a move of the checked
 * briefs. Each button path ends by raising Done. OnLoad only looks up widgets, and ModelToView
 * uses them, so OnLoad must run first.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
	{
	public class BatchWindowVM : VM
		{
		/// <summary>
		/// Raised by cancel, by the top close button, by OK and by every Move branch. It is invoked
		/// with no null check, so a handler must be attached before any of these can be clicked.
		/// </summary>
		public event EventHandler		Done;

		/// <summary>
		/// Done carries its sender.
		/// </summary>
		public new delegate void		EventHandler(object sender, EventArgs e);

		protected Batch					Batch;

		/// <summary>
		/// Values saved in ModelToView. Ok_Clicked compares the form's values with these to decide
		/// whether anything changed.
		/// </summary>
		protected BatchType				OrigType;
		protected string				OrigName;
		protected string				OrigNote;
		protected BatchEventType		OrigEventType;

		public BatchFormVM				batchFormVM;
		public IPanelVM					panel;
		public ILabelVM					errors;
		public IButtonVM				cancel;
		public IButtonVM				ok;
		public IButtonVM				move;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void			OnLoad()
			{
			batchFormVM						= view<BatchFormVM>				("BatchForm");
			panel							= widget<IPanelVM>				("panel");
			cancel							= widget<IButtonVM>				("cancel");
			ok								= widget<IButtonVM>				("ok");
			errors							= widget<ILabelVM>				("errors");
			move							= widget<IButtonVM>				("move");
			}


		/// <summary>
		/// Finds a named child under this VM through Widgets.Find. It is used for the nested form,
		/// where widget&lt;T&gt; is used for plain widgets.
		/// </summary>
		protected T						view<T>(string name) where T : class		=> Widgets.Find<T>(this, name);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void			OnUnload()
			{
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void						Localize()
			{
			cancel.Text					= LocStr.Cancel;
			ok.Text						= LocStr.OK;
			move.Text					= LocStr.Move;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void						ModelToView(Batch batch)
			{
			Batch							= batch;

			// A cast with as gives the default when the value is not a BatchType.
			OrigType						= Batch.Type as BatchType? ?? default;
			OrigName						= Batch.Name;
			OrigNote						= Batch.Note;
			// Only the AddEventType part of the event type is saved, and that part is what
			// Ok_Clicked compares. If it is not a BatchEventType, the default is saved.
			OrigEventType					= Batch.EventType.AddEventType as BatchEventType? ?? default;

			cancel.Widget<IButtonVM>("top_close").Clicked	+= () => {
																Done(this, EventArgs.Empty);
																};
			cancel.WhenClicked				+= () => {
																Done(this, EventArgs.Empty);
																};
			ok.WhenClicked					+= Ok_Clicked;
			batchFormVM.Changed				+= BatchForm_Changed;

			// The form is filled after Changed is hooked, so any Changed raised while filling
			// already updates errors and ok.
			batchFormVM.ModelToView(Batch, null);

			// Set once from the editing state at the time ModelToView runs.
			move.ClickOn					= Ctx.BriefsDataGridEditing;

			move.Enter(delegate {
				// The hint shows only while BriefsDataGridEditing tests true. Leave clears it
				// again.
				move.Label("top_note").Text		= Ctx.BriefsDataGridEditing ? "Pass mouse over active dashboard window to move selected briefs into edited batch" : "";
				});
			move.Leave(delegate {
				move.Label("top_note").Text		= "";
				});

			move.WhenClicked				+= Move_Clicked;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void					Ok_Clicked()
			{
			// With no type selected in the form, the batch gets the default BatchType.
			Batch.BatchType					= batchFormVM.type.SelectedBatchType.GetValueOrDefault();
			Batch.Name						= batchFormVM.nameForm.Field<IFieldVM>("name").Text;
			// If no event type is chosen in the form, the batch keeps its current one.
			Batch.EventType					= batchFormVM.eventType.type.SelectedChoices.FirstOrDefault() as BatchEventType? ?? Batch.EventType;
			Batch.Note						= batchFormVM.note.Field<IFieldVM>("note").Text;

			// When several fields differ, the last matching check below sets LastChangeType. For
			// example, a new name plus a new note leaves RE, while DescriptionOld still holds the
			// old name from the BN step.
			bool dosave						= false;
			if (Batch.BatchType != OrigType)
								{
								Batch.LastChangeType			= BatchLastChangeType.BT;
								Batch.PreviousBatchType			= OrigType;
								dosave							= true;
								}
			if (Batch.Name != OrigName)
								{
								Batch.LastChangeType			= BatchLastChangeType.BN;
								Batch.DescriptionOld			= OrigName;
								dosave							= true;
								}
			if (Batch.Note != OrigNote)
								{
								Batch.LastChangeType			= BatchLastChangeType.RE;
								dosave							= true;
								}
			if (Batch.EventType.AddEventType != OrigEventType)
								{
								Batch.LastChangeType			= BatchLastChangeType.ET;
								dosave							= true;
								}

			// LastChangeDate and Persist run only when at least one field differs. Setting the
			// active batch, the refresh and the highlight below run either way.
			if (dosave)
								{
								Batch.LastChangeDate			= DateTime.Now;
								Batch.Persist(Ctx.Batches);
								}

			BatchPanelVM.ActiveBatch		= Batch;

			(Ctx.NavigationContainer as BatchListPageVM).watchLastChangedWV.ExecCheck();

			(BatchPanelVM.ActiveBatchPanelVM as BatchListVM).HighlightMatchingForScenarios(Ctx.BriefsDataGridVM.Value, null);

			Done(this, EventArgs.Empty);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void					BatchForm_Changed()
			{
			// Copies the form's error text and enables OK only while the form's error label is
			// hidden.
			errors.Text						= batchFormVM.errors.Text;
			ok.Enabled						= !batchFormVM.errors.Visible;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void					Move_Clicked()
			{
			// Takes the checked briefs from BriefsDataGridEditing when it tests true, else from
			// the main briefs grid. A null source leaves briefs null, and then nothing happens.
			IEnumerable<Brief> briefs						= (Ctx.BriefsDataGridEditing ? Ctx.BriefsDataGridEditing : Ctx.BriefsDataGridVM.Value)?.Checked;

			briefs?.DoIfHasItems(delegate {
				string briefIDs;
				string matchIDs = ((int)BatchListChangedType.AllMatchIDs) + " = REPLACE-WITH-SELECTED-MODELS";

				// One brief and many give the same shape: the AllBriefIDs code followed by the
				// ESPIDs, separated by spaces. For example, ESPIDs 11 and 12 give the code then "
				// 11 12".
				if (briefs.Count() == 1)
					{
					Brief brief = briefs.FirstOrDefault();
					briefIDs = ((int)BatchListChangedType.AllBriefIDs) + " " + brief.ESPID;
					}
				else
					{
					briefIDs = ((int)BatchListChangedType.AllBriefIDs) + " " + string.Join(" ", briefs.Select(brief => brief.ESPID));
					}

				// When the form's place panel is visible, the window only closes and no move is
				// recorded.
				if (batchFormVM.batchName.Widget<IPanelVM>("place").Visible)
					{
					Done(this, EventArgs.Empty);
					}
				else if (Ctx.EditBatch.Value != null)
					{
					// The move is written into the batch being edited: BMOVED, the target batch's
					// ID and name as DescriptionOld, and the brief and match codes as Description.
					Batch moveBatch								= Ctx.EditBatch.Value as Batch;
					moveBatch.LastChangeType					= BatchLastChangeType.BMOVED;
					moveBatch.DescriptionOld					= string.Format("{0} {1}", Ctx.MoveToBatchID.AssetOf(), Ctx.MoveToBatchName.AssetOf());
					moveBatch.Description						= string.Format("{0} {1}", briefIDs, matchIDs);

					Done(this, EventArgs.Empty);

					Ctx.ReloadWhatsNewASAP();
					Ctx.PublishAllLists();
					}
				else
					{
					Done(this, EventArgs.Empty);

					}
				});
			}
		}
	}
