namespace EldaTro.Shared
{
	/// <summary>
	/// A view model of a progress bar.
	/// </summary>
	public interface IProgressBarVM : IControlVM
	{
		int Value { set; }
		bool Indeterminate { set; }

		/// <summary>
		/// Same as Value.
		/// </summary>
		int Progress { set => Value = value; }
	}
}
