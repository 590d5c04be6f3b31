/*
 * The stored set of Reward records, kept in the file named "Rewards" under PersistID_Rewards.
 */
namespace EldaTro.Shared
{
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices.ComTypes;

	public class Rewards : PersistableRootCollection<Reward>
	{
		protected override int PersistID
			=> PersistID_Rewards;

		protected override string NameForFile
			=> "Rewards";

		/// <summary>
		/// Keeps the later reward of each pair; when dates are equal, the one met first wins. An
		/// empty collection gives null.
		/// </summary>
		public Reward LastReward
			=> this.Any() ? this.Aggregate((r1, r2) => r1.Date >= r2.Date ? r1 : r2) : null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Add(Reward reward)
		{
			base.Add(reward);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Remove(Reward reward)
		{
			base.Remove(reward);
		}
	}
}
