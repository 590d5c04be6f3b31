using EldaTro.Shared;

namespace EldaTro
{
	/// <summary>
	/// The program's local services as the grids reach them.
	/// </summary>
	public static partial class Service
	{
		/// <summary>
		/// The local catalogue's settings: the account's Admin (active batch and its change event).
		/// </summary>
		public static Admin LocalAPI => App.CUR.Admin;
	}
}
