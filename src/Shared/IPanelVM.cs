namespace EldaTro.Shared
{
	/// <summary>
	/// A view model of a panel: a box or view that holds other controls.
	/// </summary>
	public interface IPanelVM
	{
		string Text { set; }
	}
}
