using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    public class Macro_AfterLogin : Macro
    {
        /// <summary>
        /// When the last request after a login ran.
        /// </summary>
        protected DateTime lastRefreshUserData;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Request(bool refreshUserData)
        {
            // Records the time even when refreshUserData is false.
            lastRefreshUserData = DateTime.Now;
            if (refreshUserData)
                DoAsync(() => RefreshUserAsync(Cancellation.Token));
        }

        /// <summary>
        /// Reads the signed-in user from the service into Admin.
        /// </summary>
        public async System.Threading.Tasks.Task RefreshUserAsync(System.Threading.CancellationToken cancellationToken)
        {
            var user = await ESPCmd.GetUser("me", cancellationToken);
            // Admin changes on the main thread; the caller goes on once it holds the user.
            var read = new System.Threading.Tasks.TaskCompletionSource();
            BeginDo(() =>
            {
                try { App.CUR?.Admin?.ReadFromESP(user, user); }
                finally { read.TrySetResult(); }
            });
            await read.Task;
        }
    }
}
