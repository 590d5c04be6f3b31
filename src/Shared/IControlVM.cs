namespace EldaTro.Shared
{
	/// <summary>
	/// A view model bound to one control of the user interface.
	/// </summary>
	public interface IControlVM
	{
		bool Visible { set; }
		bool Enabled { set; }

		/// <summary>
		/// Whether setting the same value again is skipped; controls that do not keep it ignore it.
		/// </summary>
		bool KeepLastValue { set { } }
	}
}
