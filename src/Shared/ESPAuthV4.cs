/*
 * Holds session state for one shared instance, reached through Singleton<ESPAuthV4>: a public auth
 * token, a protected login session id and a public key string.
 */
using System.Net.Http;
using System.Threading;

namespace EldaTro.Shared {
	#pragma warning disable IDE1006
	/// <summary>
	/// Encompass the Machine-Session Knock
	/// </summary>
	public class ESPAuthV4 : Singleton<ESPAuthV4> {
		//*-----------------------------------*
		//| Members                           |
		//*-----------------------------------*
		public ESP_AuthToken           AuthToken;
		/// <summary>
		/// Being static, this semaphore is shared by all ESPAuthV4 instances rather than owned by
		/// the singleton object.
		/// </summary>
		private static SemaphoreSlim   loginSemaphore;
		protected string               LoginSessionId;
		public  string                 MKey_ProductionV4;


		//*-----------------------------------*
		//| Public Properties                 |
		//*-----------------------------------*
		#region Properties
		public bool           IsLoggedIn {get;}
		#endregion


		//*-----------------------------------*
		//| Public Functions                  |
		//*-----------------------------------*
		#region Functions
		public void InvalidateAuthToken() {
		}
		#endregion
	}
}
