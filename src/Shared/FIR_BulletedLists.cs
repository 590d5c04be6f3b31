/*
 * Combines several bulleted lists. asHTML concatenates each list's HTML inside one paragraph, and
 * Regions returns the Regions of the first list labelled "Brief Language Requirement", or null
 * when no list has that label.
 */
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared;
public class FIR_BulletedLists : List<FIR_BulletedList>
{
    public string? asHTML
    {
        get
        {
            string sb = "";
            sb += "<p class=\"mediumtext fr_justify\">";
            // Aggregate throws on an empty sequence, so an empty collection gets the Count check
            // and yields an empty paragraph.
            sb += (this.Count > 0) ? (this.Select(p => p.asHTML)
                .Aggregate((a, b) => a + b)) : "";
            sb += "</p>";
            return sb;
        }
    }
    public string Regions
    {
        get
        {
            foreach (FIR_BulletedList shouldAppear in this.Where(p =>
                p.Label == "Brief Language Requirement"))
            {
                string sb = shouldAppear.Regions;
                return sb;
            }
            return null;
        }
    }
}
