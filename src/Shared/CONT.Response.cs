/*
 * A base response whose read-only ErrorStr stays null unless a subclass overrides it.
 */
namespace EldaTro.Shared {
    public class CONT_Response : IAPI_Response {
        public virtual string ErrorStr { get; }
    }
}
