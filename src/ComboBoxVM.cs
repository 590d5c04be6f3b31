/*
 * Adapts an NSComboBox to the shared choice view-model. Picking an item raises SelectionChanged
 * and ending an edit raises Entered. Text and SelectedIndex writes are queued to the main thread,
 * while SilentText writes the control on the calling thread.
 */
using System;
using AppKit;
using Foundation;
using EldaTro.Shared;

namespace EldaTro
{
	public class ComboBoxVM<T> : ChoiceVM<T>, IComboBoxVM
    {
		/// <summary>
		/// Events start with an empty delegate, so raising them needs no null check.
		/// </summary>
		public override event VM.EventHandler SelectionChanged = delegate { };

		public event VM.EventHandler Entered = delegate { };

		public event VM.EventHandler Changed = delegate { };

		public override event VM.EventHandler LostFocus = delegate { };

		protected NSComboBox ComboBox;

		public override bool Enabled
		{
			set{
				this.ComboBox.Enabled = value;
			}
		}

		public override bool Visible { set { this.ComboBox.Hidden = !value; } }

		public override void SetText(int idx, string txt)
		{
		}

		public override void SetTooltip(int idx, string txt)
		{
		}

		public override int SilentSelectedIndex {
			set {
			}
		}

		public string Text
		{
			set {
				// AppKit controls must be touched on the main thread, so callers on background
				// threads can still set the text.
				this.ComboBox.InvokeOnMainThread(() => this.ComboBox.StringValue = value);
			}
		}

		public string SilentText {
			set {
				this.ComboBox.StringValue = value;
			}
		}

		public override string Placeholder {
			set {
			}
		}

		public override string BackgroundColor {
			set {
			} 
		}

		public ComboBoxVM (NSComboBox comboBox)
		{
			this.ComboBox = comboBox;

			// Selection changes and the end of editing are wired up; Changed is never raised by the
			// combo box.
			this.ComboBox.SelectionChanged += ComboBox_ObjectValueSelected;
			this.ComboBox.EditingEnded += ComboBox_Entered;
		}

		public override int SelectedIndex
		{
			// The native index is an nint and is -1 when nothing is selected.
			get { return (int)this.ComboBox.SelectedIndex; }
			set {
				this.ComboBox.InvokeOnMainThread(() => {
					// -1 means clear the selection, so the currently selected item is deselected
					// rather than selecting index -1.
					if(value == -1)
						this.ComboBox.DeselectItem(this.ComboBox.SelectedIndex);
					else
						this.ComboBox.SelectItem(value);
				});
			}
		}

		public override void AddItem(string txt)
		{
			// The text is wrapped in an NSString because the combo box's item list holds
			// Objective-C objects.
			this.ComboBox.Add(new NSString(txt));
		}

		public override void Clear()
		{
			this.ComboBox.RemoveAll();
		}

		/// <summary>
		/// The text in the box, typed or picked.
		/// </summary>
		string IComboBoxVM.Text { get => this.ComboBox.StringValue ?? ""; set => Text = value; }

		/// <summary>
		/// The explicit interface event forwards to the public Entered event, so subscribers
		/// through either see the same handlers.
		/// </summary>
		event VM.EventHandler IComboBoxVM.Entered { add => Entered += value; remove => Entered -= value; }

		void ComboBox_ObjectValueSelected (object s, EventArgs e)
		{
			this.SelectionChanged();
		}

		void ComboBox_Changed(object s, EventArgs e)
		{
			this.Changed();
		}

		void ComboBox_Entered(object s, EventArgs e)
		{
			this.Entered();
		}
    }
}
