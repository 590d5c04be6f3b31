namespace EldaTro.Shared {
    /// <summary>
    /// Seq and Exp are nullable, so a missing number stays distinct from zero. The properties have
    /// setters only, so nothing can be read back through them.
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
        public string Id { set {} }
        public int? Seq { set {} }
        public string Username { set {} }
        public string Form { set {} }
        public string Authcode { set {} }
        public string Token { set {} }
        public string Handle { set {} }
        public int? Exp { set {} }
        public string Cookie { set {} }
        public string Key { set {} }
        public string Error { set {} }
    }
}
