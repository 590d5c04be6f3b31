using System;
using EldaTro.UI;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Concurrent;

namespace EldaTro.Shared
{
    public class Macro_AggregateTermSales : Macro
    {
        public void Aggregate()
        {
            this.DoAsync(async () =>
            {
                try {
                    await TermSalesCache.RestoreAsync().ConfigureAwait(false);
                } catch (Exception ex) {
                    Log.WriteError("Stock Release", ex.ToString());
                    this.BeginDo(() =>
                    {
                        new Popup("Failed To Restore Stock Date Sales", $"Restoring sales for most popular tags failed: {ex.ToString()}").EnqueueAndShow(buttons: Popup.OKButton);
                    });
                    return;
                }
            }, "AggregateTermSales");
        }
    }

}
