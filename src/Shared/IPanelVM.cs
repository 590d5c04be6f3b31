namespace EldaTro.Shared
{
	/// <summary>
	/// A view model of a panel: a box or view that holds other controls.
	/// </summary>
	public interface IPanelVM
	{
		string Text { set; }

		/// <summary>
		/// The panel's title, where it shows one: its text.
		/// </summary>
		string Caption { set => Text = value; }

		/// <summary>
		/// Opens a panel that can be collapsed; one that cannot is always open.
		/// </summary>
		void Expand() { }

		/// <summary>
		/// The panel's title: its text.
		/// </summary>
		string Title { set => Text = value; }

		/// <summary>
		/// How many of the panel's item views have been made; a panel that makes none gives 0.
		/// </summary>
		int NrRealized => 0;

		/// <summary>
		/// Hides or shows the panel, where the panel is a control.
		/// </summary>
		bool Hidden { set { if (this is IControlVM control) control.Visible = !value; } }

		void Appear() => Hidden = false;

		void Disappear() => Hidden = true;
	}
}
