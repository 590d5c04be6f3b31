/*
 * Carries the values of one knock and its answer: an identity and form, the Authcode, token,
 * handle, expiry, cookie, key and error text, plus who sent it and from which system. Every
 * property reads and writes its value without checks, so nulls and empty strings are kept exactly
 * as given.
 */
namespace EldaTro.Shared {
    /// <summary>
    /// Seq and Exp are nullable, so a missing number stays distinct from zero.
    /// </summary>
    public class DM_Knock {
        private string id;
        private int? seq;
        private string username;
        private string form;
        private string authcode;
        private string token;
        private string handle;
        private int? exp;
        private string cookie;
        private string key;
        private string error;
        /// <summary>
        /// Each of these properties passes straight to its private field, so a value that is set
        /// comes back unchanged when read.
        /// </summary>
        public string Id { get => id; set => id = value; }
        public int? Seq { get => seq; set => seq = value; }
        public string Username { get => username; set => username = value; }
        public string Form { get => form; set => form = value; }
        public string Authcode { get => authcode; set => authcode = value; }
        public string Token { get => token; set => token = value; }
        public string Handle { get => handle; set => handle = value; }
        public int? Exp { get => exp; set => exp = value; }
        public string Cookie { get => cookie; set => cookie = value; }
        public string Key { get => key; set => key = value; }
        public string Error { get => error; set => error = value; }
        /// <summary>
        /// Who knocks, and from which machine; sent as query values.
        /// </summary>
        public string FamilyName { get; set; }
        /// <summary>
        /// These are auto-properties with no field declared for them, and each starts as null.
        /// </summary>
        public string GivenName { get; set; }
        public string Email { get; set; }
        public string Origin { get; set; }
        public string UserId { get; set; }
        public string OsName { get; set; }
        public string OsArch { get; set; }
        public string OsVersion { get; set; }
    }
}
