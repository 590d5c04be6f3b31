namespace EldaTro.Shared
{
	/// <summary>
	/// Background job that re-imports the file of one asset.
	/// </summary>
	public class Macro_ReImportAsset : Macro
	{
		public Macro_ReImportAsset() : base("ReImportAsset") { }
	}
}
