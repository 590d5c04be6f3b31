/*
 * The saved root collection of briefs, stored under the file name "briefs" with PersistID_Briefs.
 * Add and Remove only pass on to the base.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace EldaTro.Shared
    {
	public class Briefs : PersistableRootCollection<Brief>
		{
		protected override int			PersistID														{ [MethodImpl(MethodImplOptions.NoInlining)] get { return PersistID_Briefs; } }
        protected override string       NameForFile                                                     { [MethodImpl(MethodImplOptions.NoInlining)] get { return "briefs"; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void			Add(Brief brief)
			{
			base.Add(brief);
			}
        [MethodImpl(MethodImplOptions.NoInlining)]
		public new void					Remove(Brief brief)
		    {
			base.Remove(brief);
		    }
		}
	}
