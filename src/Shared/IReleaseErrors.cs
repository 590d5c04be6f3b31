namespace EldaTro.Shared
{
	/// <summary>
	/// What ReleaseErrors checks on a release.
	/// </summary>
	public interface IReleaseErrors
	{
		string ModelName { get; }
		bool BirthDate_NullError();
		bool BirthDate_InPastOrFuture();
		bool Enhanced_UndefinedError();
		string GetBirthdateString();
		string GetShootingDateString();
		int ErrorCount();
	}
}
