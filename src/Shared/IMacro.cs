namespace EldaTro.Shared
{
	/// <summary>
	/// A background job, as the work it runs sees it.
	/// </summary>
	public interface IMacro
	{
		string Name { get; }
		bool IsBusy { get; }
		void ReportAction(string format, params object[] args);
		void Cancel();
	}
}
