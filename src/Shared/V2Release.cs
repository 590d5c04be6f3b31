using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class V2Release : V2PersistableRootObject
	{
		#region DATA

		/// <summary>
		/// The release's ID, which names its file; taken from the name of the file it is read from.
		/// </summary>
		public int ID;

		protected override int PersistID => Defs.ObjID_Release;
		protected override string NameForFile => ID.ToString();

		public override string PathForFile => Path.Combine(DataFilesPath,"Releases");
		/// <summary>
		/// Release file is the ID plus ".dmp" in the Releases folder, e.g. 42.dmp.
		/// </summary>
		public override string FilePath => Path.Combine(PathForFile,NameForFile+".dmp");

		#endregion

		#region PERSISTENCE

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
			base.UnpersistData(reader,persistID);
		}

		#endregion
	}
}
