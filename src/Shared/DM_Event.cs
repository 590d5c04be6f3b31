/*
 * Describes one event: an id and type, three sequence counters, the user, the software version,
 * the OS version, a domain and the content. Its properties have setters only, so values can be
 * assigned through them but never read back.
 */
using System;

namespace EldaTro.Shared {
    public class DM_Event {
        private string id;
        private int type;
        private int gSeq;
        private int uSeq;
        private int eSeq;
        private string username;
        private Version softVersion;
        private string osVersion;
        private string domain;
        private string content;
        public string Id { set {} }
        public int Type { set {} }
        public int GSeq { set {} }
        public int USeq { set {} }
        public int ESeq { set {} }
        public string Username { set {} }
        public Version SoftVersion { set {} }
        public string OsVersion { set {} }
        public string Domain { set {} }
        public string Content { set {} }
    }
}
