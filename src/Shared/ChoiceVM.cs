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
	}
}
