namespace EldaTro.Shared
{
	/// <summary>
	/// IDs of the 2.x record files (V2PersistableRootObject.PersistID): each file starts with one.
	/// They follow the current scheme (PersistableRootObject): the kind in the top byte, the
	/// same kind numbers where there is one (Terms 4, Tags 5, Assets 6, Releases 7; single
	/// assets and releases 18 and 19), and a version stamp of major 2, minor 0 below it.
	/// </summary>
	public static class Defs
	{
		public const int ObjID_Version  = 0x20000;

		public const int ObjID_Terms    = (4 << 24) + ObjID_Version;
		public const int ObjID_Tags     = (5 << 24) + ObjID_Version;
		public const int ObjID_Assets   = (6 << 24) + ObjID_Version;
		public const int ObjID_Releases = (7 << 24) + ObjID_Version;
		public const int ObjID_Asset    = (18 << 24) + ObjID_Version;
		public const int ObjID_Release  = (19 << 24) + ObjID_Version;
	}
}
