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

		/// <summary>Same as Value: the bar raises no change event of its own.</summary>
		int SilentValue { set => Value = value; }

		/// <summary>The range of the bar: 0 to 100.</summary>
		int Minimum => 0;
		int Maximum => 100;
	}
}
