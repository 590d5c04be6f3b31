namespace EldaTro.Shared
{
	/// <summary>
	/// The catalogue's assets, one root file.
	/// </summary>
	public class Assets : PersistableRootCollection<Asset>
	{
		protected override int PersistID => PersistID_Assets;

		protected override string NameForFile => "Assets";
	}
}
