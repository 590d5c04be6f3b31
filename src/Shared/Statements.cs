namespace EldaTro.Shared
{
	/// <summary>
	/// The imported sales statements, one root file.
	/// </summary>
	public class Statements : PersistableRootCollection<Statement>
	{
		protected override int PersistID => PersistID_Statements;

		protected override string NameForFile => "Statements";

		/// <summary>
		/// The current catalogue's statement of that ID; null when it has none.
		/// </summary>
		public static Statement GetStatement(System.Guid id) => App.CUR.Statements.Contains(id) ? App.CUR.Statements[id] : null;
	}
}
