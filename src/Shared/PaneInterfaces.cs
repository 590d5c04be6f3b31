using System.Collections.Generic;

namespace EldaTro.Shared
{
	/// <summary>
	/// What the table view of a grid asks of its grid VM.
	/// </summary>
	public interface IGridItems
	{
		/// <summary>
		/// The selected item, or null.
		/// </summary>
		object SelectedObject { get; }
	}

	/// <summary>
	/// A preview pane, as its list pane drives it.
	/// </summary>
	public interface IPreviewPane
	{
		void Show(PreviewMode mode);
	}

	/// <summary>
	/// A view model of a combo box: a choice list whose text can also be typed.
	/// </summary>
	public interface IComboBoxVM : IChoiceVM
	{
		/// <summary>
		/// The texts offered in the drop-down.
		/// </summary>
		System.Collections.IList Completions { set => Bind(value); }

		/// <summary>
		/// The text in the box, and the same without raising a change.
		/// </summary>
		string Text { get => value; set { } }
		string SilentText { set { } }

		/// <summary>
		/// Raised when the user enters the typed text; boxes that do not report it never raise it.
		/// </summary>
		event VM.EventHandler Entered { add { } remove { } }
	}

	/// <summary>
	/// A view model of a date field with a drop-down of recent dates.
	/// </summary>
	public interface IDateComboVM : IDateVM
	{
		/// <summary>
		/// Shows the date (none for null) without raising a change.
		/// </summary>
		System.DateTime? SilentValue { set { } }

		/// <summary>
		/// The selected date, or null.
		/// </summary>
		object SelectedValue { get => null; set { } }

		event VM.EventHandler SelectedIndexChanged { add { } remove { } }

		/// <summary>
		/// The dates offered, as texts.
		/// </summary>
		System.Collections.IList Items { get => null; set { } }

		/// <summary>
		/// The range the picker offers.
		/// </summary>
		DateRange SelectionRange { get => null; set { } }

		/// <summary>
		/// The range of the one day of date.
		/// </summary>
		DateRange MakeDateTimeRange(System.DateTime date) => new DateRange { Start = date.Date, End = date.Date.AddDays(1) };
	}

	/// <summary>
	/// A span of time.
	/// </summary>
	public class DateRange
	{
		public System.DateTime Start;
		public System.DateTime End;
	}

	/// <summary>
	/// Told which items of a grid are selected.
	/// </summary>
	public interface ISelectionHandler<T> where T : class
	{
		/// <summary>
		/// Whether the item is checked in the list; none is by default.
		/// </summary>
		bool Selected(T item) => false;
	}

	/// <summary>
	/// A view model of a list of items shown as thumbnails.
	/// </summary>
	public interface IListVM<T> where T : class
	{
		/// <summary>
		/// The shown item at index; an item the list does not show takes what is set and drops it.
		/// </summary>
		ListItemVM this[int index] => new ListItemVM();
		/// <summary>
		/// Empties the list; shows the items after those it shows.
		/// </summary>
		void Clear() { }
		void Add(IEnumerable<T> items) { }
	}

	/// <summary>
	/// A view model of a control where several items can be on at once, such as segments.
	/// </summary>
	public interface IMultiChoiceVM
	{
		event VM.EventHandler SelectionChanged;
		/// <summary>
		/// The item the user last turned on or off.
		/// </summary>
		int SelectedIndex { get; set; }
		string[] Labels { set; }
		void SetItemText(int idx, string txt);
		void SetState(int idx, bool selected);
		/// <summary>
		/// The items turned on; by default the one the user last turned on or off.
		/// </summary>
		int[] Selection => new[] { SelectedIndex };
	}

	/// <summary>
	/// A view model of a slider.
	/// </summary>
	public interface ISliderVM
	{
		/// <summary>
		/// Raised when the user moves the slider.
		/// </summary>
		event VM.EventHandler Changed;
		int Value { get; set; }
		int MinValue { get; set; }
		int MaxValue { get; set; }

		/// <summary>
		/// Sets the range and the value (whole units).
		/// </summary>
		void Init(double min, double max, double value)
		{
			MinValue = (int)min;
			MaxValue = (int)max;
			Value = (int)value;
		}
	}

	/// <summary>
	/// A view model of a tab view: one tab shows at a time.
	/// </summary>
	public interface ITabContainerVM
	{
		/// <summary>
		/// Raised when the user switches to another tab.
		/// </summary>
		event VM.EventHandler SelectionChanged;
		int SelectedIndex { get; set; }
		/// <summary>
		/// Shows the tab at idx without raising SelectionChanged.
		/// </summary>
		void Select(int idx);
	}

	/// <summary>
	/// The keyword pane, as the keyword boxes in its flow panels see it.
	/// </summary>
	public interface IKeywordsController
	{
		/// <summary>
		/// A keyword chosen in one of the pane's boxes.
		/// </summary>
		void KeywordChosen(string keyword) { }
	}

	/// <summary>
	/// A panel that lays out one box per item of T.
	/// </summary>
	public interface IFlowPanelVM<T>
	{
	}

	/// <summary>
	/// A list that tells its observers when items are added or removed.
	/// </summary>
	public interface IObservableList<T> : IList<T>
	{
	}

	/// <summary>
	/// An item of a panel of many items.
	/// </summary>
	public interface IMultiPanelItemVM
	{
		/// <summary>
		/// Where a box goes in a panel: laid out from the top (Pre), nested in the last box (Post),
		/// or beside the others with no gap (Parent).
		/// </summary>
		public enum Place { Pre, Post, Parent }
	}
}

namespace EldaTroSDK
{
	/// <summary>
	/// The kinds of batch, as the import strip names them.
	/// </summary>
	public enum BatchTypeEnum
	{
	}
}
