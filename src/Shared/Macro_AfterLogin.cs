using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class Macro_AfterLogin : Macro
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Request(bool refreshUserData)
        {
            // An empty downloads table triggers BreakpointAI.BreakOnce(); this call waits
            // synchronously for the count.
            if (DB.Count("downloads").GetAwaiter().GetResult() == 0)
            {
                BreakpointAI.BreakOnce();
            }

            // Records the time even when refreshUserData is false.
            lastRefreshUserData = DateTime.Now;
        }
    }
}
