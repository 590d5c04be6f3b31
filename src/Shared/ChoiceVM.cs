using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// Generic base class for Mac and Windows implementations of a dropdown list selection control
	/// </summary>
	/// <typeparam name="T">The type of value associated with each item in the ChoiceVM</typeparam>
	public abstract class ChoiceVM<T>: VM, IChoiceVM
	{
		/// <summary>
		/// List holds one value per added item, in item order, so list indexes match control
		/// indexes.
		/// </summary>
		protected List<T> List = new List<T>(); // corresponds to visible list items (sublist of Values)
		//--------------------------------------------------------------------------------------------------
		public abstract event EventHandler SelectionChanged;
		public abstract event EventHandler LostFocus;
		//--------------------------------------------------------------------------------------------------
		public abstract void SetText(int idx, string txt);
		//--------------------------------------------------------------------------------------------------
		public abstract void SetTooltip(int idx, string txt);
		//--------------------------------------------------------------------------------------------------
		public abstract void AddItem(string txt);
		//--------------------------------------------------------------------------------------------------
		public virtual void Clear() { List.Clear(); }
		//--------------------------------------------------------------------------------------------------
		public virtual void SetVisible(int idx, bool visible) {}
		//--------------------------------------------------------------------------------------------------
		public abstract bool Enabled { set; }
		public abstract bool Visible { set; }
		//--------------------------------------------------------------------------------------------------
		public abstract int SelectedIndex { get; set; }
		public abstract int SilentSelectedIndex { set; }
		//--------------------------------------------------------------------------------------------------
		public virtual string Placeholder { set {} }
		//--------------------------------------------------------------------------------------------------
		public virtual int ItemCount => List.Count;
		//--------------------------------------------------------------------------------------------------
		public abstract string BackgroundColor { set; }
		//--------------------------------------------------------------------------------------------------
		public ChoiceVM()
		{
		}
		//--------------------------------------------------------------------------------------------------
		/// <summary>
		/// Item texts given through SetItemAt, by index, so an item can be selected by its text.
		/// </summary>
		protected Dictionary<int, string> ItemTexts = new Dictionary<int, string>();
		//--------------------------------------------------------------------------------------------------
		/// <summary>
		/// Sets the item at idx: its text, its tooltip (when not null), whether it is hidden, and
		/// selects it when selected. The glyph has no image on this platform.
		/// </summary>
		public virtual void SetItemAt(int idx, Glyphs glyph, string text, bool selected, string tooltip, bool hidden)
		{
			ItemTexts[idx] = text;
			SetText(idx, text);
			if (tooltip != null)
				SetTooltip(idx, tooltip);
			SetVisible(idx, !hidden);
			if (selected)
				SelectedIndex = idx;
		}
		//--------------------------------------------------------------------------------------------------
		/// <summary>
		/// Selects the item whose SetItemAt text equals the value; null clears the selection. A text
		/// no item has leaves the selection as it is.
		/// </summary>
		public string SelectedItem
		{
			set
			{
				if (value == null)
				{
					SelectedIndex = -1;
					return;
				}
				foreach (var item in ItemTexts)
				{
					if (item.Value == value)
					{
						SelectedIndex = item.Key;
						return;
					}
				}
			}
		}
		//--------------------------------------------------------------------------------------------------
		public virtual void AddItem(string txt, T value)
		{
			// The value is added before the text so it is already in List when the platform item
			// is created.
			List.Add(value);
			AddItem(txt);
		}
		//--------------------------------------------------------------------------------------------------
		public virtual T SelectedValue
		{
			get => Selected;
			set
			{
				// Null clears the selection by setting the index to -1.
				if (value == null)
				{
					SelectedIndex = -1;
					return;
				}

				// The first equal value is selected. A value that is not in the list leaves the
				// selection unchanged.
				for (int i = 0; i < List.Count; ++i)
				{
					if (EqualityComparer<T>.Default.Equals(List[i], value))
					{
						SelectedIndex = i;
						break;
					}
				}
			}
		}
		//--------------------------------------------------------------------------------------------------
		/// <summary>
		/// The value of the selected item, default when nothing is selected.
		/// </summary>
		public T Selected => SelectedIndex >= 0 && SelectedIndex < List.Count ? List[SelectedIndex] : default;
		//--------------------------------------------------------------------------------------------------
		object IChoiceVM.SelectedValue
		{
			get => Selected;
			set => SelectedValue = value is T t ? t : default;
		}
		//--------------------------------------------------------------------------------------------------
		void IChoiceVM.AddItem(string txt, object value) => AddItem(txt, value is T t ? t : default);
	}
}
