using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading;

namespace EldaTro.Shared
{
    public class ESPAuth : Singleton<ESPAuth>
    {
        public ESP_AuthToken AuthToken = null;
        /// <summary>
        /// Static, so one semaphore is shared by every ESPAuth instance.
        /// </summary>
        private static SemaphoreSlim loginSemaphore = null;

        protected string LoginSessionId = null;

        /// <summary>
        /// Always false, even when AuthToken is set.
        /// </summary>
        public bool IsLoggedIn { get { return false; } }

        public ESPAuth() {}

        public void InvalidateAuthToken() {}
    }
}
