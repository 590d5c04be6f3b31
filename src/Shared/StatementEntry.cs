using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared
	{
	/*			- Key is the SnapshotCode of the Statement.
	 *			- Entries are each statement in the import (daily, etc)
	 *			- Lines are the original TSV lines, which will be written to the consolidated statement file
	 */
	public class StatementEntry
		{
		public Statement Statement;
		public List<Sale> Sales; //We can't create the Sale objects until we get the Statement back from the server (we need the Purchase ID)
		public List<string> Lines;
		}
	}
