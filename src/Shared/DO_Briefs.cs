using System.Collections.Generic;

namespace EldaTro.Shared {

	#pragma warning disable IDE1006
	/// <summary>
	/// Base Class: Data to be send to source automatically, for receiving FIR-reports
	/// </summary>
	public class DO_Briefs : IAPI_Response {
		/// <summary>
		/// Keyed by brief id; asList reads its Values and throws if this is still null.
		/// </summary>
		private Dictionary<string, FIR_Brief>   briefs;

		//*-----------------------------------*
		//| Public Accessors                  |
		//*-----------------------------------*
		#region Accessors
		public Dictionary<string, FIR_Brief> briefsById {[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{this.briefs=value;}}
		#endregion
		

		//*-----------------------------------*
		//| Public Properties                 |
		//*-----------------------------------*
		#region Properties

		/// <summary>
		/// Returns the briefsById as IEnumerable
		/// </summary>
		public IEnumerable<FIR_Brief> asList {[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get{ return this.briefs.Values;}}

		/// <summary>
		/// Returns the error message
		/// </summary>
		public string ErrorStr {[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get;}

		#endregion
	}
}
