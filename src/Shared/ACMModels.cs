using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;

namespace EldaTro.Shared {
    #region JSON request/response document models

    /// <summary>
    /// Controlled values (root model)
    /// </summary>
    public class ACM_Response : IAPI_Response {

        /// <summary>
        /// Public field, so System.Text.Json skips it unless IncludeFields is on.
        /// </summary>
        public string Status;

        /// <summary>
        /// Error message
        /// </summary>
        public virtual string ErrorStr { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }

    /// <summary>
    /// Raw response body
    /// </summary>
    public class ACM_RawResponseBody : ACM_Response {

        /// <summary>
        /// A field, so the same serializer rule applies as for Status.
        /// </summary>
        public string Body;

    }
    #endregion
}
