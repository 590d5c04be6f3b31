namespace EldaTro.Shared
{
	/// <summary>
	/// A view model that shows a text.
	/// </summary>
	public interface ILabelVM
	{
		string Text { set; }
		bool Visible { set; }
	}
}
