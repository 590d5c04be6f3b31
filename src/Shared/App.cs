namespace EldaTro.Shared
{
	/// <summary>
	/// The running program's data: the root objects the core and the user interface share.
	/// App.CUR is the current one; App.VM names the same object.
	/// </summary>
	public class App
	{
		public static App CUR;
		public static App VM => CUR;

		public Options Options;
		public Admin Admin;

		/// <summary>
		/// Called once at start, before the main window is shown.
		/// </summary>
		public static void Start()
		{
			CUR = new App();
			CUR.Options = new Options();
			CUR.Admin = new Admin();
		}

		/// <summary>
		/// Called once at quit.
		/// </summary>
		public static void Stop()
		{
		}
	}
}
