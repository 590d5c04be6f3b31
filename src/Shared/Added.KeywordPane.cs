using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
{
	/// <summary>
	/// A value shown by its text in a choice list.
	/// </summary>
	public class BindingPair
	{
		public object Value;
		public string Text;

		public BindingPair(object value, string text) { Value = value; Text = text; }

		public override string ToString() => Text;
	}

	/// <summary>
	/// Punctuation the view models append to texts.
	/// </summary>
	public static class P
	{
		public const string ELLIPSIS = "\u2026";
	}

	/// <summary>
	/// A choice list held in memory, for view models that own their choice rather than a control's.
	/// </summary>
	public class ListChoiceVM<T> : ChoiceVM<T>
	{
		int selectedIndex = -1;
		readonly List<string> texts = new List<string>();

		public override event VM.EventHandler SelectionChanged;
		public override event VM.EventHandler LostFocus { add { } remove { } }

		/// <summary>
		/// Replaces the items with the values, each shown by its text.
		/// </summary>
		public IList Items
		{
			set
			{
				Clear();
				foreach (object item in value ?? new List<object>())
					AddItem(item?.ToString() ?? "", item is T t ? t : default);
			}
		}

		/// <summary>
		/// The value of the item at index.
		/// </summary>
		public T ValueAt(int index) => List[index];

		public override void SetText(int idx, string txt) => texts[idx] = txt;
		public override void SetTooltip(int idx, string txt) { }
		public override void AddItem(string txt) => texts.Add(txt);
		public override void Clear() { base.Clear(); texts.Clear(); selectedIndex = -1; }
		public override bool Enabled { set { } }
		public override bool Visible { set { } }
		public override string BackgroundColor { set { } }

		public override int SelectedIndex
		{
			get => selectedIndex;
			set
			{
				if (value == selectedIndex)
					return;
				selectedIndex = value;
				if (!Silent)
					SelectionChanged?.Invoke();
			}
		}

		public override int SilentSelectedIndex { set => selectedIndex = value; }
	}

	public partial class KeywordRefineTypeVM
	{
		/// <summary>
		/// The refine-type row of the keyword pane: whether it is shown.
		/// </summary>
		public class Row
		{
			public bool Visible;
		}

		/// <summary>
		/// The row that shows the choice.
		/// </summary>
		public Row Grid { get; } = new Row();

		KeywordRefineType? other;

		/// <summary>
		/// A new selection of the choice changes the refine type (Changed).
		/// </summary>
		public KeywordRefineTypeVM()
		{
			Choice.SelectionChanged += Choice_SelectionChanged;
		}

		/// <summary>
		/// The listed type at index (a segment of the refine-type control).
		/// </summary>
		public KeywordRefineType TypeAt(int index) => (KeywordRefineType)((BindingPair)((ListChoiceVM<object>)Choice).ValueAt(index)).Value;

		/// <summary>
		/// The refine type: the chosen one, or a type the choice does not list (Emotions) set by
		/// the pane. Setting a listed type selects it; any change raises Changed.
		/// </summary>
		public KeywordRefineType Type
		{
			get => other ?? (Choice.SelectedIndex >= 0 ? Current : KeywordRefineType.Specific);
			set
			{
				int index = Enumerable.Range(0, Choice.ItemCount).FirstOrDefault(i => (Choice as ListChoiceVM<object>)?.ValueAt(i) is BindingPair p && Equals(p.Value, value), -1);
				other = index < 0 ? value : null;
				if (index >= 0 && index != Choice.SelectedIndex)
					Choice.SelectedIndex = index;
				else
					Changed?.Invoke();
			}
		}
	}

	/// <summary>
	/// The user's settings.
	/// </summary>
	public static class User
	{
		/// <summary>
		/// Keeps the settings after a change.
		/// </summary>
		public static void SettingsChanged() => App.CUR?.Options?.Persist();
	}

	public static class VMEventExtensions
	{
		/// <summary>
		/// Raises the event, when it has handlers.
		/// </summary>
		public static void Raise(this VM.EventHandler handler, object sender, object args) => handler?.Invoke();

		/// <summary>
		/// Activates the choice: with nothing selected, its first item is.
		/// </summary>
		public static void Activate<T>(this ChoiceVM<T> choice)
		{
			if (choice.SelectedIndex < 0 && choice.ItemCount > 0)
				choice.SelectedIndex = 0;
		}
	}
}
