/*
 * Models agency replies. GTYW_Response takes a status and exposes an error message, and
 * GTYW_RawResponseBody adds a response body; both classes store each value they are given in a
 * private field.
 */
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;

namespace EldaTro.Shared {
    #region JSON request/response document models

    /// <summary>
    /// Controlled values (root model)
    /// </summary>
    public class GTYW_Response : IAPI_Response {

        /// <summary>
        /// Holds the value last given to Status; null until it is set.
        /// </summary>
        private string status;
        public string Status { [MethodImpl(MethodImplOptions.NoInlining)] set => status = value; }

        /// <summary>
        /// Error message
        /// </summary>
        public virtual string ErrorStr { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
    /// <summary>
    /// Raw response body
    /// </summary>
    public class GTYW_RawResponseBody : GTYW_Response {

        /// <summary>
        /// Holds the value last given to Body; null until it is set.
        /// </summary>
        private string body;

        /// <summary>
        /// Write-only; each assignment replaces the stored body.
        /// </summary>
        public string Body { [MethodImpl(MethodImplOptions.NoInlining)] set => body = value; }

    }

    #endregion

}
