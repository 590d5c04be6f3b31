/*
 * One queued throttled event: its reason and an optional token.
 */
using System;


using System.Timers;
using System.Collections.Concurrent;

namespace EldaTro.Shared {
    public class ThrottleArgs {
        public ThrottleReason Reason;
        public Guid? Token;
    }
}
