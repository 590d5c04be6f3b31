/*
 * Wires the statements screen's two buttons while it is loaded: help opens the statement-import
 * page in a browser, and import starts adding statements through the platform.
 */
using EldaTro.Shared;

namespace EldaTro.Shared
{
	public class StatementsVM : VM
	{
		public IButtonVM help;
		public IButtonVM import;

		private void Help_Clicked()
		{
			Env.Platform.ShowInBrowser(Env.Url_EldaTroStatementImport);
		}

		private void Import_Clicked()
		{
			Env.Platform.DoAddStatements();
		}

		protected override void OnLoad()
		{
			help.Clicked += Help_Clicked;
			import.Clicked += Import_Clicked;
		}

		protected override void OnUnload()
		{
			help.Clicked -= Help_Clicked;
			import.Clicked -= Import_Clicked;
		}
	}
}
