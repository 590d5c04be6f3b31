/*
 * Response wrappers that carry briefs in a field named d, as a list, as a list nested under
 * Results, or as one brief.
 */
namespace EldaTro.Shared
{
	public class CONT_Briefs : CONT_Response
	{
		public System.Collections.Generic.List<CONT_Brief> d;
	}

	public class CONT_Briefs2 : CONT_Response
	{
		public CONT_BriefResults d;
	}

	public class CONT_Brief2 : CONT_Response
	{
		public CONT_Brief d;
	}

	public class CONT_BriefResults
	{
		public System.Collections.Generic.List<CONT_Brief> Results;
	}
}
