using ColorMine.ColorSpaces;


using ColorMine;
using ColorMine.ColorSpaces.Comparisons;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
	{
	public class CVColor
		{
		/// <summary>
		/// Lab is derived lazily from Rgb and cached; changing Rgb afterwards leaves a stale value.
		/// </summary>
		private Lab _Lab; //Why private?  Because it's an optimization--we don't want to have to store this, and persist it, but we also don't want to recalc it every time we use it
		public Lab AsLab
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._Lab ?? (this._Lab = this.Rgb.To<Lab>()); }
			}


		public Rgb Rgb;
		public int TermID;
		public double Distance;


		}
	}
