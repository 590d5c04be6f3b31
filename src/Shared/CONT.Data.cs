/*
 * Declares two private nested data shapes inside the singleton CONT. Data holds twenty values of
 * mixed string, nullable integer and double types. DataHost holds a software version, a username
 * and a code. Each value has a private field and a public property that offers only a setter, so
 * outside code can assign through it but cannot read the value back.
 */
using System;
using System.Security.Cryptography;
using EldaTro.Shared;
using System.Net.Http;

namespace EldaTro.Shared {
    public partial class CONT : Singleton<CONT> {
        private class Data {
            private string f1;
            /// <summary>
            /// The numeric values other than f20 are nullable, so a missing number stays distinct
            /// from zero.
            /// </summary>
            private long? f2;
            private string f3;
            private string f4;
            private string f5;
            private string f6;
            private string f7;
            private long? f8;
            private string f9;
            private string f10;
            private string f11;
            private string f12;
            private string f13;
            private int? f14;
            private string f15;
            private string f16;
            private string f17;
            private string f18;
            private string f19;
            /// <summary>
            /// f20 is a plain double, so it starts at 0 and cannot mark an absent value.
            /// </summary>
            private double f20;
            public string F1 { set {} }
            public long? F2 { set {} }
            public string F3 { set {} }
            public string F4 { set {} }
            public string F5 { set {} }
            public string F6 { set {} }
            public string F7 { set {} }
            public long? F8 { set {} }
            public string F9 { set {} }
            public string F10 { set {} }
            public string F11 { set {} }
            public string F12 { set {} }
            public string F13 { set {} }
            public int? F14 { set {} }
            public string F15 { set {} }
            public string F16 { set {} }
            public string F17 { set {} }
            public string F18 { set {} }
            public string F19 { set {} }
            public double F20 { set {} }
        }

        /// <summary>
        /// Carries a software version, a user name and a code, and each of them can only be set.
        /// </summary>
        private class DataHost {
            private Version softVersion;
            private string username;
            private string code;
            public Version SoftVersion { set {} }
            public string Username { set {} }
            public string C035959 { set {} }
        }
    }
}
