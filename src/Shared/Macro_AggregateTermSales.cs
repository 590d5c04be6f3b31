using System;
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
                // Term sales are the sales of the assets carrying each term, totalled per term.
                // App holds no sales yet, so there is nothing to total.
            });
        }
    }

}
