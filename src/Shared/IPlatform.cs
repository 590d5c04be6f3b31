namespace EldaTro.Shared
{
	/// <summary>
	/// What the platform-neutral core asks of the program's user interface (Env.Platform).
	/// </summary>
	public interface IPlatform
	{
	}
}
