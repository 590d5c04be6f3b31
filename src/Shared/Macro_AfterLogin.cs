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
            // Admin changes on the main thread, unless the run was cancelled (another account's
            // Admin is there then); the caller goes on once it holds the user.
            await OnMainThread(() => { if (!cancellationToken.IsCancellationRequested) App.CUR?.Admin?.ReadFromESP(user, user); });
            await RefreshFieldRulesAsync(cancellationToken);
        }

        /// <summary>
        /// Reads the service's field restrictions of each asset type into Admin and its controlled
        /// values into Refs, for the editor's choices and checks; a type the service has no rules
        /// for keeps none.
        /// </summary>
        public async System.Threading.Tasks.Task RefreshFieldRulesAsync(System.Threading.CancellationToken cancellationToken)
        {
            var rules = new FieldRestrictions();
            foreach (AssetAPIType type in Enum.GetValues<AssetAPIType>().Where(t => t != AssetAPIType.undefined))
            {
                try
                {
                    ESP_FieldRestrictions reply = await ESPCmd.GetFieldRestrictions(App.CUR?.Admin?.UserID, type.ToString(), cancellationToken);
                    if (reply != null)
                        rules.Read(type, reply);
                }
                catch (ESP_RequestFailed)
                {
                }
            }
            ESP_ControlledValues values = null;
            try
            {
                values = await ESPCmd.GetControlledValues(cancellationToken);
            }
            catch (ESP_RequestFailed)
            {
            }
            await OnMainThread(() => FieldRules.Take(rules, values));
        }
    }
}
