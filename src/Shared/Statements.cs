namespace EldaTro.Shared
{
	/// <summary>
	/// The imported sales statements, one root file.
	/// </summary>
	public class Statements : PersistableRootCollection<Statement>
	{
		protected override int PersistID => PersistID_Statements;

		protected override string NameForFile => "Statements";
	}
}
