namespace EldaTro.Shared
{
	/// <summary>
	/// A view model that shows an image.
	/// </summary>
	public interface IImageVM
	{
	}
}
