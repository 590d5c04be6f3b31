using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace EldaTro.Shared
    {
	/// <summary>
	/// Root collection saved to the file "briefs".
	/// </summary>
	public class Briefs : PersistableRootCollection<Brief>
		{
		protected override int			PersistID														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return PersistID_Briefs; } }
        protected override string       NameForFile                                                     { [MethodImpl(MethodImplOptions.NoInlining)] get { return "briefs"; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void			Add(Brief brief)
			{
			// The status is calculated before the brief goes into the collection.
			brief.Status.Calc(brief);

			base.Add(brief);
			}
        [MethodImpl(MethodImplOptions.NoInlining)]
		public void						Remove(Brief brief)
		    {
			Items.Remove(brief);
		    // The status is recalculated after removal, so Calc sees the collection without this
		    // brief.
		    brief.Status.Calc(brief);
		    }
		}
	}
