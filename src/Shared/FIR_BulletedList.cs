/*
 * Holds a labelled list of bullets and renders them. asHTML wraps the bullets' HTML in a ul
 * element, and Regions scans the bullets in order for the first whose HTML contains "EU" or "NA".
 * FIR_BulletedLists reads Label and Regions to find the language requirement list.
 */
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared;
public class FIR_BulletedList
{
    string? _propertyName;
    List<FIR_Bullet>? _bullets;

    public string? propertyName { set => this._propertyName = value; }
    public List<FIR_Bullet>? bullets { set => this._bullets = value; }

    public string? Label => this._propertyName;

    public string? asHTML
    {
        get
        {
            // Bullets that were never set give null; FIR_BulletedLists then concatenates that null
            // as empty text.
            if (this._bullets == null)
            {
                return null;
            }
            string sb = "<ul class=\"mediumtext\">";
            sb += "<li>";
            sb += this._bullets.Contains(new FIR_Bullet()
            {
                bulletType = "TEXT"
            }) ? this._bullets
                .Select(p => p.asHTML)
                .Aggregate((a, b) => a + b) : "";
            sb += "</li>";
            sb += this._bullets.Contains(new FIR_Bullet()
            {
                bulletType = "LINK"
            }) ? this._bullets
                .Select(p => p.asHTML)
                .Aggregate((a, b) => a + b) : "";
            sb += "</ul>";
            return sb;
        }
    }
    public string? Regions
    {
        get
        {
            // The match is a case-sensitive substring test on rendered HTML. A TEXT bullet "EU
            // only" matches, and for a LINK bullet its href is searched too. No bullets or no
            // match gives null.
            for (int i = 0; i < (this._bullets?.Count ?? 0); i++)
            {
                if (this._bullets != null && this._bullets[i] != null &&
                    this._bullets[i].asHTML != null)
                {
                    if (this._bullets[i].asHTML!.Contains("EU") == true ||
                        this._bullets[i].asHTML!.Contains("NA") == true)
                    {
                        return this._bullets[i].asHTML;
                    }
                }
            }
            return null;
        }
    }
}
