namespace EldaTro.Shared
{
	/// <summary>
	/// Background job that synchronizes the local data with the portal (portfolio, batches, reviews, briefs, boards, statements).
	/// </summary>
	public class Macro_Sync : Macro
	{
		public Macro_Sync() : base("Sync") { }
	}
}
