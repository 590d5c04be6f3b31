using System;
using System.Globalization;
using System.Linq;

using AppKit;
using Foundation;
using ObjCRuntime;

using EldaTro.Shared;

namespace EldaTro
{
	/// <summary>
	/// Helpers the Mac adapters use to turn the shared view models' values into AppKit ones.
	/// </summary>
	public static class Extensions
	{
		/// <summary>
		/// Reads a colour written as "#RGB", "#RRGGBB" or "#AARRGGBB" (the '#' may be left out).
		/// Null, empty or unreadable text gives the clear colour.
		/// </summary>
		public static NSColor ToNSColor_(string color)
		{
			var hex = (color ?? "").Trim().TrimStart('#');
			if (hex.Length == 3)
				hex = string.Concat(hex.Select(c => new string(c, 2)));
			if (hex.Length == 6)
				hex = "FF" + hex;
			if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint argb))
				return NSColor.Clear;

			return NSColor.FromRgba(
				(nfloat)(((argb >> 16) & 0xFF) / 255.0),
				(nfloat)(((argb >> 8) & 0xFF) / 255.0),
				(nfloat)((argb & 0xFF) / 255.0),
				(nfloat)(((argb >> 24) & 0xFF) / 255.0));
		}
	}

	public partial class NSDMView
	{
		/// <summary>
		/// Asks for a new layout and drawing, e.g. after a subview was shown or hidden.
		/// </summary>
		public void Invalidate()
		{
			NeedsLayout = true;
			NeedsDisplay = true;
		}
	}

	/// <summary>
	/// Serves a date combo box its own items and completes typed text to the first item that
	/// starts with it.
	/// </summary>
	public class DateComboDataSource : NSComboBoxDataSource
	{
		protected NSComboBox ComboBox;

		public DateComboDataSource(NSComboBox comboBox)
		{
			ComboBox = comboBox;
		}

		public override nint ItemCount(NSComboBox comboBox) => (comboBox ?? ComboBox).Values.Length;

		public override NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
		{
			var values = (comboBox ?? ComboBox).Values;
			return index >= 0 && index < values.Length ? values[(int)index] : null;
		}

		public override nint IndexOfItem(NSComboBox comboBox, string value)
		{
			var values = (comboBox ?? ComboBox).Values;
			return Array.FindIndex(values, v => string.Equals(v?.ToString(), value, StringComparison.CurrentCultureIgnoreCase));
		}

		public override string CompletedString(NSComboBox comboBox, string uncompletedString)
		{
			if (string.IsNullOrEmpty(uncompletedString))
				return uncompletedString;

			return (comboBox ?? ComboBox).Values
				.Select(v => v?.ToString())
				.FirstOrDefault(v => v != null && v.StartsWith(uncompletedString, StringComparison.CurrentCultureIgnoreCase))
				?? uncompletedString;
		}
	}

	/// <summary>
	/// Delegate of a date combo box: pressing Return in its text raises Entered.
	/// </summary>
	public class DateComboDelegate : NSComboBoxDelegate
	{
		/// <summary>
		/// Raised when the user presses Return in the combo box's text.
		/// </summary>
		public EventHandler Entered;

		public override bool DoCommandBySelector(NSControl control, NSTextView textView, Selector commandSelector)
		{
			if (commandSelector?.Name == "insertNewline:")
				Entered?.Invoke(control, EventArgs.Empty);

			// The combo box still performs the command itself.
			return false;
		}
	}
}

namespace EldaTro.Shared
{
	public abstract partial class DateBaseVM
	{
		/// <summary>
		/// Earliest date the field accepts; TryParseDate gives null for earlier ones.
		/// </summary>
		protected DateTime MinTime = DateTime.MinValue;

		/// <summary>
		/// Latest date the field accepts; TryParseDate gives null for later ones.
		/// </summary>
		protected DateTime MaxTime = DateTime.MaxValue;

		/// <summary>
		/// The placeholder text last given to the field.
		/// </summary>
		protected string Placeholder_;

		/// <summary>
		/// Reads text as a date: in the display pattern, then the parse pattern, then any form the
		/// current culture reads. Null when it is not a date or lies outside MinTime..MaxTime.
		/// </summary>
		protected DateTime? TryParseDate(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
				return null;

			text = text.Trim();
			var patterns = new[] { DatePatternForFieldDisplay, DatePatternForParse }.Where(p => !string.IsNullOrEmpty(p)).ToArray();

			if (!(patterns.Length > 0 && DateTime.TryParseExact(text, patterns, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime date))
				&& !DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out date))
				return null;

			if (date < MinTime || date > MaxTime)
				return null;

			return date;
		}

		/// <summary>
		/// Refreshes what depends on the field's text after the user changed it: the mirrored date.
		/// </summary>
		protected void Update()
		{
			ShowReflectedDate();
		}

		/// <summary>
		/// Shows the placeholder in the field.
		/// </summary>
		protected void ShowPlaceholder() => ShowPlaceholder(true);

		/// <summary>
		/// The text the field shows; fields that show none give null.
		/// </summary>
		protected virtual string ShownText => null;

		/// <summary>
		/// The date the field holds (null for none or text that is not a date); setting shows it.
		/// </summary>
		public object SelectedValue { get => TryParseDate(ShownText); set => SilentValue = value as DateTime?; }

		/// <summary>
		/// False while the field holds text that is no date.
		/// </summary>
		public bool ValidDate => string.IsNullOrWhiteSpace(ShownText) || SelectedValue != null;

		/// <summary>
		/// Raised when the user has entered a date (Commit).
		/// </summary>
		public event VM.EventHandler SelectedIndexChanged;

		/// <summary>
		/// The user is done with the field: its date is entered.
		/// </summary>
		public void Commit() => DoEvent(() => SelectedIndexChanged?.Invoke());
	}
}
