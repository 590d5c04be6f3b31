using System.Collections.Generic;

namespace EldaTro.Shared
	{
	/// <summary>
	/// Groups the parsed entries of one imported file under the header line that is written back
	/// out.
	/// </summary>
	public class StatementInfo
		{
		/*			- Key is the SnapshotCode of the Statement.
		 *			- Entries are each statement in the import (daily, etc)
		 *			- Lines are the original TSV lines, which will be written to the consolidated statement file
		 */
		public Dictionary<string, StatementEntry> Entries = new Dictionary<string, StatementEntry>();
		/// <summary>
		/// Null when the file is empty, because only a first line sets it.
		/// </summary>
		public string HeaderLine;
		}
	}
