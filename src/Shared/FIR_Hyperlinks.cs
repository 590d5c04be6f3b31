/*
 * Concatenates every link's HTML in list order. An empty list gives an empty string, because
 * Aggregate would throw on no items.
 */
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared;
public class FIR_Hyperlinks : List<FIR_Hyperlink>
{
    public string? asHTML
    {
        get
        {
            string sb = (this.Count > 0) ?
                this.Select(p => p.asHTML)
                .Aggregate((a, b) => a + b) : "";
            return sb;
        }
    }
}
