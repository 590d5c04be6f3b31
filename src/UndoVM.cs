/*
 * Drives the undo and redo strip. OnLoad colours and positions the panel, wires the buttons to run
 * Undo or Redo confirmations on background tasks, and makes hovering a button preview its action
 * in the lastAction field. SetLastAction rewrites that field in one of three states, idle, hover
 * or toast, from the active undo and redo stacks. Undo.StatusChanged enables each button only
 * while its count is above zero; OnLoad subscribes to it and OnUnload unsubscribes.
 */
using System.Drawing;
using Foundation;
using AppKit;
using ColorMine.ColorSpaces;
using ColorMine.ColorSpaces.Conversions;
using CoreGraphics;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace EldaTro
{
	public class UndoVM : EldaTro.Shared.VM
	{
		public NSBox undoPanel;
		public NSTextField lastAction;
		public NSDMButton undo;
		public NSDMButton redo;

		protected NSColor HoverColor;
		protected NSColor ToastColor;
		protected enum LastActionStates { Idle, Hover, Toast}
		protected LastActionStates LastActionState = LastActionStates.Idle;

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected override void OnLoad()
		{
			// The hover background is a darker form of the item's hue colour; the toast uses the
			// colour itself.
			HoverColor = Styles.Colors.HSLUIString(Item.ID).Darker().ToNSColor();
			ToastColor = Styles.Colors.HSLUIString(Item.ID).ToNSColor();
			// The panel's width fits the action text plus two icons and two margins; its y is
			// View's height less half of the title bar minus the undo margin.
			undoPanel.Frame = new CGRect(Layout.Instance.OutlineWidth / 2 + Layout.Instance.OuterViewMargin, View.Frame.Height - ((Layout.Instance.OuterTitleBar - Layout.Instance.UndoMargin) / 2), Layout.Instance.ActionWidth + (Layout.Instance.IconSize * 2) + (Layout.Instance.UndoMargin * 2), Layout.Instance.UndoActionHeight);
			// Confirm runs inside Task.Run, off the button's event thread.
			undo.Activated += delegate { Task.Run(() => { new Undo().Confirm(View.Window); }); };
			redo.Activated += delegate { Task.Run(() => { new Redo().Confirm(View.Window); }); };

			lastAction.WantsLayer = true;
			lastAction.Layer.CornerRadius = 5;
			redo.Layer.CornerRadius = 5;
			undo.Layer.CornerRadius = 5;
			// The preview reads the top undo entry only while the button is enabled.
			undo.Entered += delegate
			{
				if (undo.Enabled)
				{
					undo.AlphaValue = 1;
					undo.ToolTip = Meta.Active.Undoes.Peek().Description;
					SetLastAction(LastActionStates.Hover, Meta.Active.Undoes.Peek().Description);
				}
				else undo.ToolTip = "";
			};
			// Leaving dims the button to half opacity and returns the field to idle.
			undo.Exited += delegate
			{
				undo.AlphaValue = .5f;
				SetLastAction(LastActionStates.Idle);
			};
			redo.Entered += delegate
			{
				if (redo.Enabled)
				{
					redo.AlphaValue = 1;
					redo.ToolTip = Meta.Active.Redoes.Peek().Description;
					SetLastAction(LastActionStates.Hover, Meta.Active.Redoes.Peek().Description);
				}
				else redo.ToolTip = "";
			};
			redo.Exited += delegate
			{
				redo.AlphaValue = .5f;
				SetLastAction(LastActionStates.Idle);
			};

			Localize();
			Undo.StatusChanged += UndoHandler_StatusChanged;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)] protected override void OnUnload()
		{
			Undo.StatusChanged -= UndoHandler_StatusChanged;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)] public void Localize()
		{
			lastAction.ToolTip = "Last action".T();
			undo.ToolTip = "Undo".T();
			redo.ToolTip = "Redo".T();
		}

		#region status
		/// <summary>
		/// Ignored once View is null; otherwise, for example, counts 2 and 0 enable undo and
		/// disable redo.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] private void UndoHandler_StatusChanged(string change, int undoCount, int redoCount) { if (View == null) return; undo.Enabled = undoCount > 0; redo.Enabled = redoCount > 0; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] private void SetLastAction(LastActionStates state, string action = "")
		{
			LastActionState = state; var prefix = string.Empty;
			switch (LastActionState)
			{
				case LastActionStates.Idle:
					// Idle shows the latest undo description after "Last change", or a placeholder
					// with no prefix when nothing can be undone.
					action = Meta.Active.Undoes.Count > 0 ? Meta.Active.Undoes.Peek().Description : "Oops, it's empty here...".T();
					prefix = Meta.Active.Undoes.Count > 0 ? "Last change".T() + " " : "";

					lastAction.WantsLayer = true;
					lastAction.Layer.CornerRadius = 10;
					lastAction.LineBreakMode = NSLineBreakMode.Clipping;
					lastAction.BackgroundColor = NSColor.White;
					lastAction.TextColor = NSColor.LightGray;
					lastAction.Font = NSFont.SystemFontOfSize(Styles.UIStates.FontSize * .75f, NSFontWeight.UltraLight);
					lastAction.ToolTip = "Click to undo last action";

					break;
				case LastActionStates.Hover:
					// The top undo entry is used only if null is passed explicitly; the prefix
					// numbers the entry by the undo count, for example "Undo #3: ".
					action = action ?? Meta.Active.Undoes.Peek().Description;
					prefix = "Undo".T() + " #" + Meta.Active.Undoes.Count + ": ";

					lastAction.WantsLayer = true;
					lastAction.Layer.CornerRadius = 10;
					lastAction.LineBreakMode = NSLineBreakMode.TruncatingTail;
					lastAction.BackgroundColor = HoverColor;
					lastAction.TextColor = ToastColor;
					lastAction.Font = NSFont.SystemFontOfSize(Styles.UIStates.FontSize, NSFontWeight.Regular);
					lastAction.ToolTip = "Click to undo \"{0}\"".T(action.Scrub());

					break;
				case LastActionStates.Toast:
					// Each known message is matched in English or in its translated text and
					// replaced by its localised form; any other text keeps an empty prefix and is
					// shown as given.
					switch (action)
					{
						case "Resetting undo system...":
						case "Рестартиране на системата за отмяна...":
							prefix = ""; action = "Resetting undo system...".T();
							break;
						case "Undoing last action...":
						case "Отмяна на последното действие...":
							prefix = Meta.Active.Redoes.Count > 0 ? "Redo".T() + " #" + Meta.Active.Redoes.Count + ": " : "";
							action = "Undoing last action...".T();
							break;
						case "Redoing last action...":
						case "Възстанови последното действие...":
							prefix = Meta.Active.Undoes.Count > 0 ? "Undo".T() + " #" + Meta.Active.Undoes.Count + ": " : "";
							action = "Redoing last action...".T();
							break;
					}

					lastAction.WantsLayer = true;
					lastAction.Layer.CornerRadius = 10;
					lastAction.LineBreakMode = NSLineBreakMode.Clipping;
					lastAction.BackgroundColor = ToastColor;
					lastAction.TextColor = NSColor.White;
					lastAction.Font = NSFont.SystemFontOfSize(Styles.UIStates.FontSize, NSFontWeight.Regular);
					lastAction.ToolTip = "Thank you for waiting patiently!".T();

					break;
			}
			// The field is enabled just long enough to select its text and set the value, then
			// disabled again.
			lastAction.Enabled = true;
			lastAction.SelectText(View);
			lastAction.StringValue = prefix + action.Scrub();
			lastAction.Enabled = false;
		}

		#endregion
	}
}
