namespace EldaTro.Shared
{
	using System.Linq;

	/// <summary>
	/// The catalogue's assets, one root file.
	/// </summary>
	public partial class Assets : PersistableRootCollection<Asset>
	{
		protected override int PersistID => PersistID_Assets;

		protected override string NameForFile => "Assets";

		/// <summary>
		/// The asset with the given agency number (a sale's AssetMasterID), else null.
		/// </summary>
		public Asset ByMasterID(string masterID) =>
			string.IsNullOrEmpty(masterID) ? null : this.FirstOrDefault(asset => asset.MasterID == masterID);
	}
}
