/*
 * Reply model for a list of reviews that also accepts a message, which is read back as ErrorStr.
 */
using System.Collections.Generic;

namespace EldaTro.Shared {
  public class ESP_Reviews : List<ESP_Review>, IAPI_Response {
    #region GetValueCollection
    private string _resultMessage;
    public string message { set { _resultMessage = value; } }
    #endregion
    public string ErrorStr {
      get {
        return _resultMessage;
      }
    }
  }
}
