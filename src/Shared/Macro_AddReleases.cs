namespace EldaTro.Shared
{
	/// <summary>
	/// Background job that adds release files.
	/// </summary>
	public class Macro_AddReleases : Macro
	{
		public Macro_AddReleases() : base("AddReleases") { }
	}
}
