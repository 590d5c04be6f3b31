namespace EldaTro.Shared
{
	/// <summary>
	/// A view model of a control that offers a list of items to choose from.
	/// </summary>
	public interface IChoiceVM
	{
		int SelectedIndex { get; set; }
		void AddItem(string txt);
		void Clear();

		/// <summary>
		/// Raised when the user picks another item.
		/// </summary>
		event VM.EventHandler SelectionChanged;

		/// <summary>
		/// Same as SelectionChanged.
		/// </summary>
		event VM.EventHandler SelectedIndexChanged { add => SelectionChanged += value; remove => SelectionChanged -= value; }

		/// <summary>
		/// The value of the selected item, null when nothing is selected; setting selects the item
		/// of that value.
		/// </summary>
		object SelectedValue { get => null; set { } }

		/// <summary>
		/// Adds an item with its value.
		/// </summary>
		void AddItem(string txt, object value) => AddItem(txt);

		int ItemCount => 0;

		/// <summary>
		/// Replaces the items with the texts of the given values.
		/// </summary>
		System.Collections.IList Items
		{
			get => null;
			set
			{
				Clear();
				if (value != null)
					foreach (object item in value)
						AddItem(item?.ToString() ?? "", item);
			}
		}

		/// <summary>
		/// Same as SelectedIndex.
		/// </summary>
		int idx => SelectedIndex;

		/// <summary>
		/// The selected value's text, or null.
		/// </summary>
		string value => SelectedValue?.ToString();

		/// <summary>
		/// The choice itself, as the batch window reads its selection.
		/// </summary>
		IChoiceVM type => this;

		/// <summary>
		/// The selected item's value as a one-item sequence; empty when nothing is selected.
		/// </summary>
		System.Collections.Generic.IEnumerable<object> SelectedChoices => SelectedValue != null ? new[] { SelectedValue } : System.Array.Empty<object>();
	
		/// <summary>
		/// Replaces the items with the given values (a country by its name).
		/// </summary>
		void Bind(System.Collections.IEnumerable values)
		{
			Clear();
			if (values != null)
				foreach (object item in values)
					AddItem(item is Country country ? country.Name : item?.ToString() ?? "", item);
		}

		/// <summary>
		/// Enables or disables the control; choices that cannot be disabled ignore it.
		/// </summary>
		bool Enabled { set { } }

		/// <summary>
		/// Shows or hides the control; choices that cannot be hidden ignore it.
		/// </summary>
		bool Visible { set { } }
	}
}
