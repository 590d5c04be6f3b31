namespace EldaTro.Shared
{
	/// <summary>
	/// A view model bound to one control of the user interface.
	/// </summary>
	public interface IControlVM
	{
		bool Visible { set; }
		bool Enabled { set; }
	}
}
