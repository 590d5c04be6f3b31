using System;
using System.Collections;
using System.Linq;

namespace EldaTro.Shared
{
	/// <summary>
	/// Platform-neutral controls of a form's view model: each keeps its value, raises its handler
	/// when the value changes, and the window's controller shows it.
	/// </summary>
	public class GenericPanelVM : IPanelVM
	{
		public string Title { get; set; }
		public string Text { get => Title; set => Title = value; }
	}

	public class GenericTextBoxVM : ITextBoxVM
	{
		string text;

		public string Text { get => text; set { text = value; Changed?.Invoke(); } }
		public string SilentText { set => text = value; }
		public bool Visible { set { } }
		public bool Enabled { set { } }
		public event VM.EventHandler Changed;
		public event VM.EventHandler Entered { add { } remove { } }
	}

	/// <summary>
	/// A choice among fixed values.
	/// </summary>
	public class GenericChoiceVM : IChoiceVM
	{
		readonly IList values;
		int selectedIndex = -1;

		public GenericChoiceVM(IList values, VM.EventHandler changed = null)
		{
			this.values = values;
			if (changed != null)
				SelectionChanged += changed;
		}

		public IList Values => values;
		public int ItemCount => values.Count;
		public int SelectedIndex { get => selectedIndex; set { selectedIndex = value; SelectionChanged?.Invoke(); } }
		public object SelectedValue { get => selectedIndex >= 0 && selectedIndex < values.Count ? values[selectedIndex] : null; set => selectedIndex = values.IndexOf(value); }
		public void AddItem(string txt) { }
		public void Clear() { }
		public event VM.EventHandler SelectionChanged;
	}

	/// <summary>
	/// A date entered as text (yyyy-MM-dd); a text that is no date leaves no date.
	/// </summary>
	public class GenericDateVM : IDateVM
	{
		string text;

		public GenericDateVM(VM.EventHandler changed = null)
		{
			if (changed != null)
				Changed += changed;
		}

		public event VM.EventHandler Changed;

		public string Text { get => text; set { text = value; Changed?.Invoke(); } }

		public DateTime? BirthDate
		{
			get => DateTime.TryParseExact(text, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime date) ? date : null;
			set => text = value?.ToString("yyyy-MM-dd");
		}

		/// <summary>
		/// A valid birth date is a date before today.
		/// </summary>
		public bool ValidDate => BirthDate is DateTime date && date.Date < DateTime.Today;
	}

	public class GenericImageVM : IImageVM
	{
		public string BitmapFile { get; set; }
		public bool Visible { set { } }
		public bool Enabled { set { } }
	}

	public class GenericFieldStatusVM : IFieldStatusVM
	{
		public string Text { get; set; }
		public string Message { get; set; }
		public bool HasError { get; private set; }
		public bool Obliged { set { } }
		public bool Copy { set { } }
		public bool RevealError { set => HasError = value; }
		public string Error { set => HasError = !string.IsNullOrEmpty(value); }
		public bool Visible { set { } }
		public bool Enabled { set { } }
		public event VM.EventHandler Clicked { add { } remove { } }
	}

	/// <summary>
	/// An information alert of the shared code.
	/// </summary>
	public class InfoBox
	{
		public string Message { get; set; }
		public string Explanation { get; set; }
		string button;

		public void AddButton(string text) => button ??= text;

		public void RunModal() => Env.Platform?.ShowAlertDialog(Message + "\n" + Explanation, AlertStyle.Informational, button);
	}

	/// <summary>
	/// Links the shared code opens.
	/// </summary>
	public static class Utils
	{
		public static void launchLinkInBrowser(string url) => Env.Platform.ShowInBrowser(url.Replace("{", "{{").Replace("}", "}}"));
	}

	/// <summary>
	/// The ethnicity the release form defaults to.
	/// </summary>
	public static class Ethnicity
	{
		public static int White => Release.EthnicityEntries.FindIndex(e => e.NameForUI == "White");
	}
}
