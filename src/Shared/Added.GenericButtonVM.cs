namespace EldaTro.Shared
{
	/// <summary>
	/// A button of the shared code that no control shows: a click runs its handler.
	/// </summary>
	public class GenericButtonVM : IButtonVM
	{
		public GenericButtonVM(VM.EventHandler clicked)
		{
			Clicked += clicked;
		}

		public event VM.EventHandler Clicked;
		public string Text { get; set; }
		public string ToolTip { set { } }
		public bool Visible { set { } }
		public bool Enabled { set { } }

		/// <summary>
		/// The button was pressed.
		/// </summary>
		public void Click() => Clicked?.Invoke();
	}
}
