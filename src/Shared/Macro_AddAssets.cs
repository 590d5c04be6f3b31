namespace EldaTro.Shared
{
	/// <summary>
	/// Background job that imports media files as assets into a batch.
	/// </summary>
	public class Macro_AddAssets : Macro
	{
		public Macro_AddAssets() : base("AddAssets") { }
	}
}
