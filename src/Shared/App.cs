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
		public Assets Assets;
		public Batches Batches;
		public Briefs Briefs;
		public Reviews Reviews;
		public Statements Statements;

		/// <summary>
		/// The language the user interface shows text in: the user's own.
		/// </summary>
		public static Language Language;

		/// <summary>
		/// Called once at start, before the main window is shown.
		/// </summary>
		public static void Start()
		{
			var culture = System.Globalization.CultureInfo.CurrentUICulture;
			Language = new Language(0, culture.Name, culture.EnglishName);
			CUR = new App();
			CUR.Options = new Options();
			CUR.Admin = new Admin();
			CUR.Assets = new Assets();
			CUR.Batches = new Batches();
			CUR.Briefs = new Briefs();
			CUR.Reviews = new Reviews();
			CUR.Statements = new Statements();
		}

		/// <summary>
		/// Called once at quit.
		/// </summary>
		public static void Stop()
		{
		}
	}
}
