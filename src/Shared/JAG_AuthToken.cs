using System;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;

namespace EldaTro.Shared {
    /// <summary>
    /// An authentication token
    /// </summary>
    public class JAG_AuthToken : JAG_Response {

        /// <summary>
        /// The token counts as expired this many seconds before its lifetime ends.
        /// </summary>
        protected const int tolerance = 30;
        private string accessToken;
        private string tokenType;
        private int expiresIn;
        private string refreshToken;
        /// <summary>When the token was received (UTC); its lifetime counts from then.</summary>
        private readonly DateTime receivedAt = DateTime.UtcNow;

        /// <summary>
        /// The snake_case setter names match the JSON field names and are write-only.
        /// </summary>
        public string access_token { [MethodImpl(MethodImplOptions.NoInlining)] set => accessToken = value; }

        public string token_type { [MethodImpl(MethodImplOptions.NoInlining)] set => tokenType = value; }

        public int expires_in { [MethodImpl(MethodImplOptions.NoInlining)] set => expiresIn = value; }

        public string refresh_token { [MethodImpl(MethodImplOptions.NoInlining)] set => refreshToken = value; }
        /// <summary>
        /// Expiry is tolerance seconds before the end of the token's lifetime.
        /// </summary>
        protected DateTime Expiry { [MethodImpl(MethodImplOptions.NoInlining)] get => receivedAt.AddSeconds(expiresIn - tolerance); }

        /// <summary>
        /// Converts decoded data into an actual OAuth token
        /// </summary>
        public string Token { [MethodImpl(MethodImplOptions.NoInlining)] get => !string.IsNullOrEmpty(accessToken) && Expiry > DateTime.UtcNow ? accessToken : null; }
    }
}
