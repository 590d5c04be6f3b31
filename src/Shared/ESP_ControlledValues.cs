using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;

namespace EldaTro.Shared {
    /// <summary>
    /// API controlled values
    /// </summary>
    public class ESP_ControlledValues : Dictionary<string, object>, IAPI_Response {

        /// <summary>
        /// Error message (STUB)
        /// </summary>
        public string ErrorStr { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    }

}
