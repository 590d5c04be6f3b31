/*
 * Binds a Mac NSComboBox to the shared date view model, with a text field that mirrors the parsed
 * date. The constructor installs a data source and delegate, then subscribes to selection,
 * text-change and activation notifications. Each handler raises its matching event and then calls
 * the base Update. A placeholder is shown by writing the cell's placeholder string into the box in
 * placeholder colour.
 */
using System;
using System.Globalization;

using AppKit;
using Foundation;

using Material;
using EldaTro.Shared;


namespace EldaTro
{
	public class DateComboVM : Shared.DateBaseVM, IDateComboVM
	{

	#region Events

		public event Shared.VM.EventHandler SelectionChanged;
		public event Shared.VM.EventHandler Entered;
		public event Shared.VM.EventHandler Changed;
		public event Shared.VM.EventHandler LostFocus;

	#endregion Events


	#region Protected fields

		protected NSComboBox ComboBox;
		protected NSTextField ReflectedDate;

	#endregion Protected fields


	#region Public properties

		public bool Enabled { set => ComboBox.Enabled = value; }

		public bool Visible
		{
			set
			{
				// Hiding the box also makes it refuse focus. Showing it again leaves IsFocusable
				// unchanged, so focus is not restored.
				ComboBox.Hidden = !value;

				if ((!value) && (IsFocusable))
					IsFocusable = false;

				(ComboBox.Superview as NSDMView)?.Invalidate();
			}
		}

		public DateTime MinDate { set => MinTime = value; }
		public DateTime MaxDate { set => MaxTime = value; }

		public string Placeholder
		{
			set
			{
				// The value is stored for the base class. ShowPlaceholder runs only when the cell
				// already has a placeholder string and the box text is blank.
				Placeholder_ = value;
				if ((!String.IsNullOrWhiteSpace(ComboBox.Cell.PlaceholderString))
					&& (String.IsNullOrWhiteSpace(Text)))
					ShowPlaceholder();
			}
		}

		public string BackgroundColor { set => ComboBox.BackgroundColor = Extensions.ToNSColor_(value); }

	#endregion Public properties


	#region Public methods

		public void AddItem(string txt) => ComboBox.Add(new NSString(txt));

		public void Clear()
		{
			ComboBox.RemoveAll();
			Text = "";
		}

	#endregion Public methods


	#region Protected properties

		/// <summary>
		/// The text in the combo box.
		/// </summary>
		protected string Text
		{
			// A null from the control reads as an empty string, and a null write is stored as
			// empty, so Text never yields null.
			get => ComboBox.StringValue ?? "";
			set => ComboBox.StringValue = value ?? "";
		}

		/// <summary>
		/// Whether the combo box can take the keyboard focus.
		/// </summary>
		protected bool IsFocusable
		{
			get => !ComboBox.RefusesFirstResponder;
			set => ComboBox.RefusesFirstResponder = !value;
		}

		/// <summary>
		/// Whether the combo box is in the Tab order, as the nib set it up.
		/// </summary>
		protected bool IsTabStop { get; set; }

	#endregion Protected properties


	#region Protected methods

		protected override void ShowDate(string date) => ComboBox.StringValue = date;

		/// <summary>
		/// The combo box's text.
		/// </summary>
		protected override string ShownText => ComboBox.StringValue;

		protected override void ShowPlaceholder(bool show)
		{
			// When show is true but the cell has no placeholder string, this only resets the
			// colour to normal control text.
			if ((show) && (!String.IsNullOrWhiteSpace(ComboBox.Cell.PlaceholderString)))
			{
				ComboBox.StringValue = ComboBox.Cell.PlaceholderString;
				ComboBox.TextColor = NSColor.PlaceholderText;
			}
			else
				ComboBox.TextColor = NSColor.ControlText;
		}

	#endregion Protected methods


	#region Constructors

		public DateComboVM(NSComboBox comboBox, NSTextField reflectedDate)
		{
			ComboBox = comboBox;
			ReflectedDate = reflectedDate;

		//Init
			IsTabStop = !ComboBox.RefusesFirstResponder;
			// Writing the box's own text back through Text turns a null value into an empty
			// string.
			Text = ComboBox.StringValue;

			ComboBox.DataSource = new DateComboDataSource(ComboBox);

			// The delegate's Entered callback re-raises this model's Entered event; unlike
			// comboBox_Activated, it does not call Update.
			ComboBox.Delegate = new DateComboDelegate()
			{
				Entered = delegate (object sender, EventArgs e) { Entered?.Invoke(); }
			};

			NSComboBox.Notifications.ObserveSelectionDidChange(ComboBox, comboBox_SelectionChanged);
			NSControl.Notifications.ObserveTextDidChange(ComboBox, comboBox_Changed);
			ComboBox.Activated += comboBox_Activated;
		}

	#endregion Constructors


	#region Event handlers

		protected override void ShowReflectedDate()
		{
			// Text that does not parse leaves the mirror empty. The invariant culture keeps the
			// month-first, two-digit day and four-digit year layout fixed, and SizeToFit resizes
			// the field to the new text.
			var val = TryParseDate(ComboBox.StringValue);

			ReflectedDate.StringValue =
				((val == null) ? "" : ((DateTime)val).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture));
			ReflectedDate.SizeToFit();
		}


		private void comboBox_SelectionChanged(object sender, EventArgs e)
		{
			// Each handler notifies subscribers before the base Update runs.
			SelectionChanged?.Invoke();
			Update();
		}
		private void comboBox_Changed(object sender, EventArgs e)
		{
			Changed?.Invoke();
			Update();
		}
		private void comboBox_Activated(object sender, EventArgs e)
		{
			Entered?.Invoke();
			Update();
		}

	#endregion Event handlers

	}

}
