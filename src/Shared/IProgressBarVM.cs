namespace EldaTro.Shared
{
	/// <summary>
	/// A view model of a progress bar.
	/// </summary>
	public interface IProgressBarVM : IControlVM
	{
		int Value { set; }
		bool Indeterminate { set; }
	}
}
