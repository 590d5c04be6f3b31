using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared {
	#pragma warning disable IDE1006
	/// <summary>
	/// Stores the events and the errors incurred
	/// </summary>
	public class ESP_Events : IAPI_Response {
		/// <summary>
		/// Null until the response sets it; errorList holds the raw per-event error texts from the
		/// service.
		/// </summary>
		private List<ESP_Event>   eventList;
		private List<string>      errorList;

		/// <summary>
		/// Lowercase names match the JSON keys of the service response.
		/// </summary>
		public List<ESP_Event> events {[MethodImpl(MethodImplOptions.NoInlining)]set{this.eventList=value;}}
		public List<string> errors {[MethodImpl(MethodImplOptions.NoInlining)]set{this.errorList=value;}}

		/// <summary>
		/// The events the service answered with (null when it sent none).
		/// </summary>
		public List<ESP_Event> EventList => this.eventList;


		//*-----------------------------------*
		//| Public Properties                 |
		//*-----------------------------------*
		#region Properties
		
		/// <summary>
		/// Returns a consolidated error message string
		/// </summary>
		public string ErrorStr {[MethodImpl(MethodImplOptions.NoInlining)]get;}
		#endregion
	}
}
