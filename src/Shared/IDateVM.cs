namespace EldaTro.Shared
{
	/// <summary>
	/// A view model that edits a date.
	/// </summary>
	public interface IDateVM
	{
	}
}
