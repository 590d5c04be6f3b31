using EldaTro.Shared;

namespace EldaTro.Shared
{
	public class StatementsVM : VM
	{
		/// <summary>
		/// Help and import buttons for sales statements.
		/// </summary>
		public IButtonVM help;
		public IButtonVM import;

		private void Help_Clicked()
		{
		}

		private void Import_Clicked()
		{
		}

		protected override void OnLoad()
		{
		}

		protected override void OnUnload()
		{
		}
	}
}
